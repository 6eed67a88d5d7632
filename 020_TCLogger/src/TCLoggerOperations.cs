using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DataViewerPipelineCommon;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// The requests made to a TC logger. Report 1 carries a command in its first byte; report 2
    /// carries the 191-byte configuration (the logger answers a read with it, and takes a write of
    /// it); report 3 carries saved readings; report 9 the live readings.
    /// </summary>
    internal static class TCLoggerOperations
    {
        internal const byte CommandStart = 0x01;
        internal const byte CommandGetConfiguration = 0x02;
        internal const byte CommandStop = 0x03;
        internal const byte CommandReset = 0x04;
        internal const byte CommandGetLiveReadings = 0x09;
        internal const byte CommandDownload = 0xFF;

        private static void SendCommand(IConnectedDevice device, byte command)
        {
            device.WriteReport(1, new byte[] { command, 0, 0, 0, 0 });
        }

        /// <summary>
        /// Reads the logger's configuration; null when it does not answer within 5 seconds.
        /// </summary>
        internal static ConfigPacket GetConfiguration(IConnectedDevice device)
        {
            using (var helper = new ConnectedDeviceHelper())
            {
                return helper.WriteReportAndAwaitReply<ConfigPacket>(device, 1, new byte[] { CommandGetConfiguration, 0, 0, 0, 0 }, 2);
            }
        }

        /// <summary>
        /// Reads the current readings of both inputs and the CJC; null when the logger does not answer.
        /// </summary>
        internal static LiveReadingsPacket GetLiveReadings(IConnectedDevice device)
        {
            using (var helper = new ConnectedDeviceHelper())
            {
                return helper.WriteReportAndAwaitReply<LiveReadingsPacket>(device, 1, new byte[] { CommandGetLiveReadings, 0, 0, 0, 0 }, 9);
            }
        }

        /// <summary>
        /// Downloads the saved readings; null when they did not all arrive.
        /// </summary>
        internal static IList<SavedReadingsPacket> GetData(IConnectedDevice device, IWin32Window parent, Action<bool, int, int> action)
        {
            using (var helper = new ConnectedDeviceDownloadHelper())
            {
                return helper.DownloadData(device, parent, action) == null ? null : helper.packets;
            }
        }

        internal static void StartLogger(IConnectedDevice device)
        {
            SendCommand(device, CommandStart);
        }

        internal static void StopLogger(IConnectedDevice device)
        {
            SendCommand(device, CommandStop);
        }

        /// <summary>
        /// Erases the saved readings; the logger then waits to be started.
        /// </summary>
        internal static void Reset(IConnectedDevice device)
        {
            SendCommand(device, CommandReset);
        }

        internal static void ResetLogger(IConnectedDevice device)
        {
            Reset(device);
        }

        /// <summary>
        /// Writes a configuration read earlier back to the logger, with its clock set to now.
        /// </summary>
        internal static void InitializeExisting(IConnectedDevice device, ConfigPacket packet)
        {
            packet.RealTimeClock = DateTime.Now;
            device.WriteReport(2, packet.ToBytes(packet.LoggerInputType));
        }

        /// <summary>
        /// Erases the logger and sends it the factory defaults for its thermocouple type, with zero
        /// trims and no trim password.
        /// </summary>
        internal static void FactoryReset(IConnectedDevice device, TCLoggerTemperatureUnits units)
        {
            var existing = GetConfiguration(device);
            if (existing == null)
            {
                return;
            }
            Reset(device);
            SendSettings(DefaultsManager.GetFactoryDefaults(units, existing.LoggerInputType), device, false, units, existing.ClockFormat, existing.DateFormat, new FactoryResetTrims(units));
        }

        internal static void SendSettings(ILoggerSettings settings, IConnectedDevice device, bool start, UnitsType units, TimeServices.TimeDisplayFormat timeDisplayFormat, TimeServices.TimeChoices timeFormat)
        {
            SendSettings(settings, device, start, MapUnits(units), Map(timeDisplayFormat), Map(timeFormat), null);
        }

        /// <summary>
        /// Writes the settings to the logger, in the given units and display formats, with the
        /// clock set to now. The trims and trim password are taken from trims, or kept as the
        /// logger has them when trims is null. With start, the logger is then started.
        /// </summary>
        internal static void SendSettings(ILoggerSettings settings, IConnectedDevice device, bool start, TCLoggerTemperatureUnits units, TCLoggerClockDisplayFormat clockFormat, TCLoggerDateDisplayFormat dateFormat, ITrimInfoToSet trims)
        {
            var packet = GetConfiguration(device);
            if (packet == null)
            {
                return;
            }

            packet.Units = units;
            packet.ClockFormat = clockFormat;
            packet.DateFormat = dateFormat;
            packet.RealTimeClock = DateTime.Now;
            packet.TimeZoneOffset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);

            packet.DeviceName = settings.DeviceName;
            packet.Input1HighAlarm = settings.Input1HighLimit.ToUnits(units);
            packet.Input1LowAlarm = settings.Input1LowLimit.ToUnits(units);
            packet.Input2HighAlarm = settings.Input2HighLimit.ToUnits(units);
            packet.Input2LowAlarm = settings.Input2LowLimit.ToUnits(units);
            packet.Input1HighAlarmsEnabled = settings.Input1HighAlarmEnabled;
            packet.Input1LowAlarmsEnabled = settings.Input1LowAlarmEnabled;
            packet.Input2HighAlarmsEnabled = settings.Input2HighAlarmEnabled;
            packet.Input2LowAlarmsEnabled = settings.Input2LowAlarmEnabled;
            packet.LogIntervalInSeconds = (ushort)settings.IntervalBetweenReadings.TotalSeconds;
            packet.LogStartsAutomaticallyAt = settings.LogStartsAutomaticallyAt;
            packet.LogStopsAutomaticallyAt = settings.LogStopsAutomaticallyAt;
            packet.NumberOfInputsValid = settings.NumberOfInputs;
            packet.StartDelayInSeconds = (ushort)settings.StartDelay.TotalSeconds;
            packet.StartStopMode = settings.StartStopMode;
            packet.Input1TotalLogAlarmDelayInSeconds = (ushort)settings.ThisLogAlarmDelayInput1.TotalSeconds;
            packet.Input2TotalLogAlarmDelayInSeconds = (ushort)settings.ThisLogAlarmDelayInput2.TotalSeconds;
            packet.Input1ThisTimeAlarmDelayInSeconds = (ushort)settings.ThisTimeAlarmDelayInput1.TotalSeconds;
            packet.Input2ThisTimeAlarmDelayInSeconds = (ushort)settings.ThisTimeAlarmDelayInput2.TotalSeconds;
            packet.NumberOfReadingsToStopAfter = (uint)settings.StopAfterXReadings;

            if (trims != null)
            {
                packet.TrimPassword = trims.TrimPassword;
                packet.Input1Trim = trims.Input1Trim;
                packet.Input1TrimSetAt = trims.Input1TrimSetAt;
                packet.Input2Trim = trims.Input2Trim;
                packet.Input2TrimSetAt = trims.Input2TrimSetAt;
            }
            packet.Input1Trim = ToUnits(packet.Input1Trim, units);
            packet.Input2Trim = ToUnits(packet.Input2Trim, units);

            device.WriteReport(2, packet.ToBytes(packet.LoggerInputType));

            if (start)
            {
                StartLogger(device);
            }
        }

        /// <summary>
        /// A trim is an offset, so only the scale changes between °C and °F.
        /// </summary>
        private static TCLoggerTrim ToUnits(TCLoggerTrim trim, TCLoggerTemperatureUnits units)
        {
            if (trim.Units == units)
            {
                return trim;
            }
            var retVal = TCLoggerTrim.Create(units == TCLoggerTemperatureUnits.DegreesC ? trim.ToDegreesC() : trim.ToDegreesC() * 1.8m, units, ThermoCoupleInputType.WidestLimits);
            retVal.IsValid = trim.IsValid;
            return retVal;
        }

        /// <summary>
        /// The logger shows °C or °F; the host's K is shown as °C.
        /// </summary>
        internal static TCLoggerTemperatureUnits MapUnits(UnitsType units)
        {
            return units == UnitsType.DegreesF ? TCLoggerTemperatureUnits.DegreesF : TCLoggerTemperatureUnits.DegreesC;
        }

        internal static TCLoggerClockDisplayFormat Map(TimeServices.TimeDisplayFormat value)
        {
            return value == TimeServices.TimeDisplayFormat.TwelveHour ? TCLoggerClockDisplayFormat.Format12Hour : TCLoggerClockDisplayFormat.Format24Hour;
        }

        internal static TCLoggerDateDisplayFormat Map(TimeServices.TimeChoices value)
        {
            return value == TimeServices.TimeChoices.MonthDayYear ? TCLoggerDateDisplayFormat.DateInMDY : TCLoggerDateDisplayFormat.DateInDMY;
        }
    }
}
