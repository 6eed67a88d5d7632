/*
 * Adapts a ConfigPacket read from a logger to ILoggerSettings, so that settings code can read and
 * edit it and the same packet can be sent back. Every property reads from and writes to the
 * wrapped packet directly, with no copy held here, so a change made through the wrapper is a
 * change to the packet itself. The packet stores durations as whole seconds in ushort fields, and
 * they are turned into TimeSpan values here. The packet's uint reading count is shown as an int.
 */
using System;
using System.ComponentModel;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// Shows a configuration read from a logger as logger settings, so it can be edited and sent
    /// back. Reads and writes go straight to the packet.
    /// </summary>
    internal class ConfigPacketWrapper : ILoggerSettings
    {
        /// <summary>
        /// The packet that every property reads and writes. It is shared with whoever built the
        /// wrapper, so that caller sees each change made here.
        /// </summary>
        private readonly ConfigPacket packet;

        /// <summary>
        /// No null check is made here: a null packet fails with a NullReferenceException on the
        /// first property access.
        /// </summary>
        public ConfigPacketWrapper(ConfigPacket packet)
        {
            this.packet = packet;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string DeviceName
        {
            get { return packet.DeviceName; }
            set { packet.DeviceName = value; }
        }

        public TCLoggerTemperature Input1HighLimit
        {
            get { return packet.Input1HighAlarm; }
            set { packet.Input1HighAlarm = value; }
        }

        public TCLoggerTemperature Input1LowLimit
        {
            get { return packet.Input1LowAlarm; }
            set { packet.Input1LowAlarm = value; }
        }

        public TCLoggerTemperature Input2HighLimit
        {
            get { return packet.Input2HighAlarm; }
            set { packet.Input2HighAlarm = value; }
        }

        public TCLoggerTemperature Input2LowLimit
        {
            get { return packet.Input2LowAlarm; }
            set { packet.Input2LowAlarm = value; }
        }

        public TimeSpan IntervalBetweenReadings
        {
            // The packet keeps whole seconds only. The setter casts TotalSeconds to ushort, which
            // drops any fraction, so 90.7 s is stored as 90. A ushort holds 0 to 65535 seconds,
            // which is at most 18 h 12 min 15 s.
            get { return TimeSpan.FromSeconds(packet.LogIntervalInSeconds); }
            set { packet.LogIntervalInSeconds = (ushort)value.TotalSeconds; }
        }

        public DateTime? LogStartsAutomaticallyAt
        {
            get { return packet.LogStartsAutomaticallyAt; }
            set { packet.LogStartsAutomaticallyAt = value; }
        }

        public DateTime? LogStopsAutomaticallyAt
        {
            get { return packet.LogStopsAutomaticallyAt; }
            set { packet.LogStopsAutomaticallyAt = value; }
        }

        public NumberOfInputsEnum NumberOfInputs
        {
            get { return packet.NumberOfInputsValid; }
            set { packet.NumberOfInputsValid = value; }
        }

        public TimeSpan StartDelay
        {
            // The same whole-second conversion as IntervalBetweenReadings, held in its own ushort
            // field.
            get { return TimeSpan.FromSeconds(packet.StartDelayInSeconds); }
            set { packet.StartDelayInSeconds = (ushort)value.TotalSeconds; }
        }

        public TCLoggerStartStopModes StartStopMode
        {
            get { return packet.StartStopMode; }
            set { packet.StartStopMode = value; }
        }

        /// <summary>
        /// This and the three alarm delays below use the same conversion: seconds as ushort in the
        /// packet, TimeSpan here, with any fraction dropped on write.
        /// </summary>
        public TimeSpan ThisLogAlarmDelayInput1
        {
            get { return TimeSpan.FromSeconds(packet.Input1TotalLogAlarmDelayInSeconds); }
            set { packet.Input1TotalLogAlarmDelayInSeconds = (ushort)value.TotalSeconds; }
        }

        public TimeSpan ThisLogAlarmDelayInput2
        {
            get { return TimeSpan.FromSeconds(packet.Input2TotalLogAlarmDelayInSeconds); }
            set { packet.Input2TotalLogAlarmDelayInSeconds = (ushort)value.TotalSeconds; }
        }

        public TimeSpan ThisTimeAlarmDelayInput1
        {
            get { return TimeSpan.FromSeconds(packet.Input1ThisTimeAlarmDelayInSeconds); }
            set { packet.Input1ThisTimeAlarmDelayInSeconds = (ushort)value.TotalSeconds; }
        }

        public TimeSpan ThisTimeAlarmDelayInput2
        {
            get { return TimeSpan.FromSeconds(packet.Input2ThisTimeAlarmDelayInSeconds); }
            set { packet.Input2ThisTimeAlarmDelayInSeconds = (ushort)value.TotalSeconds; }
        }

        public bool Input1HighAlarmEnabled
        {
            get { return packet.Input1HighAlarmsEnabled; }
            set { packet.Input1HighAlarmsEnabled = value; }
        }

        public bool Input1LowAlarmEnabled
        {
            get { return packet.Input1LowAlarmsEnabled; }
            set { packet.Input1LowAlarmsEnabled = value; }
        }

        public bool Input2HighAlarmEnabled
        {
            get { return packet.Input2HighAlarmsEnabled; }
            set { packet.Input2HighAlarmsEnabled = value; }
        }

        public bool Input2LowAlarmEnabled
        {
            get { return packet.Input2LowAlarmsEnabled; }
            set { packet.Input2LowAlarmsEnabled = value; }
        }

        public int StopAfterXReadings
        {
            // The packet holds the count as a uint. The casts leave values from 0 to int.MaxValue
            // unchanged.
            get { return (int)packet.NumberOfReadingsToStopAfter; }
            set { packet.NumberOfReadingsToStopAfter = (uint)value; }
        }

        public decimal? BatteryLevel
        {
            // Reading returns the packet's level as it stands. Writing goes through
            // SetBatteryLevel as a byte: null becomes 0 and a fraction is truncated, so 87.6
            // becomes 87. A value outside 0 to 255, such as 300, makes the decimal-to-byte
            // conversion throw OverflowException.
            get { return packet.BatteryLevel; }
            set { packet.SetBatteryLevel((byte)value.GetValueOrDefault()); }
        }
    }
}
