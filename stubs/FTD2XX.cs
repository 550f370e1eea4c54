// Stand-in for FTDI's D2XX driver API, which no registry here serves, with the simulated detector
// (Detector.cs) behind it in place of the USB device. It holds only the members USB.cs calls.
// It lists one device, or none when the environment variable DETECTOR_UNPLUGGED is set.
using System;

namespace YellowFrog
{
    internal static class FTD2XX
    {
        public enum FT_STATUS { FT_OK, FT_DEVICE_NOT_OPENED }
        public enum FT_DATA_BITS { FT_BITS_8 = 8 }
        public enum FT_STOP_BITS { FT_STOP_BITS_1 = 0 }
        public enum FT_PARITY { FT_PARITY_NONE = 0 }
        public enum FT_FLOW_CONTROL { FT_FLOW_NONE = 0 }

        public class DeviceListInfoNode
        {
            public uint ID;
            public string SerialNumber;
            public string Description;
        }

        private static readonly IntPtr Device = new IntPtr(1);
        private static bool IsOpen = false;

        public static FT_STATUS GetDeviceInfoList(out DeviceListInfoNode[] list, ref uint count)
        {
            if (Environment.GetEnvironmentVariable("DETECTOR_UNPLUGGED") != null)
                list = new DeviceListInfoNode[0];
            else
                list = new DeviceListInfoNode[] { new DeviceListInfoNode { ID = 0x09D60601, SerialNumber = Detector.Serial + "A", Description = "RF power detector" } };
            count = (uint)list.Length;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Opening the device starts a freshly powered detector.
        /// </summary>
        public static FT_STATUS Open(uint index, ref IntPtr handle)
        {
            DeviceListInfoNode[] list;
            uint count = 0;
            GetDeviceInfoList(out list, ref count);
            if (index >= count)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            handle = Device;
            IsOpen = true;
            Detector.PowerUp();
            return FT_STATUS.FT_OK;
        }

        private static FT_STATUS Check(IntPtr handle)
        {
            if (IsOpen && handle == Device)
                return FT_STATUS.FT_OK;
            return FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public static FT_STATUS Close(IntPtr handle)
        {
            FT_STATUS status = Check(handle);
            if (status == FT_STATUS.FT_OK)
                IsOpen = false;
            return status;
        }

        /// <summary>
        /// Only the handle is checked: the baud rate and, in the setters below, the line settings
        /// and RTS changes are ignored, whereas the D2XX driver applies them to the device.
        /// </summary>
        public static FT_STATUS SetBaudRate(IntPtr handle, uint baudRate)
        {
            return Check(handle);
        }

        public static FT_STATUS SetDataCharacteristics(IntPtr handle, byte dataBits, byte stopBits, byte parity)
        {
            return Check(handle);
        }

        public static FT_STATUS SetFlowControl(IntPtr handle, byte flowControl, byte xon, byte xoff)
        {
            return Check(handle);
        }

        public static FT_STATUS SetRts(IntPtr handle)
        {
            return Check(handle);
        }

        public static FT_STATUS ClrRts(IntPtr handle)
        {
            return Check(handle);
        }

        public static FT_STATUS GetStatus(IntPtr handle, ref uint rxBytes, ref uint txBytes, ref uint eventDWord)
        {
            FT_STATUS status = Check(handle);
            if (status == FT_STATUS.FT_OK)
            {
                rxBytes = (uint)Detector.Available();
                txBytes = 0;
                eventDWord = 0;
            }
            return status;
        }

        public static FT_STATUS Read(IntPtr handle, byte[] buffer, uint count, out uint received)
        {
            received = 0;
            FT_STATUS status = Check(handle);
            if (status == FT_STATUS.FT_OK)
                received = Detector.Take(buffer, count);
            return status;
        }

        public static FT_STATUS Write(IntPtr handle, byte[] buffer, uint count, out uint written)
        {
            written = 0;
            FT_STATUS status = Check(handle);
            if (status == FT_STATUS.FT_OK)
            {
                Detector.Receive(buffer, count);
                written = count;
            }
            return status;
        }
    }
}
