/*
 * Supplies the fixed factory logging settings for the four-channel logger. Readings and
 * transmissions are every 6 seconds, logging starts at once and stops when memory is full, and
 * auditing is off. Sensors builds four per-channel default objects numbered 1 to 4, so their names
 * run from "SENSOR 1" to "SENSOR 4".
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System.Diagnostics.CodeAnalysis;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    [ExcludeFromCodeCoverage]
    partial class FourInputFactorySettings : ILoggerSettings
    {
        public System.TimeSpan IntervalBetweenReadings { get { return TimeSpan.FromSeconds(6.0); } }
        public System.TimeSpan IntervalBetweenTransmissions { get { return TimeSpan.FromSeconds(6.0); } }
        public System.TimeSpan StartDelay { get { return System.TimeSpan.Zero; } }
        public DateTimeOrNotSpecified LogStartsAutomaticallyAt { get { return DateTimeOrNotSpecified.NotSpecified; } }
        public DateTimeOrNotSpecified LogStopsAutomaticallyAt { get { return DateTimeOrNotSpecified.NotSpecified; } }
        /// <summary>
        /// Equals the 16000 readings that FourInputLoggerType reports as its memory size.
        /// </summary>
        public int StopAfterXReadings { get { return 16000; } }
        public StartModeEnum StartMode { get { return StartModeEnum.DefaultStartNow; } }
        public StopModeEnum StopMode { get { return StopModeEnum.StopWhenMemoryFull; } }

        public ISensorSettings[] Sensors
        {
            get 
            {                
                // A fresh array of new objects is returned on every access, so changing one result
                // does not affect later reads.
                return new ISensorSettings[]
                    {
                        new FourInputFactorySensorSettings(1),
                        new FourInputFactorySensorSettings(2),
                        new FourInputFactorySensorSettings(3),
                        new FourInputFactorySensorSettings(4),
                    };
            }
        }

        public bool AuditEnable { get { return false; } }


        public IList<string> InstructionText
        {
            // A new empty list is returned each time, so anything added to it is not kept for
            // later reads.
            get { return new List<string>(); }
        }

        public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature { get { return ReadingValueUnitsOrSpecialEnum.firstTemperature; } } 
    }
}
