// Stands in for a thermocouple USB logger (HID 0x0483:0xA07B) on the bus; HIDPort finds it in this
// assembly beside its own and sends it the reports the program writes.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using TORLANOR.GALLAVIA;

namespace SimulatedTCLogger
{
    /// <summary>
    /// Keeps the 191-byte configuration block (settings, trims, trim password, status, counters,
    /// its running clock), the saved readings of both inputs, and answers like the logger: report 1 commands
    /// (0x01 start, 0x02 send configuration, 0x03 stop, 0x04 erase, 0x09 live readings, 0xFF
    /// download: report 2 then the report-3 packets), report 2 writes the settings, and reports 5
    /// then 6 send it into its bootloader (off the bus for DfuSeconds).
    /// </summary>
    public class SimulatedTCLogger : ISimulatedHIDDevice
    {
        public const int DfuSeconds = 5;
        private const int ReadingsPerPacket = 127;
        private const int SecondInputStart = 8000;

        private readonly object sync = new object();
        private readonly byte[] config = new byte[191];
        private readonly List<KeyValuePair<DateTime, decimal[]>> readings = new List<KeyValuePair<DateTime, decimal[]>>();
        private readonly Queue<Action> replies = new Queue<Action>();
        private bool dfuArmed;
        private DateTime dfuUntil = DateTime.MinValue;
        private TimeSpan clockOffset;

        public SimulatedTCLogger()
        {
            SerialNumber = "D12430001";
            Encoding.ASCII.GetBytes("SIMULATED TC").CopyTo(config, 0);
            config[32] = 0x00;                                   // degrees C, 24 h, DMY, alarms off
            config[33] = 60;                                     // UTC
            config[34] = 0x01 | 0x08 | 0x10;                     // manual start (started), stop by software
            config[35] = 0x01; config[36] = 0x15; config[37] = 0x24;  // calibrated 15 January 2024
            Fill(38, 6, 0xFF);                                   // no automatic start
            Fill(44, 6, 0xFF);                                   // no automatic stop
            Fill(58, 8, 0x00);                                   // no trim password
            BitConverter.GetBytes((ushort)60).CopyTo(config, 67); // interval 60 s
            SetTemperature(69, 1372.0m);
            SetTemperature(71, -100.0m);
            config[73] = 60;                                     // trim 0.0
            Fill(74, 4, 0xFF);
            SetTemperature(78, 1372.0m);
            SetTemperature(80, -100.0m);
            config[82] = 60;
            Fill(83, 4, 0xFF);
            Encoding.ASCII.GetBytes(SerialNumber).CopyTo(config, 0x57);
            config[97] = 1; config[98] = 6; config[99] = 6; config[100] = 0;     // PC software 1.6.6.0
            config[101] = 2;                                     // two inputs
            Fill(114, 34, 0xFF);                                 // calibration block blank
            config[154] = 1; config[155] = 4; config[156] = 8; config[157] = 0;  // firmware 1.4.8.0
            config[158] = 0xC8;                                  // battery
            config[181] = 0x20;                                  // stopped manually
            config[182] = 0x01;                                  // type K

            // A finished log of 300 readings, one a minute, ending a minute ago.
            var start = DateTime.Now.AddMinutes(-301);
            start = start.AddTicks(-(start.Ticks % TimeSpan.TicksPerSecond));
            SetDate(50, start);
            for (int i = 0; i < 300; i++)
            {
                // Readings are generated here, not measured: 20 °C plus 5·sin(i/20), rounded to
                // hundredths, with the second input 1.5 higher; i = 0 gives 20.00 and 21.50.
                var t = 20.0m + (decimal)Math.Round(5.0 * Math.Sin(i / 20.0), 2);
                readings.Add(new KeyValuePair<DateTime, decimal[]>(start.AddMinutes(i), new[] { t, t + 1.5m }));
            }
            UpdateCounts();

            var worker = new Thread(ReplyLoop) { IsBackground = true, Name = "SimulatedTCLogger" };
            worker.Start();
        }

        public int VendorID { get { return 0x0483; } }
        public int ProductID { get { return 0xA07B; } }
        public string Path { get { return @"\\?\usb#vid_0483&pid_a07b#simulated" + SerialNumber; } }
        public string SerialNumber { get; private set; }

        public bool IsPresent
        {
            get { return DateTime.Now >= dfuUntil; }
        }

        public event EventHandler<ReportReceivedEventArgs> ReportReceived;

