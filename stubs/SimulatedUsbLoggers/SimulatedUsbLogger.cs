// Stand-in for the USB HID temperature loggers themselves (hardware these machines lack): what the
// 'Lite' and 'Stainless Steel Pro' loggers share. It keeps its state as the packet images it
// answers with, takes 65-byte output reports (0x3F, then the packet), stores what is written and
// answers requests [0x5E, N] with 65-byte input reports on its own thread, as the device would. As a
// HidSharp HID device it shows its path, vendor/product ids and serial number to the add-ins' device list.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using HidSharp;

namespace SimulatedUsbLoggers
{
    public abstract class SimulatedUsbLogger : HidDevice, IDisposable
    {
        public const byte ReportId = 0x3F;
        public const byte RequestCommand = 0x5E;

        private readonly BlockingCollection<byte[]> _replies = new BlockingCollection<byte[]>();
        private readonly Thread _replyThread;
        protected readonly object Sync = new object();

        /// <summary>Packet images answered for requests 1 (configuration), 2 (calibration), 3 (logger information) and 4 (sensor).</summary>
        protected readonly Dictionary<byte, byte[]> Images = new Dictionary<byte, byte[]>();
        /// <summary>Saved readings, 6 bytes each (packed local time, then temperature).</summary>
        public readonly List<byte[]> Readings = new List<byte[]>();
        public readonly string[] InstructionLines = new string[7];
        /// <summary>USB string descriptors: 1 manufacturer, 2 product, 3 serial number, 170 firmware version.</summary>
        public readonly Dictionary<byte, string> Strings = new Dictionary<byte, string>();
        /// <summary>Current temperature in degrees C, answered in live packets.</summary>
        public decimal CurrentTemperature = 21.5m;
        public TimeSpan ReplyDelay = TimeSpan.FromMilliseconds(5);
        private TimeSpan _clockOffset = TimeSpan.Zero;

        public event Action<byte[]> ReportReceived;

        protected SimulatedUsbLogger(string devicePath)
        {
            DevicePath = devicePath;
            for (int i = 0; i < InstructionLines.Length; i++)
                InstructionLines[i] = string.Empty;
            _replyThread = new Thread(ReplyLoop) { IsBackground = true, Name = "Simulated logger " + devicePath };
            _replyThread.Start();
        }

        public override string DevicePath { get; }

        public override int VendorID => 0x0483;

        public override int ReleaseNumberBcd => 0;

        public override int GetMaxInputReportLength() => 65;

        public override int GetMaxOutputReportLength() => 65;

        public override int GetMaxFeatureReportLength() => 0;

        public override string GetFileSystemName() => DevicePath;

        public override string GetSerialNumber(GetStringFlags flags) => Strings[3];

        /// <summary>The protocols' Simulation transports talk to the logger itself, not through a HID stream.</summary>
        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            throw new NotSupportedException("A simulated logger is opened through the Simulation transport.");
        }

        public int MaxPacketSize
        {
            get { return 64; }
        }

        /// <summary>Takes one output report; returns false when it doesn't start with the report id.</summary>
        public bool Write(byte[] report)
        {
            if (report == null || report.Length < 2 || report[0] != ReportId)
                return false;

            byte[] packet = new byte[64];
            Array.Copy(report, 1, packet, 0, Math.Min(64, report.Length - 1));
            lock (Sync)
            {
                if (packet[0] == RequestCommand)
                    Answer(packet[1]);
                else
                    Store(packet);
            }
            return true;
        }

        /// <summary>Trim in degrees: one byte of (trim + 4) * 10.</summary>
        public decimal Trim
        {
            get { lock (Sync) return Images[4][34] / 10m - 4; }
        }

