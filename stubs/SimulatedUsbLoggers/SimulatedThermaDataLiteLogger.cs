// Simulated device: the 'Lite' USB HID temperature logger (vid_0483&pid_a270), standing in for the hardware these
// machines lack. On top of the shared SimulatedUsbLogger it holds the Lite's packet images (configuration, calibration
// with the trim password, logger information, sensor with trim), its string descriptors, its memory cleared when the
// sensor packet is written, and its factory reset, which also returns the settings, the trim and the trim password to
// the factory values.
using System;
using System.Text;

namespace SimulatedUsbLoggers
{
    public class SimulatedThermaDataLiteLogger : SimulatedUsbLogger
    {
        public const string DefaultDevicePath = @"\\?\hid#vid_0483&pid_a270#sim#{4d1e55b2-f16f-11cf-88cb-001111000030}";

        public SimulatedThermaDataLiteLogger(string devicePath, string serialNumber)
            : base(devicePath)
        {
            Strings[1] = "TORLANOR";
            Strings[2] = "ThermaData Lite";
            Strings[3] = serialNumber;
            Strings[170] = "1.0.3.0";

            Images[1] = new byte[64];
            Images[1][0] = 1;
            Images[1][1] = 1;                                   // manufacturer TORLANOR
            WriteSerialNumber(Images[1], 4, serialNumber);
            Encoding.ASCII.GetBytes("293010", 0, 6, Images[1], 56); // white ThermaData Lite
            Images[1][62] = 7;                                  // battery full

            Images[2] = new byte[64];
            Images[2][0] = 2;
            Images[2][1] = 1;                                   // nominal calibration
            WriteDate(Images[2], 2, DateTime.Today);
            Array.Copy(BitConverter.GetBytes((ushort)4500), 0, Images[2], 20, 2);
            Array.Copy(BitConverter.GetBytes((ushort)9500), 0, Images[2], 22, 2);
            for (int i = 24; i < 64; i++) Images[2][i] = 0xDE;

            Images[3] = new byte[64];
            Images[3][0] = 3;
            Images[4] = new byte[64];
            Images[4][0] = 4;
            FactoryReset(DateTime.Now);
        }

        public override int ProductID => 0xA270;

        public bool BootloaderRequested { get; private set; }

        /// <summary>Logs one reading, as the logger does at each interval: the trim is added.</summary>
        public void LogReading(DateTime local, decimal degreesC)
        {
            lock (Sync)
            {
                Readings.Add(MakeReading(local, degreesC + Trim));
            }
        }

        public string InstrumentName
        {
            get { lock (Sync) return Encoding.GetEncoding(1252).GetString(Images[1], 8, 32).Replace('\xDE', '\0').TrimEnd('\0'); }
        }

        /// <summary>The password a trim change asks for; set, as the maker or dealer sets it (up to 16 characters).</summary>
        public string TrimPassword
        {
            get { lock (Sync) return Encoding.UTF8.GetString(Images[2], 4, 16).TrimEnd('\0'); }
            set
            {
                lock (Sync)
                {
                    Array.Clear(Images[2], 4, 16);
                    Encoding.UTF8.GetBytes(value, 0, Math.Min(16, value.Length), Images[2], 4);
                }
            }
        }

        public byte SensorConfiguration
        {
            get { lock (Sync) return Images[4][1]; }
        }

        public decimal HighLimit
        {
            get { lock (Sync) return BitConverter.ToUInt16(Images[4], 2) / 100m - 45; }
        }

        public TimeSpan RecordingInterval
        {
            get { lock (Sync) return TimeSpan.FromSeconds(BitConverter.ToUInt32(Images[3], 16)); }
        }

        protected override void Answer(byte packetNo)
        {
            if (packetNo == 223)
            {
                BootloaderRequested = true;
                return;
            }
            base.Answer(packetNo);
        }

        /// <summary>Writing the sensor packet (the settings and the trim writes both do) clears the memory.</summary>
        protected override void Store(byte[] packet)
        {
            base.Store(packet);
            if (packet[0] == 4)
                Readings.Clear();
        }

        /// <summary>Clears memory and name, and returns settings, trim and trim password to the factory values.</summary>
        protected override void FactoryReset(DateTime? clock)
        {
            base.FactoryReset(clock);
            for (int i = 8; i < 40; i++) Images[1][i] = 0xDE;

            byte[] li = Images[3];
            Array.Clear(li, 1, 63);
            li[1] = 1;                                          // start on button, after the delay
            li[2] = 4;                                          // stop after x readings
            for (int i = 4; i < 12; i++) li[i] = 0xFF;          // no start / stop time
            Array.Copy(BitConverter.GetBytes(100u), 0, li, 12, 4);
            Array.Copy(BitConverter.GetBytes(6u), 0, li, 16, 4);
            Array.Copy(BitConverter.GetBytes(2u), 0, li, 24, 4);
            Array.Copy(BitConverter.GetBytes((ushort)4500), 0, li, 28, 2);
            li[30] = (byte)((int)(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes / 15) + 52);

            byte[] si = Images[4];
            Array.Clear(si, 1, 63);
            si[1] = 0x06;                                       // both alarms, degrees C
            Array.Copy(BitConverter.GetBytes((ushort)13000), 0, si, 2, 2);  // 85.00
            Array.Copy(BitConverter.GetBytes((ushort)500), 0, si, 4, 2);    // -40.00
            si[32] = 0xFF;
            si[33] = 0xFF;                                      // trim never set
            si[34] = 40;                                        // trim 0.0

            for (int i = 4; i < 20; i++) Images[2][i] = 0;      // no trim password
            for (int i = 0; i < InstructionLines.Length; i++) InstructionLines[i] = string.Empty;
        }
    }
}
