// Simulated device: the 'Stainless Steel Pro' USB HID temperature logger (vid_0483&pid_a271), standing in for the
// hardware these machines lack. On top of the shared SimulatedUsbLogger it keeps the logging status the
// configuration packet reports at offset 2: start (0x0A) and stop (0x0B) change it, writing the logger information
// clears the memory and arms it, a factory reset (9) returns it to 'needs configuring'. While logging it stores a
// reading at each recording interval from the start; its readings, live and stored, hold its trim as the Lite's do.
// An alarm switched off in the sensor packet reads back as a disabled limit (0xEFEF).
using System;
using System.Text;

namespace SimulatedUsbLoggers
{
    public class SimulatedStainlessSteelProLogger : SimulatedUsbLogger
    {
        public const string DefaultDevicePath = @"\\?\hid#vid_0483&pid_a271#sim#{4d1e55b2-f16f-11cf-88cb-001111000030}";

        /// <summary>Status byte values, as 040's InstrumentLoggingStatus numbers them.</summary>
        public const byte NeedsConfiguring = 1, ReadyManuallyStartable = 2, ReadyNotManuallyStartable = 3,
            StartedButInDelay = 4, Logging = 5, Stopped = 6;

        private const int StatusOffset = 2;
        private DateTime _startedAt;
        private int _readingsSinceStart;

        public SimulatedStainlessSteelProLogger(string devicePath, string serialNumber)
            : base(devicePath)
        {
            Strings[1] = "TORLANOR";
            Strings[2] = "Stainless Steel Pro";
            Strings[3] = serialNumber;
            Strings[170] = "1.0.6.0";

            Images[1] = new byte[64];
            Images[1][0] = 1;
            Images[1][1] = 1;                                   // manufacturer TORLANOR
            WriteSerialNumber(Images[1], 4, serialNumber);
            Encoding.ASCII.GetBytes("294900", 0, 6, Images[1], 56); // Stainless Steel Pro, no probe
            Images[1][62] = 6;                                  // battery full

            Images[2] = new byte[64];
            Images[2][0] = 2;
            Images[2][1] = 1;                                   // nominal calibration
            WriteDate(Images[2], 2, DateTime.Today);
            Array.Copy(BitConverter.GetBytes((ushort)4500), 0, Images[2], 20, 2);
            Array.Copy(BitConverter.GetBytes((ushort)9500), 0, Images[2], 22, 2);

            Images[3] = new byte[64];
            Images[3][0] = 3;
            Images[4] = new byte[64];
            Images[4][0] = 4;
            FactoryReset(DateTime.Now);
            Images[1][StatusOffset] = ReadyManuallyStartable;
        }

        public override int ProductID => 0xA271;

        /// <summary>Readings the memory holds when full.</summary>
        public const int Capacity = 16000;

        /// <summary>The logging status the configuration packet reports; set to logging, it logs from now.</summary>
        public byte Status
        {
            get { lock (Sync) return Images[1][StatusOffset]; }
            set
            {
                lock (Sync)
                {
                    Images[1][StatusOffset] = value;
                    _startedAt = Now;
                    _readingsSinceStart = 0;
                }
            }
        }

        public string InstrumentName
        {
            get { lock (Sync) return Encoding.UTF8.GetString(Images[1], 8, 32).TrimEnd('\0'); }
        }

        public byte SensorConfiguration
        {
            get { lock (Sync) return Images[4][1]; }
        }

        public string TrimPassword
        {
            get { lock (Sync) return Encoding.UTF8.GetString(Images[2], 4, 16).TrimEnd('\0'); }
        }

        public ushort RawHighLimit
        {
            get { lock (Sync) return BitConverter.ToUInt16(Images[4], 2); }
        }

        public ushort RawLowLimit
        {
            get { lock (Sync) return BitConverter.ToUInt16(Images[4], 4); }
        }

        public TimeSpan RecordingInterval
        {
            get { lock (Sync) return TimeSpan.FromSeconds(BitConverter.ToUInt32(Images[3], 16)); }
        }

        /// <summary>Stores one reading at the logger's clock.</summary>
        public void LogReading(DateTime local, decimal degreesC)
        {
            lock (Sync)
            {
                Readings.Add(MakeReading(local, degreesC));
            }
        }

        protected override void Answer(byte packetNo)
        {
            CatchUp();
            base.Answer(packetNo);
        }

