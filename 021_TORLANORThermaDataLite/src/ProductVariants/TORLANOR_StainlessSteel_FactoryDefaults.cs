/*
 * Supplies the fixed factory settings for one stainless variant: Celsius display, a one-minute
 * reading interval, no start delay, no automatic start or stop time, and a FIFO stop mode once
 * memory is full. The getters for Sensors, the two limits and InstructionText build new objects on
 * every read.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataLite.ProductVariants
{
    /// <summary>
    /// These factory values are returned by TORLANOR_StainlessSteelReplacement.FactorySettings.
    /// </summary>
    internal class TORLANOR_StainlessSteel_FactoryDefaults : ILoggerSettings
    {
        public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature => ReadingValueUnitsOrSpecialEnum.Celsius;
        public string InstrumentName { get => string.Empty; }
        /// <summary>
        /// With the stainless profile's 16000-reading memory, a one-minute interval fills memory
        /// after 16000 minutes, about 11.1 days.
        /// </summary>
        public TimeSpan IntervalBetweenReadings => TimeSpan.FromMinutes(1);
        /// <summary>
        /// Zero, because the stainless profile has no separate transmission interval.
        /// </summary>
        public TimeSpan IntervalBetweenTransmissions => TimeSpan.Zero;
        public TimeSpan StartDelay => TimeSpan.Zero;
        public DateTimeOrNotSpecified LogStartsAutomaticallyAt => DateTimeOrNotSpecified.NotSpecified;
        public DateTimeOrNotSpecified LogStopsAutomaticallyAt => DateTimeOrNotSpecified.NotSpecified;
        /// <summary>
        /// Zero, since the chosen stop mode does not stop after a reading count.
        /// </summary>
        public int StopAfterXReadings => 0;
        public StartModeEnum StartMode => StartModeEnum.OnEnablingOfDefaultTrigger;
        public StopModeEnum StopMode => StopModeEnum.WhenFullUsesFIFO;
        /// <summary>
        /// A one-element array, matching the single sensor the stainless profile declares, built
        /// fresh on each read.
        /// </summary>
        public ISensorSettings[] Sensors => new ISensorSettings[] { new TORLANOR_StainlessSteel_FactoryDefault_SensorValues() };
        /// <summary>
        /// Disabled units turn off the temperature-crossing start and stop triggers, and a new
        /// ReadingValue is created on each read.
        /// </summary>
        public ReadingValue StartWhenPassingLimit => new ReadingValue(ReadingValueUnitsOrSpecialEnum.Disabled, 0.0M);
        public ReadingValue StopWhenPassingLimit => new ReadingValue(ReadingValueUnitsOrSpecialEnum.Disabled, 0.0M);
        public bool AuditEnable => false;
        /// <summary>
        /// Returns a new list of seven empty strings on every read, so a caller can change it
        /// without altering later results.
        /// </summary>
        public IList<string> InstructionText
        {
            get => new List<string> {
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
            };
        }
    }
}
