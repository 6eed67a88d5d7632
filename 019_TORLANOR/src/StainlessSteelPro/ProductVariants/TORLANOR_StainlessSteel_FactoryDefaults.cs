/*
 * Supplies the default logger settings for the TORLANOR variant, with one sensor entry built from
 * TORLANOR_StainlessSteel_FactoryDefault_SensorValues. Sensors and InstructionText build a new
 * array or list on every read, so a caller that edits what it gets back does not change later
 * reads.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;
using System.Collections.Generic;

namespace TORLANOR.StainlessSteelPro.ProductVariants
{
    /// <summary>
    /// Factory settings for the TORLANOR variant: Celsius display, a reading every minute, logging
    /// started on command, and stopping when power is removed.
    /// </summary>
    class TORLANOR_StainlessSteel_FactoryDefaults : ILoggerSettings
    {
        public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature
        {
            get
            {
                return ReadingValueUnitsOrSpecialEnum.Celsius;
            }
        }

        public string InstrumentName
        {
            get
            {
                return "";
            }
        }

        public TimeSpan IntervalBetweenReadings
        {
            get
            {
                // One reading a minute, ten times longer than the TORSAVIO variant's 6 second
                // interval.
                return TimeSpan.FromMinutes(1);
            }
        }

        public TimeSpan IntervalBetweenTransmissions
        {
            get
            {
                return TimeSpan.Zero;
            }
        }

        public TimeSpan StartDelay { get { return TimeSpan.Zero; } }

        public DateTimeOrNotSpecified LogStartsAutomaticallyAt
        {
            get
            {
                return DateTimeOrNotSpecified.NotSpecified;
            }
        }

        public DateTimeOrNotSpecified LogStopsAutomaticallyAt
        {
            get
            {
                return DateTimeOrNotSpecified.NotSpecified;
            }
        }

        public int StopAfterXReadings
        {
            get
            {
                // At one reading a minute, 50 readings cover 50 minutes.
                return 50;
            }
        }

        public StartModeEnum StartMode
        {
            get
            {
                return StartModeEnum.StartsWhenYouSayGo;
            }
        }

        public StopModeEnum StopMode
        {
            get
            {
                return StopModeEnum.StopsWhenPowerRemoved;
            }
        }

        public ISensorSettings[] Sensors
        {
            get
            {
                // A new one-element array on each read; index 0 is the only sensor set here.
                return new ISensorSettings[]
                {
                    new TORLANOR_StainlessSteel_FactoryDefault_SensorValues()
                };
            }
        }

        public ReadingValue StartWhenPassingLimit
        {
            get
            {
                // Units NotSet with 0.0, so no start threshold is given, and StartMode relies on a
                // command instead.
                return new ReadingValue(ReadingValueUnitsOrSpecialEnum.NotSet, 0.0M); //By Value
            }
        }

        public ReadingValue StopWhenPassingLimit
        {
            get
            {
                // Units NotSet with 0.0, so no stop threshold is given; StopMode relies on power
                // removal instead.
                return new ReadingValue(ReadingValueUnitsOrSpecialEnum.NotSet, 0.0M); //By Value
            }
        }

        public bool AuditEnable
        {
            get
            {
                return false;
            }
        }

        public IList<string> InstructionText
        {
            get
            {
                // Seven blank lines, rebuilt on each read.
                IList<string> Lines = new List<string>
                {
                    "","","","","","",""
                };
                return Lines;
            }
        }
    }
}
