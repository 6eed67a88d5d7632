using System;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    /// <summary>
    /// Per-sensor alarm and naming settings; limits carry their own units.
    /// </summary>
    public interface ISensorSettings
    {
        Boolean InputEnabled { get; }

        String SensorName { get; }

        Boolean HighAlarmEnabled { get; }
        Boolean LowAlarmEnabled { get; }

        ReadingValue HighLimit { get; }
        ReadingValue LowLimit { get; }

        /// <summary>
        /// A latching alarm stays raised after the reading returns inside the limits.
        /// </summary>
        Boolean AlarmIsLatching { get; }

        TimeSpan ThisLogAlarmDelay { get; }        
        TimeSpan ThisTimeAlarmDelay { get; }
    }


    /// <summary>
    /// Mixes real units with special states, so a ReadingValue can stand for a disabled, failed or
    /// audit entry.
    /// </summary>
    public enum ReadingValueUnitsOrSpecialEnum
    {
        Unknown,
        DegreesC,
        DegreesF,
        RelativeHumidity,
        Disabled,
        Error,
        RepresentsAudit
    }
}
