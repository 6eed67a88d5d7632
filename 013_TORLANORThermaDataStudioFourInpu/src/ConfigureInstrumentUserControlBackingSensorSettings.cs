using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// Represents the settings of a single sensor
    /// </summary>
    public class ConfigureInstrumentUserControlBackingSensorSettings : IWriteableSensorSettings
    {
        /// <summary>
        /// Create a bag to hold some sensor settings
        /// </summary>
        /// <param name="setDirty">A delegate that will be called whenever any of the settings change</param>
        public ConfigureInstrumentUserControlBackingSensorSettings(Action<bool> setDirty)
        {
            this.setDirty = setDirty;
        }

        /// <summary>
        /// This may be null, in which case changes are stored but never reported. It is only ever
        /// passed true here, so clearing the flag is left to the owner.
        /// </summary>
        private readonly Action<bool> setDirty;

        /// <summary>
        /// Indicates whether the channel is enabled or not
        /// </summary>
        public bool InputEnabled
        {
            get => this.inputEnabled;
            set
            {
                // Only a real change flags the configuration unsaved, so assigning the value it
                // already holds does not. The callback runs before the field is stored, so a
                // handler that reads this property back still sees the old value.
                if (value != this.inputEnabled)
                    this.setDirty?.Invoke(true);
                this.inputEnabled = value;
            }
        }
        /// <summary>
        /// This starts false, so a channel reads as off until set, and setting false first does not
        /// flag a change.
        /// </summary>
        private bool inputEnabled;

        /// <summary>
        /// The Name of the sensor.
        /// </summary>
        public string SensorName
        {
            get => this.sensorName;
            set
            {
                // String inequality compares contents, so another string with the same text is no
                // change. Null and an empty string differ, so switching between them does flag the
                // configuration.
                if (value != this.sensorName)
                    this.setDirty?.Invoke(true);
                this.sensorName = value;
            }
        }
        private string sensorName;

        /// <summary>
        /// Whether the high alarm is enabled
        /// </summary>
        public bool HighAlarmEnabled
        {
            get => this.highAlarmEnabled;
            set
            {
                if (value != this.highAlarmEnabled)
                    this.setDirty?.Invoke(true);
                this.highAlarmEnabled = value;
            }
        }
        private bool highAlarmEnabled;

        /// <summary>
        /// Whether the low alarm is enabled
        /// </summary>
        public bool LowAlarmEnabled
        {
            get => this.lowAlarmEnabled;
            set
            {
                if (value != this.lowAlarmEnabled)
                    this.setDirty?.Invoke(true);
                this.lowAlarmEnabled = value;
            }
        }
        private bool lowAlarmEnabled;

        /// <summary>
        /// The high alarm limit.  If the sensor value goes above this limit, the high alarm is triggered.
        /// </summary>
        public ReadingValue HighLimit
        {
            get => this.highLimit;
            set
            {
                if (value != this.highLimit)
                    this.setDirty?.Invoke(true);
                this.highLimit = value;
            }
        }
        private ReadingValue highLimit;

        /// <summary>
        /// The low alarm limit.  If the sensor value goes below this limit, the low alarm is triggered.
        /// </summary>
        public ReadingValue LowLimit
        {
            get => this.lowLimit;
            set
            {
                if (value != this.lowLimit)
                    this.setDirty?.Invoke(true);
                this.lowLimit = value;
            }
        }
        private ReadingValue lowLimit;

        /// <summary>
        /// The alarms are latching if true.
        /// </summary>
        public bool AlarmIsLatching
        {
            get => this.alarmIsLatching;
            set
            {
                if (value != this.alarmIsLatching)
                    this.setDirty?.Invoke(true);
                this.alarmIsLatching = value;
            }
        }
        private bool alarmIsLatching;

        /// <summary>
        /// The alarm delay within the current log
        /// </summary>
        public TimeSpan ThisLogAlarmDelay
        {
            get => this.thisLogAlarmDelay;
            set
            {
                // TimeSpan compares by ticks, so the same delay given in other units, such as 60
                // seconds and 1 minute, counts as unchanged.
                if (value != this.thisLogAlarmDelay)
                    this.setDirty?.Invoke(true);
                this.thisLogAlarmDelay = value;
            }
        }
        private TimeSpan thisLogAlarmDelay;

        /// <summary>
        /// The alarm delay over all logs
        /// </summary>
        public TimeSpan ThisTimeAlarmDelay
        {
            get => this.thisTimeAlarmDelay;
            set
            {
                if (value != this.thisTimeAlarmDelay)
                    this.setDirty?.Invoke(true);
                this.thisTimeAlarmDelay = value;
            }
        }
        private TimeSpan thisTimeAlarmDelay;
    }
}
