// Simulated ThermaData 4-channel logger: stands in for the USB HID device 0x0483:0xA35D. It answers the reports the
// 4-channel wrapper writes (0x3F + packet) with input reports (report id + packet), keeps its configuration,
// alarm, names, trims, status and saved readings, and is joined through the wrapper's IMockInstrument seam. The
// bootloader request (0xDF) sends it off the bus and back in firmware-update mode (FirmwareUpdateMode, reached through
// the DfuSe stand-in); leaving that mode it runs the firmware then written. Both moves are announced to the
// LibUsbDotNet stand-in's device notifiers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using DfuSe;
using HidLibrary;
using LibUsbDotNet.DeviceNotify;
using LibUsbDotNet.DeviceNotify.Info;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;

namespace SimulatedFourChannelLogger
{
    public class SimulatedFourChannelLogger : IHidDevice, IMockInstrument
    {
        private const int ReportLength = 256;
        private const int MemorySize = 16000;
        private const int ResetTime = 50;

        private readonly object sync = new object();
        private readonly BlockingCollection<byte[]> inputReports = new BlockingCollection<byte[]>();
        private int openGeneration;

        // Packet images as last written (or defaulted), without the report id.
        private byte[] configuration;
        private byte[] alarms;
        private byte[] names12;
        private byte[] names34;
        private byte[] trims;
        private LoggerStatusEnum status;
        private uint numberOfLogs;
        private DateTime? logStartedAt;
        private List<SavedReading> readings = new List<SavedReading>();

        public SimulatedFourChannelLogger()
        {
            DevicePath = @"\\?\hid#vid_0483&pid_a35d#sim4ch0001#{4d1e55b2-f16f-11cf-88cb-001111000030}";
            Attributes = new HidDeviceAttributes(0x0483, 0xA35D, 0x0100);
            IsConnected = true;
            Product = "ThermaData Logger 4 Channel";
            Manufacturer = "Northwind Sensor Co";
            Serial = "D21045678";
            Firmware = "1.2.0.0";
            ResetToFactory(TemperatureReadingType.DegreesC);
            GenerateFortnightLog();
        }

        public string Product { get; set; }
        public string Manufacturer { get; set; }
        public string Serial { get; set; }
        public string Firmware { get; set; }

        #region IHidDevice

        /// <summary>
        /// Both handles stay at -1, the Windows invalid-handle value, whether the device is open or
        /// not; in HidLibrary's HidDevice, OpenDevice fills them with handles to the device.
        /// </summary>
        public IntPtr ReadHandle { get; set; } = new IntPtr(-1);
        public IntPtr WriteHandle { get; set; } = new IntPtr(-1);
        public bool IsOpen { get; private set; }
        public bool IsConnected { get; private set; }
        public string DevicePath { get; private set; }
        public HidDeviceAttributes Attributes { get; private set; }

        public void OpenDevice()
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("Device not connected");
            }

