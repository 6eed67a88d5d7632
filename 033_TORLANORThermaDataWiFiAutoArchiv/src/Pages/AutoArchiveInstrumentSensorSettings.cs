/*
 * Wraps one sensor's settings as a bindable copy. The constructor copies the enable flag, name,
 * limits and alarm flags from an existing ISensorSettings and keeps the sensor-type description,
 * which supplies the Celsius bounds for alarm limits. Name, enable flag and sensor type raise
 * change notifications through Set. The limits are edited through the double-typed properties,
 * which rebuild the reading and raise notifications for both names. Latching and both alarm delays
 * are fixed at false and zero.
 */
using System;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Pages
{
    public class AutoArchiveInstrumentSensorSettings : Observable, ISensorSettings
    {

        public AutoArchiveInstrumentSensorSettings(ISensorSettings sensor,ILoggerTypeSensorInformation sensorType)
        {
            InputEnabled = sensor.InputEnabled;
            SensorName = sensor.SensorName;

            HighLimit = sensor.HighLimit;
            LowLimit = sensor.LowLimit;
            HighAlarmEnabled = sensor.HighAlarmEnabled;
            LowAlarmEnabled = sensor.LowAlarmEnabled;

            SensorType = sensorType;
        }

        private ILoggerTypeSensorInformation _sensorType;

        public ILoggerTypeSensorInformation SensorType
        {
            get { return _sensorType; }
            set
            {
                Set(ref _sensorType, value);
            }
        }

        /// <summary>
        /// Follows HighLimit's units. For Fahrenheit the Celsius bound is converted with F = 32 +
        /// 1.8 × C, so a 50 °C maximum gives 32 + 90 = 122.
        /// </summary>
        public decimal HighestValueAlarmAllowedToBeSetToDecimal
        {
            get
            {
                if (HighLimit.Units == ReadingValueUnitsOrSpecialEnum.FAHRENHEIT)
                {
                    return 32m + (_sensorType.MaximumAlarmLimitInC * 1.8m);
                }
                return _sensorType.MaximumAlarmLimitInC;
            }
        }

        public decimal LowestValueAlarmAllowedToBeSetToDecimal
        {
            get
            {
                // This also tests HighLimit's units, so both bounds always share one unit choice.
                // For example, a −40 °C minimum gives 32 + (−72) = −40 °F.
                if (HighLimit.Units == ReadingValueUnitsOrSpecialEnum.FAHRENHEIT)
                {
                    return 32m + (_sensorType.MinimumAlarmLimitInC * 1.8m);
                }
                return _sensorType.MinimumAlarmLimitInC;
            }
        }

        private bool _inputEnabled;
        public bool InputEnabled
        {
            get { return _inputEnabled; }
            set { Set(ref _inputEnabled, value); }
        }

        private string _sensorName;
        public string SensorName
        {
            get { return _sensorName; }
            set { Set(ref _sensorName, value); }
        }

        /// <summary>
        /// The alarm flags can only be set in the constructor, and they raise no change
        /// notifications.
        /// </summary>
        public bool HighAlarmEnabled { get; private set; }
        public bool LowAlarmEnabled { get; private set; }
        /// <summary>
        /// The limits are plain auto-properties without notification. The AsDouble setters raise
        /// the events for them.
        /// </summary>
        public ReadingValue HighLimit { get; set; }
        public ReadingValue LowLimit { get; set; }
        public bool AlarmIsLatching
        {
            get
            {
                return false;
            }
        }

        public TimeSpan ThisLogAlarmDelay
        {
            get
            {
                return TimeSpan.Zero;
            }
        }

        public TimeSpan ThisTimeAlarmDelay
        {
            get
            {
                return TimeSpan.Zero;
            }
        }
        /// <summary>
        /// The getter converts decimal to double, which can lose a little precision.
        /// </summary>
        public double? HighLimitAsDouble
        {
            get { return (double)HighLimit.Reading; }
            set
            {
                // A null value leaves the limit untouched, but both notifications still fire, so
                // bound views reread the current value.
                if (value != null)
                {
                    // Builds a new ReadingValue that keeps the existing units and replaces only
                    // the number.
                    HighLimit = new ReadingValue(HighLimit.Units, (decimal)value.Value);
                }
                OnPropertyChanged(nameof(HighLimit));
                OnPropertyChanged(nameof(HighLimitAsDouble));
            }
        }

        public double? LowLimitAsDouble
        {
            get { return (double)LowLimit.Reading; }
            set
            {
                if (value != null)
                {
                    // Same pattern as HighLimitAsDouble: the units are kept, and null changes
                    // nothing but still notifies.
                    LowLimit = new ReadingValue(LowLimit.Units, (decimal)value.Value);
                }
                OnPropertyChanged(nameof(LowLimit));
                OnPropertyChanged(nameof(LowLimitAsDouble));
            }
        }
    }
}
