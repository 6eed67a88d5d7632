/*
 * Adds setters to the logger and sensor settings interfaces by redeclaring each member with new,
 * which hides the base getter.
 */
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    public interface IWriteableLoggerSettings : ILoggerSettings
    {
        /// <summary>
        /// A class with one public get-set property per name satisfies both this member and the
        /// hidden ILoggerSettings getter, so reads through either interface see the same value; an
        /// explicit implementation could split them.
        /// </summary>
        new String InstrumentName { get; set; }
        new TimeSpan IntervalBetweenReadings { get; set; }
        new TimeSpan IntervalBetweenTransmissions { get; set; }
        new TimeSpan StartDelay { get; set; }
        new DateTimeOrNotSpecified LogStartsAutomaticallyAt { get; set; }
        new DateTimeOrNotSpecified LogStopsAutomaticallyAt { get; set; }
        new Int32 StopAfterXReadings { get; set; }
        new StartModeEnum StartMode { get; set; }
        new StopModeEnum StopMode { get; set; }
        /// <summary>
        /// The elements are still ISensorSettings, so sensors assigned here are read-only through
        /// this array.
        /// </summary>
        new ISensorSettings[] Sensors { get; set; }
        new ReadingValue StartWhenPassingLimit { get; set; }
        new ReadingValue StopWhenPassingLimit { get; set; }
        new Boolean AuditEnable { get; set; }
        new IList<string> InstructionText { get; set; }
        new ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature { get; set; }
    }

    public interface IWriteableSensorSettings : ISensorSettings
    {
        new Boolean InputEnabled { get; set; }

        new String SensorName { get; set; }

        new Boolean HighAlarmEnabled { get; set; }
        new Boolean LowAlarmEnabled { get; set; }

        new ReadingValue HighLimit { get; set; }
        new ReadingValue LowLimit { get; set; }

        new Boolean AlarmIsLatching { get; set; }

        new TimeSpan ThisLogAlarmDelay { get; set; }
        new TimeSpan ThisTimeAlarmDelay { get; set; }
    }
}
