using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// Each setter marks the settings dirty only when the new value differs, and no setter ever
    /// clears the flag. Only IsDirty or SetIsDirty resets it, for example after the settings are
    /// sent.
    /// </summary>
    public class ConfigureInstrumentUserControlBacking : IWriteableLoggerSettings2
    {
        private string instrumentName;

        /// <summary>
        /// The name of the instrument.
        /// </summary>
        public string InstrumentName
        {
            get => instrumentName;
            set
            {
                // Compares through the property; the result is the same as comparing the field.
                if (value != InstrumentName)
                    IsDirty = true;

                instrumentName = value;
            }
        }

        private TimeSpan intervalBetweenReadings;

        /// <summary>
        /// The time between each reading. This cannot be less than 1 second.
        /// </summary>
        public TimeSpan IntervalBetweenReadings
        {
            get => intervalBetweenReadings;
            set
            {
                // The one-second minimum is not checked here; any TimeSpan is stored.
                if (value != intervalBetweenReadings)
                {
                    IsDirty = true;
                }

                intervalBetweenReadings = value;
            }
        }

        /// <summary>
        /// The time between transmissions of readings. This cannot be less than 1 second or 
        /// more than the Interval Between Readings.
        /// </summary>
        private TimeSpan intervalBetweenTransmissions;

        public TimeSpan IntervalBetweenTransmissions
        {
            get => intervalBetweenTransmissions;
            set
            {
                if (value != intervalBetweenTransmissions)
                {
                    IsDirty = true;
                }

                intervalBetweenTransmissions = value;
            }
        }

        private bool enableSounder;

        /// <summary>
        /// Whether to allow the device to beep at all.
        /// </summary>
        public bool EnableSounder
        {
            get => enableSounder;
            set
            {
                if (value != enableSounder)
                {
                    IsDirty = true;
                }
                enableSounder = value;
            }
        }

        private TimeSpan startDelay;

        /// <summary>
        /// Minimum is 1 second.
        /// </summary>
        public TimeSpan StartDelay
        {
            get => startDelay;
            set
            {
                if (value != startDelay)
                {
                    // Sets the field directly instead of the property; the effect on IsDirty is
                    // the same.
                    isDirty = true;
                }
                startDelay = value;
            }
        }

        private DateTimeOrNotSpecified logStartsAutomaticallyAt;

        public DateTimeOrNotSpecified LogStartsAutomaticallyAt
        {
            get => logStartsAutomaticallyAt;
            set
            {
                // Uses the != operator of DateTimeOrNotSpecified, so what counts as a change
                // depends on that type.
                if (value != logStartsAutomaticallyAt)
                {
                    IsDirty = true;
                }

                logStartsAutomaticallyAt = value;
            }
        }

        private DateTimeOrNotSpecified logStopsAutomaticallyAt;

        public DateTimeOrNotSpecified LogStopsAutomaticallyAt
        {
            get => logStopsAutomaticallyAt;
            set
            {
                if (value != logStopsAutomaticallyAt)
                {
                    IsDirty = true;
                }

                logStopsAutomaticallyAt = value;
            }
        }

        private int stopAfterXReadings;

        /// <summary>
        /// fw expects u16.
        /// Cannot be over 110,000 per spec.
        /// 0 is unlimited.
        /// </summary>
        public int StopAfterXReadings
        {
            get => stopAfterXReadings;
            set
            {
                // No range check happens here; limits are up to the caller.
                if (value != stopAfterXReadings)
                {
                    IsDirty = true;
                }

                stopAfterXReadings = value;
            }
        }

        private StartModeEnum startMode;

        public StartModeEnum StartMode
        {
            get => startMode;
            set
            {
                if (value != startMode)
                {
                    IsDirty = true;
                }

                startMode = value;
            }
        }

        private StopModeEnum stopMode;

        public StopModeEnum StopMode
        {
            get => stopMode;
            set
            {
                if (value != stopMode)
                {
                    IsDirty = true;
                }
                stopMode = value;
            }
        }

        private readonly List<TORLANOR.ThermaDataStudio.CommonInterfaces2.ISensorSettings> _sensors = new List<ISensorSettings>();

        /// <summary>
        /// The getter returns a new array each time, so editing it does not change the stored
        /// sensors.
        /// </summary>
        public ISensorSettings[] Sensors
        {
            get
            {
                return _sensors.ToArray();
            }
            set
            {
                // Any assignment marks the settings dirty, even one with the same sensors.
                _sensors.Clear();
                _sensors.AddRange(value);

                IsDirty = true;
            }
        }

        private ReadingValue startWhenPassingLimit;

        /// <summary>
        /// Hmm spec mentions 'Start Limit ()' 
        /// </summary>
        public ReadingValue StartWhenPassingLimit
        {
            get => startWhenPassingLimit;
            set
            {
                // Uses the != operator of ReadingValue, so what counts as a change depends on that
                // type.
                if (value != startWhenPassingLimit)
                {
                    IsDirty = true;
                }

                startWhenPassingLimit = value;
            }
        }

        private ReadingValue stopWhenPassingLimit;

        /// <summary>
        /// Potentially won't be implemented, depends on status of the XML and 
        /// whether the fw part 1 of 6 packet has this defined.
        /// </summary>
        public ReadingValue StopWhenPassingLimit
        {
            get => stopWhenPassingLimit;
            set
            {
                if (value != stopWhenPassingLimit)
                {
                    IsDirty = true; 
                }

                stopWhenPassingLimit = value;
            }
        }

        private bool auditEnable;

        /// <summary>
        /// Whether to alert the user upon selecting 'STOP' that
        /// the device is still in use.
        /// </summary>
        public bool AuditEnable
        {
            get => auditEnable;
            set
            {
                if (value != auditEnable)
                {
                    IsDirty = true;
                }

                auditEnable = value;
            }
        }

        private IList<string> instructionText;

        /// <summary>
        /// Instructions that will be displayed to the user.
        /// </summary>
        public IList<string> InstructionText
        {
            get => instructionText;
            set
            {
                // Compares lists by reference: a new list with equal items marks the settings
                // dirty, while editing the current list in place does not.
                if (value != instructionText)
                {
                    IsDirty = true;
                }

                instructionText = value;
            }
        }

        private ReadingValueUnitsOrSpecialEnum displayUnitsForTemperature;

        /// <summary>
        /// Whether to display in Celsius or Farenheit.
        /// </summary>
        public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature
        {
            get => displayUnitsForTemperature;
            set
            {
                if (value != displayUnitsForTemperature)
                {
                    IsDirty = true;
                }

                displayUnitsForTemperature = value;
            }
        }

        private bool isDirty;
        /// <summary>
        /// Whether the Logger Settings received on this instance 
        /// need to be sent to the logger.
        /// </summary>
        public bool IsDirty { get => isDirty; set => isDirty = value; }

        /// <summary>
        /// Not dirty-tracked; changing it leaves IsDirty as it was.
        /// </summary>
        public bool MultipleLogsAllowed { get; set; }
        /// <summary>
        /// Through ILoggerSettings2 this value is read-only.
        /// </summary>
        bool ILoggerSettings2.MultipleLogsAllowed => MultipleLogsAllowed;

        /// <summary>
        /// Internal way to set or clear the dirty flag; same effect as assigning IsDirty.
        /// </summary>
        internal void SetIsDirty(bool value)
        {
            IsDirty = value;
        }
    }
}