        protected virtual void Answer(byte packetNo)
        {
            switch (packetNo)
            {
                case 1:
                    UpdateConfigurationImage(Images[1]);
                    Send(Images[1]);
                    break;
                case 3:
                    WriteDateTime(Images[3], 20, Now);
                    Send(Images[3]);
                    break;
                case 4:
                    UpdateSensorImage(Images[4]);
                    Send(Images[4]);
                    break;
                case 2:
                    Send(Images[2]);
                    break;
                case 5:
                    // The live reading carries the trim, as stored readings do.
                    byte[] live = new byte[64];
                    live[0] = 5;
                    Array.Copy(MakeReading(Now, CurrentTemperature + Trim), 0, live, 2, 6);
                    Send(live);
                    break;
                case 7:
                    // One request streams the whole memory, ten readings per packet at locations 0, 10, 20...
                    for (int location = 0; location < Readings.Count; location += 10)
                    {
                        byte[] block = new byte[64];
                        block[0] = 7;
                        Array.Copy(BitConverter.GetBytes((ushort)location), 0, block, 1, 2);
                        for (int slot = 0; slot < 10; slot++)
                        {
                            if (location + slot < Readings.Count)
                                Array.Copy(Readings[location + slot], 0, block, 3 + slot * 6, 6);
                            else
                                for (int b = 0; b < 6; b++) block[3 + slot * 6 + b] = 0xFF;
                        }
                        Send(block);
                    }
                    break;
                case 8:
                    for (int line = 0; line < InstructionLines.Length; line++)
                    {
                        byte[] text = new byte[64];
                        text[0] = 8;
                        text[1] = (byte)line;
                        byte[] chars = Encoding.ASCII.GetBytes(InstructionLines[line]);
                        Array.Copy(chars, 0, text, 2, Math.Min(52, chars.Length));
                        Send(text);
                    }
                    break;
            }
        }

        protected virtual void Store(byte[] packet)
        {
            switch (packet[0])
            {
                case 1:
                case 2:
                    // 0xDE marks the bytes the host leaves unchanged (all but the name / the trim password).
                    for (int i = 1; i < 61; i++)
                        if (packet[i] != 0xDE && (packet[0] == 1 || i < 28))
                            Images[packet[0]][i] = packet[i];
                    break;
                case 3:
                    Array.Copy(packet, 1, Images[3], 1, 33);
                    DateTime? clock = ReadDateTime(packet, 20);
                    if (clock.HasValue)
                        _clockOffset = clock.Value - DateTime.Now;
                    break;
                case 4:
                    // Sensor configuration, limits, trim date and trim: the rest is the logger's own.
                    for (int i = 1; i < 6; i++)
                        if (packet[i] != 0xDE)
                            Images[4][i] = packet[i];
                    Array.Copy(packet, 32, Images[4], 32, 3);
                    break;
                case 6:
                    // Production packet: manufacturer, product code and serial number.
                    Images[1][1] = packet[1];
                    Array.Copy(packet, 2, Images[1], 56, 6);
                    Array.Copy(packet, 8, Images[1], 4, 4);
                    break;
                case 8:
                    if (packet[1] < InstructionLines.Length)
                        InstructionLines[packet[1]] = Encoding.ASCII.GetString(packet, 2, 52).TrimEnd('\0');
                    break;
                case 9:
                    FactoryReset(ReadDateTime(packet, 1));
                    break;
            }
        }

        /// <summary>Clears the memory and the name; calibration and trim stay.</summary>
        protected virtual void FactoryReset(DateTime? clock)
        {
            Readings.Clear();
            for (int i = 8; i < 40; i++) Images[1][i] = 0;
            if (clock.HasValue)
                _clockOffset = clock.Value - DateTime.Now;
        }

        /// <summary>First/last reading and the count follow the memory.</summary>
        protected virtual void UpdateConfigurationImage(byte[] image)
        {
            if (Readings.Count > 0)
            {
                Array.Copy(Readings[0], 0, image, 40, 4);
                Array.Copy(Readings[Readings.Count - 1], 0, image, 44, 4);
            }
            else
            {
                for (int i = 40; i < 48; i++) image[i] = 0xFF;
            }
            Array.Copy(BitConverter.GetBytes((uint)Readings.Count), 0, image, 48, 4);
        }