            lock (sync)
            {
                while (inputReports.TryTake(out _))
                {
                }
                openGeneration++;
                IsOpen = true;
            }
        }

        public void CloseDevice()
        {
            lock (sync)
            {
                openGeneration++;
                IsOpen = false;
            }
        }

        public void Dispose()
        {
            CloseDevice();
        }

        public void Read(ReadCallback callback, int timeout)
        {
            var generation = openGeneration;
            new Thread(() =>
            {
                var until = DateTime.Now.AddMilliseconds(timeout);
                while (DateTime.Now < until)
                {
                    byte[] report;
                    lock (sync)
                    {
                        if (generation != openGeneration || !IsOpen)
                        {
                            return; // handle closed: the pending read ends with the handle (and leaves the next handle's reports)
                        }

                        inputReports.TryTake(out report);
                    }

                    if (report != null)
                    {
                        callback(new HidDeviceData(report, HidDeviceData.ReadStatus.Success));
                        return;
                    }

                    Thread.Sleep(1);
                }

                callback(new HidDeviceData(HidDeviceData.ReadStatus.WaitTimedOut));
            }) { IsBackground = true, Name = "SimulatedFourChannelLogger.Read" }.Start();
        }

        /// <summary>
        /// The timeout is not used here: the packet is handled at once on the calling thread and
        /// its replies are queued for Read. HidLibrary's HidDevice instead writes the report
        /// through its write handle and gives up after the timeout. A null report, or one of fewer
        /// than two bytes, is refused with false.
        /// </summary>
        public bool Write(byte[] data, int timeout)
        {
            if (!IsConnected || data == null || data.Length < 2)
            {
                return false;
            }

            var packet = new byte[data.Length - 1];
            Array.Copy(data, 1, packet, 0, packet.Length);
            lock (sync)
            {
                CatchUpLogging(DateTime.Now);
                HandlePacket(packet);
            }
            return true;
        }

        public bool ReadProduct(out byte[] data)
        {
            data = StringDescriptor(Product);
            return IsConnected;
        }

        public bool ReadManufacturer(out byte[] data)
        {
            data = StringDescriptor(Manufacturer);
            return IsConnected;
        }

        public bool ReadSerialNumber(out byte[] data)
        {
            data = StringDescriptor(Serial);
            return IsConnected;
        }

        #endregion

        #region IMockInstrument

        public void ReadMockIndexedString(int index, out byte[] src)
        {
            switch (index)
            {
                case 1: src = StringDescriptor(Manufacturer); break;
                case 2: src = StringDescriptor(Product); break;
                case 3: src = StringDescriptor(Serial); break;
                case 0xAA: src = StringDescriptor(Firmware); break;
                default: src = new byte[254]; break;
            }
        }

        /// <summary>
        /// Fills the memory with a new log of the last fourteen days at the configured interval, and leaves the
        /// logger logging it.
        /// </summary>
        public void GenerateFortnightLog()
        {
            lock (sync)
            {
                var interval = LogInterval();
                var now = DateTime.Now;
                var start = now - TimeSpan.FromDays(14);
                start = start.AddTicks(-(start.Ticks % TimeSpan.TicksPerSecond));
                readings.Clear();
                numberOfLogs++;
                logStartedAt = start;
                status = LoggerStatusEnum.Logging;
                for (var t = start; t <= now && readings.Count < MemorySize; t += interval)
                {
                    readings.Add(MakeReading(t));
                }
            }
        }

        /// <summary>
        /// The whole state as lines of name=value (packet images in base 64, readings as their 13-byte records).
        /// </summary>
        public string GetState()
        {
            lock (sync)
            {
                CatchUpLogging(DateTime.Now);
                var sb = new StringBuilder();
                sb.AppendLine("Connected=" + IsConnected);
                sb.AppendLine("Product=" + Product);
                sb.AppendLine("Manufacturer=" + Manufacturer);
                sb.AppendLine("Serial=" + Serial);
                sb.AppendLine("Firmware=" + Firmware);
                sb.AppendLine("Configuration=" + Convert.ToBase64String(configuration));
                sb.AppendLine("Alarms=" + Convert.ToBase64String(alarms));
                sb.AppendLine("Names12=" + Convert.ToBase64String(names12));
                sb.AppendLine("Names34=" + Convert.ToBase64String(names34));
                sb.AppendLine("Trims=" + Convert.ToBase64String(trims));
                sb.AppendLine("Status=" + (int)status);
                sb.AppendLine("NumberOfLogs=" + numberOfLogs);
                sb.AppendLine("LogStartedAt=" + (logStartedAt.HasValue ? logStartedAt.Value.Ticks.ToString() : string.Empty));
                sb.AppendLine("Readings=" + Convert.ToBase64String(readings.SelectMany(r => r.GetBytes()).ToArray()));
                return sb.ToString();
            }
        }

        public void SetState(string source)
        {
            lock (sync)
            {
                foreach (var line in source.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var split = line.IndexOf('=');
                    if (split < 0)
                    {
                        continue;
                    }

                    var name = line.Substring(0, split);
                    var value = line.Substring(split + 1);
                    switch (name)
                    {
                        case "Connected": IsConnected = bool.Parse(value); break;
                        case "Product": Product = value; break;
                        case "Manufacturer": Manufacturer = value; break;
                        case "Serial": Serial = value; break;
                        case "Firmware": Firmware = value; break;
                        case "Configuration": configuration = Convert.FromBase64String(value); break;
                        case "Alarms": alarms = Convert.FromBase64String(value); break;
                        case "Names12": names12 = Convert.FromBase64String(value); break;
                        case "Names34": names34 = Convert.FromBase64String(value); break;
                        case "Trims": trims = Convert.FromBase64String(value); break;
                        case "Status": status = (LoggerStatusEnum)int.Parse(value); break;
                        case "NumberOfLogs": numberOfLogs = uint.Parse(value); break;
                        case "LogStartedAt": logStartedAt = value.Length == 0 ? (DateTime?)null : new DateTime(long.Parse(value)); break;
                        case "Readings":
                            var raw = Convert.FromBase64String(value);
                            readings = new List<SavedReading>();
                            for (var i = 0; i + SavedReading.SavedReadingSize <= raw.Length; i += SavedReading.SavedReadingSize)
                            {
                                readings.Add(new SavedReading(raw, i));
                            }
                            break;
                    }
                }
            }
        }

        #endregion

        private void HandlePacket(byte[] packet)
        {
            var packetNo = packet[0];
            if (packetNo == PacketNumbers.RequestInformationPacket)
            {
                var request = new RequestInformationPacket(packet, 0);
                switch (request.PacketRequested)
                {
                    case 2:
                        var config = (byte[])configuration.Clone();
                        config.SetDateTimeToArray(56, DateTime.Now);
                        Send(config);
                        break;
                    case 3: Send(StatusPacket()); break;
                    case 4: Send(alarms); break;
                    case 5: SendReadings((int)request.NumberOfFirstItem); break;
                    case 10: Send(names12); break;
                    case 11: Send(trims); break;
                    case 12: Send(names34); break;
                    case 0xDF: EnterFirmwareUpdateMode(); break;
                }
            }
            else if (packetNo == PacketNumbers.ActionPacket)
            {
                switch ((ActionPacketActionsEnum)packet[4])
                {
                    case ActionPacketActionsEnum.StartNow:
                        if ((configuration[33] & (byte)InstrumentConfigEnums.MultipleLogs) == 0)
                        {
                            readings.Clear();
                        }
                        numberOfLogs++;
                        logStartedAt = DateTime.Now;
                        status = LoggerStatusEnum.Logging;
                        break;
                    case ActionPacketActionsEnum.StopNow:
                        if (status == LoggerStatusEnum.Logging)
                        {
                            status = LoggerStatusEnum.StoppedManually;
                        }
                        break;
                    case ActionPacketActionsEnum.FactoryReset:
                        ResetToFactory(packet[5] == 1 ? TemperatureReadingType.DegreesF : TemperatureReadingType.DegreesC);
                        break;
                }
            }
            else if (packetNo == PacketNumbers.InstrumentConfigurationPacket)
            {
                configuration = Image(packet, PacketSizes.InstrumentConfigurationPacket);
                status = (StartOptionsEnum)configuration[35] == StartOptionsEnum.StartAtSpecifiedTime ? LoggerStatusEnum.WaitingToStartTimedStart : LoggerStatusEnum.WaitingToStartManuallyOrBySoftware;
            }
            else if (packetNo == PacketNumbers.AlarmSettingsPacket)
            {
                alarms = Image(packet, PacketSizes.AlarmSettingsPacket);
            }
            else if (packetNo == PacketNumbers.InputNames12Packet)
            {
                names12 = Image(packet, PacketSizes.InputNames12Packet);
            }
            else if (packetNo == PacketNumbers.InputNames34Packet)
            {
                names34 = Image(packet, PacketSizes.InputNames34Packet);
            }
            else if (packetNo == PacketNumbers.TrimSettingsPacket)
            {
                trims = Image(packet, PacketSizes.TrimSettingsPacket);
            }
        }

        private static byte[] Image(byte[] packet, uint size)
        {
            var image = new byte[size];
            Array.Copy(packet, image, Math.Min(packet.Length, image.Length));
            return image;
        }

        /// <summary>
        /// The logger resets into its chip's bootloader: it leaves the bus as the logger and comes back as the device in
        /// firmware-update mode; leaving that mode it runs the firmware in its flash, back on the bus as the logger.
        /// </summary>
        private void EnterFirmwareUpdateMode()
        {
            var running = new Version(Firmware);
            new Thread(() =>
            {
                Thread.Sleep(ResetTime);
                lock (sync)
                {
                    openGeneration++;
                    IsOpen = false;
                    IsConnected = false;
                }
                DeviceNotifier.Announce(EventType.DeviceRemoveComplete, new BusDevice(Attributes.ProductId, Product));

                FirmwareUpdateMode bootloader = null;
                bootloader = new FirmwareUpdateMode(running, firmware =>
                {
                    Thread.Sleep(ResetTime);
                    DfuDevices.Detach(bootloader);
                    lock (sync)
                    {
                        Firmware = firmware.ToString();
                        IsConnected = true;
                    }
                    DeviceNotifier.Announce(EventType.DeviceRemoveComplete, new BusDevice(bootloader.ProductId, "DFU"));
                    DeviceNotifier.Announce(EventType.DeviceArrival, new BusDevice(Attributes.ProductId, Product));
                });
                DfuDevices.Attach(bootloader);
                DeviceNotifier.Announce(EventType.DeviceArrival, new BusDevice(bootloader.ProductId, "DFU"));
            }) { IsBackground = true, Name = "SimulatedFourChannelLogger.Reset" }.Start();
        }

        /// <summary>
        /// The logger (or its bootloader) as a device notification names it.
        /// </summary>
        private class BusDevice : IUsbDeviceNotifyInfo
        {
            public BusDevice(int productId, string name)
            {
                IdProduct = productId;
                Name = name;
            }

            public int IdVendor => 0x0483;

            public int IdProduct { get; private set; }

            public string Name { get; private set; }
        }

        private void ResetToFactory(TemperatureReadingType units)
        {
            var config = new InstrumentConfigurationPacket { InstrumentName = "4 Channel Logger", LogInterval = TimeSpan.FromMinutes(10), StartMode = StartOptionsEnum.StartWithSoftwareOrButtonWithDelay, StopMode = StopOptionsEnum.ManualButtonOrSoftware };
            // The time zone its clock keeps, as the settings write it: quarter hours from 52 (52 is UTC).
            config.TimeZoneOffset = (sbyte)(52 + TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours * 4);
            if (units == TemperatureReadingType.DegreesF)
            {
                config.InstrumentConfiguration |= InstrumentConfigEnums.TemperatureDisplayedInF;
            }
            configuration = config.GetBytes();
            // Limits as a new logger holds them: disabled, at 0 °C / 32 °F.
            var limits = new AlarmSettingsPacket();
            foreach (var limit in typeof(AlarmSettingsPacket).GetProperties().Where(p => p.PropertyType == typeof(TemperatureStorage)))
            {
                limit.SetValue(limits, limit.Name.EndsWith("InF") ? new TemperatureStorage(TemperatureReadingType.DegreesF, 32m) : new TemperatureStorage(TemperatureReadingType.DegreesC, 0m));
            }
            alarms = limits.GetBytes();
            names12 = new InputNames12Packet { Input1Name = "Input 1", Input2Name = "Input 2" }.GetBytes();
            names34 = new InputNames34Packet { Input3Name = "Input 3", Input4Name = "Input 4" }.GetBytes();
            trims = new TrimSettingsPacket().GetBytes();
            readings.Clear();
            numberOfLogs = 0;
            logStartedAt = null;
            status = LoggerStatusEnum.Unknown;
        }

        private TimeSpan LogInterval()
        {
            var seconds = BitConverter.ToUInt16(configuration, 52);
            return TimeSpan.FromSeconds(seconds == 0 ? 600 : seconds);
        }

        /// <summary>
        /// While logging, adds the readings the logger would have taken since its last one.
        /// </summary>
        private void CatchUpLogging(DateTime now)
        {
            if (status != LoggerStatusEnum.Logging || !logStartedAt.HasValue)
            {
                return;
            }

            var interval = LogInterval();
            var last = readings.Count > 0 && readings[readings.Count - 1].LogNumber == (int)(numberOfLogs & 63) && readings[readings.Count - 1].ReadingTime.HasValue
                ? readings[readings.Count - 1].ReadingTime.Value + interval
                : logStartedAt.Value;
            for (var t = last; t <= now; t += interval)
            {
                if (readings.Count >= MemorySize)
                {
                    status = LoggerStatusEnum.StoppedFull;
                    return;
                }
                readings.Add(MakeReading(t));
            }
        }

        private SavedReading MakeReading(DateTime time)
        {
            var hours = (time - DateTime.Today).TotalHours;
            return new SavedReading
            {
                ReadingTime = time,
                LogNumber = (int)(numberOfLogs & 63),
                Input1Reading = Temperature(4.0m, hours, 0),
                Input2Reading = Temperature(-18.0m, hours, 1),
                Input3Reading = Temperature(21.0m, hours, 2),
                Input4Reading = Temperature(65.0m, hours, 3),
            };
        }

        private static TemperatureStorage Temperature(decimal baseValue, double hours, int input)
        {
            var swing = (decimal)Math.Round(1.5 * Math.Sin(hours / 24.0 * 2 * Math.PI + input), 1);
            return new TemperatureStorage(TemperatureReadingType.DegreesC, baseValue + swing);
        }

        private byte[] StatusPacket()
        {
            var output = new byte[55];
            output[0] = PacketNumbers.InstrumentStatusPacket;
            var version = new Version(Firmware);
            output[1] = (byte)version.Major;
            output[2] = (byte)version.Minor;
            output[3] = (byte)Math.Max(version.Build, 0);
            output[4] = (byte)Math.Max(version.Revision, 0);
            output[5] = 90; // battery
            output[6] = (byte)status;
            Array.Copy(BitConverter.GetBytes((uint)0), 0, output, 7, 4);
            Array.Copy(BitConverter.GetBytes((uint)readings.Count), 0, output, 11, 4);
            output.SetDateTimeToArray(15, logStartedAt);
            // The live readings are shown trimmed.
            var live = MakeReading(DateTime.Now);
            var trim = new TrimSettingsPacket(trims, 0);
            live.Input1Reading += new TrimStorage(trim.TrimSensorOneInC);
            live.Input2Reading += new TrimStorage(trim.TrimSensorTwoInC);
            live.Input3Reading += new TrimStorage(trim.TrimSensorThreeInC);
            live.Input4Reading += new TrimStorage(trim.TrimSensorFourInC);
            Array.Copy(live.GetBytes(), 0, output, 21, SavedReading.SavedReadingSize);
            Array.Copy(BitConverter.GetBytes(numberOfLogs), 0, output, 34, 4);
            Array.Copy(BitConverter.GetBytes((ushort)2150), 0, output, 38, 2);
            output[40] = (byte)SensorTypeEnum.TypeK;
            var last = readings.Count > 0 ? readings[readings.Count - 1] : live;
            Array.Copy(last.GetBytes(), 0, output, 41, SavedReading.SavedReadingSize);
            return output;
        }

        private void SendReadings(int first)
        {
            for (var index = first; index < readings.Count; index += 19)
            {
                var packet = new byte[PacketSizes.SavedReadingsPacket];
                packet[0] = PacketNumbers.SavedReadingsPacket;
                Array.Copy(BitConverter.GetBytes((ushort)index), 0, packet, 1, 2);
                for (var slot = 0; slot < 19; slot++)
                {
                    var offset = 3 + slot * SavedReading.SavedReadingSize;
                    if (index + slot < readings.Count)
                    {
                        Array.Copy(readings[index + slot].GetBytes(), 0, packet, offset, SavedReading.SavedReadingSize);
                    }
                    else
                    {
                        for (var i = 0; i < SavedReading.SavedReadingSize; i++)
                        {
                            packet[offset + i] = 0xFF;
                        }
                    }
                }
                Send(packet);
            }
        }

        private void Send(byte[] packet)
        {
            var report = new byte[Math.Max(ReportLength, packet.Length + 1)];
            report[0] = 0x3F;
            Array.Copy(packet, 0, report, 1, packet.Length);
            inputReports.Add(report);
        }

        private static byte[] StringDescriptor(string text)
        {
            var data = new byte[254];
            var bytes = Encoding.Unicode.GetBytes(text ?? string.Empty);
            Array.Copy(bytes, data, Math.Min(bytes.Length, data.Length));
            return data;
        }
    }
}
