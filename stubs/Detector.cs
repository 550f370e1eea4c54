// Stand-in for the RF power detector behind the FTDI link: a device, not rebuilt. It answers the
// protocol from its own state, in Portal's record format (length byte, id byte, payload),
// little-endian throughout. Its input power, in dBm, is taken in turn from the comma-separated
// list in the environment variable DETECTOR_INPUT (30.0 when unset).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace YellowFrog
{
    internal static class Detector
    {
        public const string Firmware = "1.07";
        public const string Serial = "YF100042";
        private const ushort Tables = 10;
        private static readonly ushort[] PowerPoints = { 150, 200, 300, 400, 500 };

        private static List<byte> Incoming = new List<byte>();
        private static List<byte> Outgoing = new List<byte>();
        public static byte[] CurrentTable;          // 24 bytes: a table, then its offset; tests look into it
        private static byte[] ActiveTable;
        private static byte Flags;
        private static bool Reporting;
        private static DateTime NextReport;
        private static int InputIndex;

        public static void PowerUp()
        {
            Incoming.Clear();
            Outgoing.Clear();
            CurrentTable = new byte[24];
            Array.Copy(Table(0), CurrentTable, 22);
            ActiveTable = (byte[])CurrentTable.Clone();
            Flags = 0;
            Reporting = false;
            InputIndex = 0;
        }

        /// <summary>
        /// Table index, from 100 MHz upward in 50 MHz steps; past the last one, an empty slot.
        /// </summary>
        private static byte[] Table(int index)
        {
            byte[] t = new byte[22];
            if (index >= Tables)
                return t;
            int f = 100 + 50 * index;
            Put(t, 0, f);
            for (int i = 0; i < PowerPoints.Length; i++)
            {
                Put(t, 2 + 4 * i, PowerPoints[i] * 6 + 1000 - f);   // the ADC value
                Put(t, 4 + 4 * i, PowerPoints[i]);
            }
            return t;
        }

        private static void Put(byte[] b, int pos, int value)
        {
            b[pos] = (byte)value;
            b[pos + 1] = (byte)(value >> 8);
        }

        public static void Receive(byte[] data, uint count)
        {
            for (int i = 0; i < count; i++)
                Incoming.Add(data[i]);
            while (Incoming.Count > 0 && Incoming.Count >= 1 + Incoming[0])
            {
                byte[] record = Incoming.GetRange(1, Incoming[0]).ToArray();
                Incoming.RemoveRange(0, 1 + record.Length);
                byte[] args = new byte[record.Length - 1];
                Array.Copy(record, 1, args, 0, args.Length);
                Answer(record[0], args);
            }
        }

        private static void Answer(byte id, byte[] args)
        {
            switch (id)
            {
                case 0x01: Send(id, Encoding.ASCII.GetBytes(Firmware)); break;
                case 0x02: Send(id, Encoding.ASCII.GetBytes(Serial)); break;
                case 0x03:
                    Reporting = args[0] == 1;
                    NextReport = DateTime.UtcNow.AddMilliseconds(100);
                    Send(id);
                    break;
                case 0x41: Send(id, BitConverter.GetBytes(Tables)); break;
                case 0x43: Send(id, Table(BitConverter.ToUInt16(args, 0))); break;
                case 0x45: Send(id, CurrentTable); break;
                case 0x46:
                    CurrentTable = args;
                    Send(id);
                    break;
                case 0x48:
                    ActiveTable = (byte[])CurrentTable.Clone();
                    Send(id);
                    break;
                case 0x49: Send(id, Flags); break;
                case 0x4a:
                    Flags = args[0];
                    Send(id);
                    break;
            }
        }

        private static void Send(byte id, params byte[] payload)
        {
            Outgoing.Add((byte)(1 + payload.Length));
            Outgoing.Add(id);
            Outgoing.AddRange(payload);
        }

        /// <summary>
        /// While reporting, one power report is queued for each 100 ms past.
        /// </summary>
        public static int Available()
        {
            while (Reporting && DateTime.UtcNow >= NextReport)
            {
                NextReport = NextReport.AddMilliseconds(100);
                Report();
            }
            return Outgoing.Count;
        }

        public static uint Take(byte[] buffer, uint count)
        {
            int n = Math.Min((int)count, Outgoing.Count);
            Outgoing.CopyTo(0, buffer, 0, n);
            Outgoing.RemoveRange(0, n);
            return (uint)n;
        }

        /// <summary>
        /// The reading is in tenths of dBm, or of watts when flag bit 0x04 is set, and carries the
        /// active table's offset. Status 0x20: the input is below the table's first power point;
        /// 0x40: above its last.
        /// </summary>
        private static void Report()
        {
            string[] inputs = (Environment.GetEnvironmentVariable("DETECTOR_INPUT") ?? "30.0").Split(',');
            double input = double.Parse(inputs[InputIndex++ % inputs.Length], CultureInfo.InvariantCulture);
            double dbm = input + BitConverter.ToInt16(ActiveTable, 22) / 10.0;
            double value = (Flags & 0x04) != 0 ? Math.Pow(10.0, (dbm - 30.0) / 10.0) : dbm;
            short reading = (short)Math.Round(value * 10.0);

            byte status = 0;
            if (input * 10.0 < BitConverter.ToUInt16(ActiveTable, 4))
                status |= 0x20;
            if (input * 10.0 > BitConverter.ToUInt16(ActiveTable, 20))
                status |= 0x40;
            Send(0x10, (byte)reading, (byte)(reading >> 8), status);
        }
    }
}
