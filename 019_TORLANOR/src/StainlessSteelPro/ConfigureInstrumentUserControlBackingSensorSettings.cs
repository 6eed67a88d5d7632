/*
 * Holds one sensor's settings for the configure screen and reports edits upward through a callback
 * instead of keeping its own flag. Each setter compares the new value with its field and calls the
 * callback with true only when they differ. It then stores the value, so assigning an unchanged
 * value makes no call. The callback is never called with false, which leaves resetting to the
 * owner. A null callback is allowed: every call goes through ?.Invoke, so edits then go
 * unreported.
 */
using System;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.StainlessSteelPro
{
    public class ConfigureInstrumentUserControlBackingSensorSettings : IWriteableSensorSettings
    {
        /// <summary>
        /// Set once by the constructor and never replaced, so every edit of this sensor reports to
        /// the same owner.
        /// </summary>
        readonly Action<bool> setDirty;

        bool inputEnabled;
        string sensorName;
        bool highAlarmEnabled;
        bool lowAlarmEnabled;
        ReadingValue highLimit;
        ReadingValue lowLimit;
        bool alarmIsLatching;
        TimeSpan thisLogAlarmDelay;
        TimeSpan thisTimeAlarmDelay;

        public ConfigureInstrumentUserControlBackingSensorSettings(Action<bool> setDirty)
        {
            this.setDirty = setDirty;
        }

        public bool InputEnabled {
            get => inputEnabled;
            set
            {
                if (value != inputEnabled) setDirty?.Invoke(true);
                inputEnabled = value;
            }
        }
        public string SensorName
        {
            get => sensorName;
            set
            {
                // The string != operator compares ordinally, so a change of letter case alone
                // counts as an edit.
                if (value != sensorName) setDirty?.Invoke(true);
                sensorName = value;
            }
        }
        public bool HighAlarmEnabled
        {
            get => highAlarmEnabled;
            set
            {
                if (value != highAlarmEnabled) setDirty?.Invoke(true);
                highAlarmEnabled = value;
            }
        }
        public bool LowAlarmEnabled
        {
            get => lowAlarmEnabled;
            set
            {
                if (value != lowAlarmEnabled) setDirty?.Invoke(true);
                lowAlarmEnabled = value;
            }
        }
        public ReadingValue HighLimit
        {
            get => highLimit;
            set
            {
                if (value != highLimit) setDirty?.Invoke(true);
                highLimit = value;
            }
        }
        public ReadingValue LowLimit
        {
            get => lowLimit;
            set
            {
                if (value != lowLimit) setDirty?.Invoke(true);
                lowLimit = value;
            }
        }
        public bool AlarmIsLatching
        {
            get => alarmIsLatching;
            set
            {
                if (value != alarmIsLatching) setDirty?.Invoke(true);
                alarmIsLatching = value;
            }
        }
        public TimeSpan ThisLogAlarmDelay
        {
            get => thisLogAlarmDelay;
            set
            {
                if (value != thisLogAlarmDelay) setDirty?.Invoke(true);
                thisLogAlarmDelay = value;
            }
        }
        public TimeSpan ThisTimeAlarmDelay
        {
            get => thisTimeAlarmDelay;
            set
            {
                if (value != thisTimeAlarmDelay) setDirty?.Invoke(true);
                thisTimeAlarmDelay = value;
            }
        }
    }
}
