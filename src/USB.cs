/*
 * Drives one serial device through the FTD2XX library. Connect finds a device whose ID matches a
 * fixed value, opens it, sets 38400 baud, 8N1 and no flow control, and raises RTS. The handle it
 * stores is then shared by Read, Write and Close, so those calls need a successful Connect first.
 * Close drops RTS before releasing the handle.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace YellowFrog
{
    class USB
    {
        private IntPtr ftHandle;
        public string SerialNumber = "";

        public USB()
        {

        }

        public bool Connect()
        {

            FTD2XX.DeviceListInfoNode[] List;
            uint ListCount = 0;
            // ListCount is filled here but not used; the loop runs over List.Length instead.
            FTD2XX.GetDeviceInfoList(out List, ref ListCount);
            for (uint count = 0; count < List.Length; count++)
            {
                // If a matching device fails to open, the scan moves on to the next device. A
                // configuration failure after a successful open returns false at once, without
                // trying later devices.
                if (List[count].ID == 0x09D60601)
                {
                    // Open the device
                    FTD2XX.FT_STATUS ftStatus = FTD2XX.Open(count, ref ftHandle);

                    if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
                    {
                        // RTS is cleared before the port is configured and raised only after baud
                        // rate, framing and flow control all succeed. Any failed step closes the
                        // handle and returns false.
                        if (ClrRts() == false)
                        { Close(); return false; }
                        if (SetBaudRate(38400) == false)
                        { Close(); return false; }
                        if (SetDataParms() == false)
                        { Close(); return false; }
                        if (SetFlowControl() == false)
                        { Close(); return false; }
                        if (SetRts() == false)
                        { Close(); return false; }
                        // The serial number must have at least eight characters, or Substring
                        // throws ArgumentOutOfRangeException while the port is still open.
                        SerialNumber = List[count].SerialNumber.Substring(0,8);

                        return true;
                    }
                }
                else
                    MessageBox.Show(List[count].ID.ToString());
            }
            // Reached when no device matches or no matching device opens.
            return false;
        }


        /// <summary>
        /// This wrapper and the four after it turn an FT_STATUS into a bool that is true only for
        /// FT_OK, which is the form Connect's chain of checks needs.
        /// </summary>
        private bool SetBaudRate(uint dwBaudRate)
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            ftStatus = FTD2XX.SetBaudRate(ftHandle, dwBaudRate);
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
                return true;
            else
                return false;
        }

        private bool SetDataParms()
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            // 8 data bits, 1 stop bit and no parity (8N1).
            ftStatus = FTD2XX.SetDataCharacteristics(ftHandle, (byte)(FTD2XX.FT_DATA_BITS.FT_BITS_8), (byte)(FTD2XX.FT_STOP_BITS.FT_STOP_BITS_1), (byte)(FTD2XX.FT_PARITY.FT_PARITY_NONE));
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
                return true;
            else
                return false;
        }

        private bool SetFlowControl()
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            // With flow control off, the XON and XOFF characters passed as 0x00 play no part.
            ftStatus = FTD2XX.SetFlowControl(ftHandle, (byte)(FTD2XX.FT_FLOW_CONTROL.FT_FLOW_NONE), 0x00, 0x00);
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
                return true;
            else
                return false;
        }

        private bool SetRts()
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            ftStatus = FTD2XX.SetRts(ftHandle);
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
                return true;
            else
                return false;
        }

        private bool ClrRts()
        {
            FTD2XX.FT_STATUS ftStatus = FTD2XX.FT_STATUS.FT_OK;
            ftStatus = FTD2XX.ClrRts(ftHandle);
            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
                return true;
            else
                return false;
        }

        public void Close()
        {
            // The results of both calls are ignored, so Close never reports failure.
            ClrRts();
            FTD2XX.Close(ftHandle);
        }

        private string[] GetList()
        {
            string[] lists;
            FTD2XX.DeviceListInfoNode[] List;
            uint ListCount = 0;

            FTD2XX.GetDeviceInfoList(out List, ref ListCount);
            lists = new string[List.Length];
            for (int count = 0; count < List.Length; count++)
            {
                // Descriptions come back in the same order as the library's device list.
                lists[count] = List[count].Description;
            }
            return lists;
        }

        /// <summary>
        /// Never blocks: it reads only what is already queued. It returns -1 both when nothing is
        /// waiting and when the read fails. The returned buffer always has maxlen bytes, and any
        /// bytes past the returned count stay zero.
        /// </summary>
        public int Read(out byte[] buffer, int pos, uint maxlen)
        {
            FTD2XX.FT_STATUS ftStatus;
            uint RxBytes = 0;
            uint TxBytes = 0;
            uint EventDWord = 0;
            uint BytesReceived = 0;
            buffer = new byte[maxlen];

            FTD2XX.GetStatus(ftHandle, ref RxBytes, ref TxBytes, ref EventDWord);
            if (RxBytes > 0)
            {
                // The read takes at most maxlen bytes. With 100 bytes queued and maxlen 64, it
                // returns 64 and the other 36 stay queued for the next call.
                ftStatus = FTD2XX.Read(ftHandle, buffer, Math.Min(RxBytes, maxlen), out BytesReceived);
                if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
                    return (int)BytesReceived;
            }
            return -1;
        }

        public int Write(byte[] buffer, int pos, uint length)
        {
            FTD2XX.FT_STATUS ftStatus;
            uint BytesWritten = 0;

            // The write call takes only an array and a count, so the slice puts byte pos at index
            // 0. From an 8-byte buffer, pos 2 and length 3 send bytes 2 to 4. Array.Copy throws if
            // pos plus length runs past the buffer.
            byte[] slice = new byte[length];
            Array.Copy(buffer, pos, slice, 0, length);
            ftStatus = FTD2XX.Write(ftHandle, slice, length, out BytesWritten);

            if (ftStatus == FTD2XX.FT_STATUS.FT_OK)
                return (int)BytesWritten;
            // On failure the method returns 65535 instead of a byte count.
            return 0xffff;
        }

    }
}