        /// <summary>Alarm counts (readings past an enabled limit), max, min, last and average readings follow the memory.</summary>
        protected virtual void UpdateSensorImage(byte[] image)
        {
            byte[] max = null, min = null;
            int high = BitConverter.ToUInt16(image, 2), low = BitConverter.ToUInt16(image, 4);
            uint overHigh = 0, underLow = 0;
            long sum = 0;
            foreach (byte[] r in Readings)
            {
                if (max == null || Raw(r) > Raw(max)) max = r;
                if (min == null || Raw(r) < Raw(min)) min = r;
                sum += Raw(r);
                if ((image[1] & 0x02) != 0 && Raw(r) > high) overHigh++;
                if ((image[1] & 0x04) != 0 && Raw(r) < low) underLow++;
            }
            Array.Copy(BitConverter.GetBytes(overHigh), 0, image, 6, 4);
            Array.Copy(BitConverter.GetBytes(underLow), 0, image, 10, 4);
            CopyReading(max, image, 14);
            CopyReading(min, image, 20);
            CopyReading(Readings.Count > 0 ? Readings[Readings.Count - 1] : null, image, 26);
            Array.Copy(BitConverter.GetBytes((ushort)(Readings.Count == 0 ? 0xFFFF : sum / Readings.Count)), 0, image, 35, 2);
        }

        private static int Raw(byte[] reading)
        {
            return BitConverter.ToUInt16(reading, 4) & 0x7FFF;
        }

        private static void CopyReading(byte[] reading, byte[] image, int offset)
        {
            for (int i = 0; i < 6; i++)
                image[offset + i] = reading == null ? (byte)0xFF : reading[i];
        }

        /// <summary>The logger's own clock (local time), as last set by the host.</summary>
        public DateTime Now
        {
            get { return DateTime.Now + _clockOffset; }
        }

        protected void Send(byte[] packet)
        {
            byte[] report = new byte[65];
            report[0] = ReportId;
            Array.Copy(packet, 0, report, 1, Math.Min(64, packet.Length));
            _replies.Add(report);
        }

        private void ReplyLoop()
        {
            foreach (byte[] report in _replies.GetConsumingEnumerable())
            {
                Thread.Sleep(ReplyDelay);
                ReportReceived?.Invoke(report);
            }
        }

        public void Dispose()
        {
            _replies.CompleteAdding();
        }

        #region Packed values
        /// <summary>Six bytes: packed local date/time, then (degrees C + 45) * 100.</summary>
        public static byte[] MakeReading(DateTime local, decimal degreesC)
        {
            byte[] reading = new byte[6];
            WriteDateTime(reading, 0, local);
            Array.Copy(BitConverter.GetBytes((ushort)((degreesC + 45) * 100)), 0, reading, 4, 2);
            return reading;
        }

        /// <summary>Day bits 0-4, month 5-8, year-2015 9-14, seconds 15-20, minutes 21-26, hours 27-31.</summary>
        public static void WriteDateTime(byte[] target, int offset, DateTime local)
        {
            uint v = (uint)local.Day | ((uint)local.Month << 5) | ((uint)(local.Year - 2015) << 9)
                | ((uint)local.Second << 15) | ((uint)local.Minute << 21) | ((uint)local.Hour << 27);
            Array.Copy(BitConverter.GetBytes(v), 0, target, offset, 4);
        }

        public static DateTime? ReadDateTime(byte[] source, int offset)
        {
            uint v = BitConverter.ToUInt32(source, offset);
            if (v == 0 || v == 0xFFFFFFFF)
                return null;
            try
            {
                return new DateTime((int)((v >> 9) & 0x3F) + 2015, (int)((v >> 5) & 0xF), (int)(v & 0x1F),
                    (int)(v >> 27), (int)((v >> 21) & 0x3F), (int)((v >> 15) & 0x3F));
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        /// <summary>Day bits 0-4, month 5-8, year-2015 9-14.</summary>
        public static void WriteDate(byte[] target, int offset, DateTime local)
        {
            ushort v = (ushort)(local.Day | (local.Month << 5) | ((local.Year - 2015) << 9));
            Array.Copy(BitConverter.GetBytes(v), 0, target, offset, 2);
        }

        /// <summary>Two BCD bytes each for year, week, sequence: "D20010001" gives 20 01 00 01.</summary>
        public static void WriteSerialNumber(byte[] target, int offset, string serial)
        {
            string digits = serial.TrimStart('D', 'd');
            for (int i = 0; i < 4; i++)
                target[offset + i] = (byte)(((digits[i * 2] - '0') << 4) | (digits[i * 2 + 1] - '0'));
        }
        #endregion Packed values
    }
}