        protected override void Store(byte[] packet)
        {
            CatchUp();
            switch (packet[0])
            {
                case 0x0A:
                    if (Images[1][StatusOffset] == ReadyManuallyStartable)
                    {
                        Readings.Clear();
                        _startedAt = Now + TimeSpan.FromSeconds(BitConverter.ToUInt32(Images[3], 24));
                        _readingsSinceStart = 0;
                        WriteDateTime(Images[1], 52, _startedAt);
                        Images[1][StatusOffset] = _startedAt > Now ? StartedButInDelay : Logging;
                        CatchUp();
                    }
                    break;
                case 0x0B:
                    byte status = Images[1][StatusOffset];
                    if (status == Logging || status == StartedButInDelay || status == ReadyNotManuallyStartable)
                    {
                        Images[1][StatusOffset] = Stopped;
                    }
                    break;
                case 3:
                    base.Store(packet);
                    Readings.Clear();
                    // New logger settings arm it: to wait for the start command, or for its start condition.
                    if (Images[1][StatusOffset] != Logging && Images[1][StatusOffset] != StartedButInDelay)
                    {
                        Images[1][StatusOffset] = packet[1] == 1 ? ReadyManuallyStartable : ReadyNotManuallyStartable;
                    }
                    break;
                case 4:
                    base.Store(packet);
                    // A limit whose alarm flag (high 0x02, low 0x04) is clear is disabled, as the factory low limit is.
                    for (int bit = 0; bit < 2; bit++)
                        if ((Images[4][1] & (0x02 << bit)) == 0)
                            Images[4][2 + 2 * bit] = Images[4][3 + 2 * bit] = 0xEF;
                    break;
                default:
                    base.Store(packet);
                    break;
            }
        }

        /// <summary>While logging (or once the start delay is over) a reading is due at each interval from the start.</summary>
        private void CatchUp()
        {
            byte status = Images[1][StatusOffset];
            if (status != Logging && status != StartedButInDelay)
                return;

            DateTime now = Now;
            if (now < _startedAt)
                return;

            Images[1][StatusOffset] = Logging;
            TimeSpan interval = RecordingIntervalUnlocked();
            uint stopAt = BitConverter.ToUInt32(Images[3], 12);
            while (_startedAt + TimeSpan.FromTicks(interval.Ticks * _readingsSinceStart) <= now
                && (Images[3][2] != 2 || _readingsSinceStart < stopAt)
                && (_readingsSinceStart == 0 || interval > TimeSpan.Zero)
                && Readings.Count < Capacity)
            {
                Readings.Add(MakeReading(_startedAt + TimeSpan.FromTicks(interval.Ticks * _readingsSinceStart), CurrentTemperature + Trim));
                _readingsSinceStart++;
            }
        }

        private TimeSpan RecordingIntervalUnlocked()
        {
            return TimeSpan.FromSeconds(BitConverter.ToUInt32(Images[3], 16));
        }

        /// <summary>Clears memory and name and returns the settings to the factory values; the trim stays.</summary>
        protected override void FactoryReset(DateTime? clock)
        {
            base.FactoryReset(clock);
            Images[1][StatusOffset] = NeedsConfiguring;

            byte[] li = Images[3];
            Array.Clear(li, 1, 63);
            li[1] = 1;                                          // start on command, after the delay
            li[2] = 1;                                          // stop when full
            for (int i = 4; i < 12; i++) li[i] = 0xFF;          // no start / stop time
            Array.Copy(BitConverter.GetBytes(16000u), 0, li, 12, 4);
            Array.Copy(BitConverter.GetBytes(60u), 0, li, 16, 4);
            Array.Copy(BitConverter.GetBytes((ushort)4500), 0, li, 28, 2);
            li[30] = (byte)((int)(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes / 15) + 52);

            byte[] si = Images[4];
            byte trim = si[34] == 0 ? (byte)40 : si[34];
            byte trimSetAt0 = si[34] == 0 ? (byte)0xFF : si[32], trimSetAt1 = si[34] == 0 ? (byte)0xFF : si[33];
            Array.Clear(si, 1, 63);
            si[1] = 0x02;                                       // high alarm, degrees C
            Array.Copy(BitConverter.GetBytes((ushort)13000), 0, si, 2, 2);  // 85.00
            si[4] = 0xEF;
            si[5] = 0xEF;                                       // low limit disabled
            si[32] = trimSetAt0;
            si[33] = trimSetAt1;
            si[34] = trim;

            for (int i = 0; i < InstructionLines.Length; i++) InstructionLines[i] = string.Empty;
        }
    }
}
