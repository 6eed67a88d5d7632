/*
 * Stores the values the configure screen edits, each behind a setter that compares before storing,
 * so IsDirty records whether anything changed since the flag was last reset. The start time is
 * judged against StartMode as it stands at the moment of the call. Setting the start time before
 * StartMode moves away from a scheduled start therefore still marks the object dirty. The sensor
 * list breaks the compare-first pattern, because replacing it always marks the object dirty.
 * SetIsDirty has the same Action<bool> shape as the callback that
 * ConfigureInstrumentUserControlBackingSensorSettings takes.
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// Editable logger settings for the configure screen. Each setter raises IsDirty only when the
    /// new value differs (the start time only under a scheduled start). No setter ever clears it,
    /// so only the IsDirty setter or SetIsDirty resets it.
    /// </summary>
    public class ConfigureInstrumentUserControlBacking : IWriteableLoggerSettings
    {
        string instrumentName;
        TimeSpan intervalBetweenReadings;
        TimeSpan intervalBetweenTransmissions;
        TimeSpan startDelay;
        DateTimeOrNotSpecified logStartsAutomaticallyAt;
        DateTimeOrNotSpecified logStopsAutomaticallyAt;
        int stopAfterXReadings;
        StartModeEnum startMode;
        StopModeEnum stopMode;
        ReadingValue startWhenPassingLimit;
        ReadingValue stopWhenPassingLimit;
        bool auditEnable;
        IList<string> instructionText;
        ReadingValueUnitsOrSpecialEnum displayUnitsForTemperature;
        
        /// <summary>
        /// Backing store for Sensors. It is readonly, so the list instance lasts as long as this
        /// object and only its contents are swapped.
        /// </summary>
        readonly List<ISensorSettings> _sensors = new List<ISensorSettings>();

        public string InstrumentName
        {
            get => instrumentName;
            set
            {
                if (value != instrumentName) IsDirty = true;
                instrumentName = value;
            }
        }

        public TimeSpan IntervalBetweenReadings
        {
            get => intervalBetweenReadings;
            set
            {
                if (value != intervalBetweenReadings) IsDirty = true;
                intervalBetweenReadings = value;
            }
        }

        public TimeSpan IntervalBetweenTransmissions
        {
            get => intervalBetweenTransmissions;
            set
            {
                if (value != intervalBetweenTransmissions) IsDirty = true;
                intervalBetweenTransmissions = value;
            }
        }

        public TimeSpan StartDelay
        {
            get => startDelay;
            set
            {
                // Writes the field behind IsDirty directly. That setter only stores the value, so
                // the effect matches the other setters.
                if (value != startDelay) isDirty = true;
                startDelay = value;
            }
        }

        public DateTimeOrNotSpecified LogStartsAutomaticallyAt
        {
            get => logStartsAutomaticallyAt;
            set
            {
                // Only a scheduled start uses the time; the screen moves an unused one on with the clock.
                if (value != logStartsAutomaticallyAt && startMode == StartModeEnum.StartScheduled) IsDirty = true;
                logStartsAutomaticallyAt = value;
            }
        }

        public DateTimeOrNotSpecified LogStopsAutomaticallyAt
        {
            get => logStopsAutomaticallyAt;
            set
            {
                if (value != logStopsAutomaticallyAt) IsDirty = true;
                logStopsAutomaticallyAt = value;
            }
        }

        public int StopAfterXReadings
        {
            get => stopAfterXReadings;
            set
            {
                if (value != stopAfterXReadings) IsDirty = true;
                stopAfterXReadings = value;
            }
        }

        public StartModeEnum StartMode
        {
            get => startMode;
            set
            {
                // A mode change counts on its own, so moving away from StartScheduled is recorded
                // here even though the start time setter then stops counting time changes.
                if (value != startMode) IsDirty = true;
                startMode = value;
            }
        }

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

        public ISensorSettings[] Sensors
        {
            // ToArray returns a new array on each call, so writing into the returned array leaves
            // the stored list unchanged. The sensor objects themselves are shared, not copied.
            get => _sensors.ToArray();
            set
            {
                // Clears before copying so the list holds exactly the given sensors. List.AddRange
                // throws ArgumentNullException on null, and by then the clear has already emptied
                // the list. IsDirty is set without any comparison, so assigning the same sensors
                // again still counts as a change.
                _sensors.Clear();
                _sensors.AddRange(value);
                IsDirty = true;
            }
        }
        public ReadingValue StartWhenPassingLimit
        {
            get => startWhenPassingLimit;
            set
            {
                if (value != startWhenPassingLimit) IsDirty = true;
                startWhenPassingLimit = value;
            }
        }

       
        public ReadingValue StopWhenPassingLimit
        {
            get => stopWhenPassingLimit;
            set
            {
                if (value != stopWhenPassingLimit) IsDirty = true;
                stopWhenPassingLimit = value;
            }
        }

        public bool AuditEnable
        {
            get => auditEnable;
            set
            {
                if (value != auditEnable) IsDirty = true;
                auditEnable = value;
            }
        }

        public IList<string> InstructionText
        {
            get => instructionText;
            set
            {
                // For an IList<string>, this != is a reference comparison. A new list with
                // identical lines marks the object dirty, while editing lines inside the list
                // already stored does not.
                if (value != instructionText) IsDirty = true;
                instructionText = value;
            }
        }

        public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature
        {
            get => displayUnitsForTemperature;
            set
            {
                if (value != displayUnitsForTemperature) IsDirty = true;
                displayUnitsForTemperature = value;
            }
        }

        bool isDirty;
        public bool IsDirty { get => isDirty; set => isDirty = value; }

        /// <summary>
        /// Being internal, it is reachable only from this assembly. It simply forwards to the
        /// IsDirty setter.
        /// </summary>
        internal void SetIsDirty(bool value)
        {
            IsDirty = value;
        }
    }
}
