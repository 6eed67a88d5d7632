/*
 * Snapshot of an ISensorSettings: the constructor reads each of the nine interface properties from
 * source once into settable auto-properties. Reassigning a property on the copy or on source
 * afterwards does not affect the other.
 */
using System;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common
{
    /// <summary>
    /// Plain copy of a sensor's settings handed to the PDF agent.
    /// </summary>
    public class SensorSettings : ISensorSettings
    {
        /// <summary>
        /// source must not be null; a null source throws NullReferenceException at its first
        /// property read.
        /// </summary>
        public SensorSettings(ISensorSettings source)
        {
            InputEnabled = source.InputEnabled;
            SensorName = source.SensorName;
            HighAlarmEnabled = source.HighAlarmEnabled;
            LowAlarmEnabled = source.LowAlarmEnabled;
            HighLimit = source.HighLimit;
            LowLimit = source.LowLimit;
            AlarmIsLatching = source.AlarmIsLatching;
            ThisLogAlarmDelay = source.ThisLogAlarmDelay;
            ThisTimeAlarmDelay = source.ThisTimeAlarmDelay;
        }

        public bool InputEnabled { get; set; }
        public string SensorName { get; set; }
        public bool HighAlarmEnabled { get; set; }
        public bool LowAlarmEnabled { get; set; }
        public ReadingValue HighLimit { get; set; }
        public ReadingValue LowLimit { get; set; }
        public bool AlarmIsLatching { get; set; }
        public TimeSpan ThisLogAlarmDelay { get; set; }
        public TimeSpan ThisTimeAlarmDelay { get; set; }
    }
}