        /// <summary>
        /// Takes a report from the host; any answer follows on the logger's own thread.
        /// </summary>
        public void WriteReport(byte reportNo, byte[] value)
        {
            if (!IsPresent)
            {
                throw new InvalidOperationException("The device is not connected");
            }
            lock (sync)
            {
                switch (reportNo)
                {
                    case 1:
                        Command(value[0]);
                        break;
                    case 2:
                        ApplySettings(value);
                        break;
                    case 5:
                        dfuArmed = IsBootloaderKey(value);
                        break;
                    case 6:
                        if (dfuArmed && IsBootloaderKey(value))
                        {
                            // Nothing is flashed in this stub: the device only drops off the bus
                            // for DfuSeconds, then answers again with its configuration and
                            // readings unchanged.
                            dfuUntil = DateTime.Now.AddSeconds(DfuSeconds);
                        }
                        dfuArmed = false;
                        break;
                }
            }
        }

        private static bool IsBootloaderKey(byte[] value)
        {
            return value.Length >= 3 && value[0] == 'E' && value[1] == 'T' && value[2] == 'I';
        }

        private void Command(byte command)
        {
            Catchup();
            SetDate(148, DateTime.Now + clockOffset);
            switch (command)
            {
                case 0x01:
                    if (config[181] < 0x10)
                    {
                        readings.Clear();
                        var now = DateTime.Now;
                        SetDate(50, now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)));
                        config[34] |= 0x08;
                        config[181] = 0x10;
                        UpdateCounts();
                    }
                    break;
                case 0x02:
                    Reply(2, (byte[])config.Clone());
                    break;
                case 0x03:
                    if (config[181] == 0x10 || config[181] == 0x01 || config[181] == 0x02)
                    {
                        config[181] = 0x20;
                    }
                    break;
                case 0x04:
                    readings.Clear();
                    Fill(50, 6, 0xFF);
                    Fill(169, 8, 0x00);
                    config[34] &= 0xF7;
                    config[181] = 0x03;
                    UpdateCounts();
                    break;
                case 0x09:
                    var live = new byte[7];
                    // Live values are generated from the current second rather than measured, and
                    // the third value is fixed at 22.0 °C, as in UpdateCounts.
                    var t = 20.0m + (decimal)Math.Round(5.0 * Math.Sin(DateTime.Now.Second / 10.0), 2);
                    PutTemperature(live, 0, ToUnits(t));
                    PutTemperature(live, 2, ToUnits(t + 1.5m));
                    PutTemperature(live, 4, ToUnits(22.0m));
                    live[6] = (byte)(config[32] & 0x01);
                    Reply(9, live);
                    break;
                case 0xFF:
                    Reply(2, (byte[])config.Clone());
                    SendReadings(0, 0);
                    if (config[101] == 2)
                    {
                        SendReadings(1, SecondInputStart);
                    }
                    break;
            }
        }

        /// <summary>
        /// Takes the settings part of a written configuration; what the logger measures and counts
        /// (serial number, firmware, battery, readings, status, calibration, type) stays its own.
        /// </summary>
        private void ApplySettings(byte[] value)
        {
            Catchup();
            bool fahrenheit = (value[32] & 0x01) == 0x01;
            if (fahrenheit != ((config[32] & 0x01) == 0x01))
            {
                readings.Clear();
            }
            Array.Copy(value, 0, config, 0, 32);
            config[32] = (byte)((value[32] & 0xFD) | (config[32] & 0x02));
            config[33] = value[33];
            config[34] = (byte)((value[34] & 0xF7) | (config[34] & 0x08));
            Array.Copy(value, 38, config, 38, 12);     // automatic start and stop
            Array.Copy(value, 56, config, 56, 10);     // start delay, trim password
            Array.Copy(value, 67, config, 67, 20);     // interval, alarms, trims and their dates
            Array.Copy(value, 97, config, 97, 17);     // PC software, inputs, delays, stop count
            Array.Copy(value, 148, config, 148, 6);    // clock, running on from the time written
            clockOffset = GetDate(148) - DateTime.Now;
            UpdateCounts();
        }

        /// <summary>
        /// While logging, adds the readings that fell due since the last one, up to a full memory
        /// or the requested count.
        /// </summary>
        private void Catchup()
        {
            // Logging here is not timed: readings fall due at start + n × interval but are only
            // back-filled when a command or settings write arrives; with a 60 s interval and a
            // start 10 min 30 s ago, n = 0 to 10 gives 11 readings.
            if (config[181] != 0x10)
            {
                return;
            }
            var interval = TimeSpan.FromSeconds(Math.Max((int)BitConverter.ToUInt16(config, 67), 1));
            var start = GetDate(50);
            var limit = config[101] == 2 ? SecondInputStart : 2 * SecondInputStart;
            var stopAfter = BitConverter.ToUInt32(config, 110);
            while (readings.Count < limit)
            {
                var when = start + TimeSpan.FromTicks(interval.Ticks * readings.Count);
                if (when > DateTime.Now)
                {
                    break;
                }
                var t = 20.0m + (decimal)Math.Round(5.0 * Math.Sin(readings.Count / 20.0), 2);
                readings.Add(new KeyValuePair<DateTime, decimal[]>(when, new[] { t, t + 1.5m }));
                if ((config[34] & 0x80) == 0x80 && readings.Count >= stopAfter)
                {
                    config[181] = 0x23;
                    break;
                }
            }
            if (readings.Count >= limit && (config[34] & 0x20) == 0x20)
            {
                config[181] = 0x22;
            }
            UpdateCounts();
        }

        private void UpdateCounts()
        {
            BitConverter.GetBytes((uint)readings.Count).CopyTo(config, 0xA5);
            if (readings.Count > 0)
            {
                var last = readings[readings.Count - 1].Value;
                PutTemperature(config, 0x9F, ToUnits(last[0]));
                PutTemperature(config, 0xA1, ToUnits(last[1]));
            }
            PutTemperature(config, 0xA3, ToUnits(22.0m));
        }

        private void SendReadings(int input, int firstIndex)
        {
            for (int first = 0; first < readings.Count; first += ReadingsPerPacket)
            {
                var packet = new byte[1023];
                int count = Math.Min(ReadingsPerPacket, readings.Count - first);
                packet[0] = (byte)count;
                BitConverter.GetBytes((ushort)(firstIndex + first)).CopyTo(packet, 1);
                packet[3] = (byte)(config[32] & 0x01);
                for (int i = 0; i < count; i++)
                {
                    var reading = readings[first + i];
                    PutDate(packet, 4 + i * 8, reading.Key);
                    PutTemperature(packet, 4 + i * 8 + 6, ToUnits(reading.Value[input]));
                }
                Reply(3, packet);
            }
        }

        private decimal ToUnits(decimal degreesC)
        {
            return (config[32] & 0x01) == 0x01 ? degreesC * 1.8m + 32.0m : degreesC;
        }

        private void SetTemperature(int offset, decimal value)
        {
            PutTemperature(config, offset, value);
        }

        /// <summary>
        /// The logger's temperature word: (T + 500) x 20.
        /// </summary>
        private static void PutTemperature(byte[] target, int offset, decimal value)
        {
            BitConverter.GetBytes((ushort)((value + 500.0m) * 20.0m)).CopyTo(target, offset);
        }

        private void SetDate(int offset, DateTime value)
        {
            PutDate(config, offset, value);
        }

        /// <summary>
        /// BCD month, day, year - 2000, hour, minute, second.
        /// </summary>
        private static void PutDate(byte[] target, int offset, DateTime value)
        {
            target[offset] = ToBCD(value.Month);
            target[offset + 1] = ToBCD(value.Day);
            target[offset + 2] = ToBCD(value.Year - 2000);
            target[offset + 3] = ToBCD(value.Hour);
            target[offset + 4] = ToBCD(value.Minute);
            target[offset + 5] = ToBCD(value.Second);
        }

        private DateTime GetDate(int offset)
        {
            return new DateTime(2000 + FromBCD(config[offset + 2]), FromBCD(config[offset]), FromBCD(config[offset + 1]),
                FromBCD(config[offset + 3]), FromBCD(config[offset + 4]), FromBCD(config[offset + 5]));
        }

        private static byte ToBCD(int value)
        {
            return (byte)(((value / 10) << 4) | (value % 10));
        }

        private static int FromBCD(byte value)
        {
            return (value >> 4) * 10 + (value & 0x0F);
        }

        private void Fill(int offset, int length, byte value)
        {
            for (int i = 0; i < length; i++)
            {
                config[offset + i] = value;
            }
        }

        private void Reply(byte reportNo, byte[] value)
        {
            lock (replies)
            {
                replies.Enqueue(() =>
                {
                    var handler = ReportReceived;
                    if (handler != null)
                    {
                        handler(this, new ReportReceivedEventArgs(reportNo, value));
                    }
                });
                Monitor.Pulse(replies);
            }
        }

        private void ReplyLoop()
        {
            while (true)
            {
                Action next;
                lock (replies)
                {
                    while (replies.Count == 0)
                    {
                        Monitor.Wait(replies);
                    }
                    next = replies.Dequeue();
                }
                // This 2 ms pause is the stub's only reply latency.
                Thread.Sleep(2);
                try
                {
                    next();
                }
                catch (Exception)
                {
                    // a handler's fault does not stop the logger
                }
            }
        }
    }
}
