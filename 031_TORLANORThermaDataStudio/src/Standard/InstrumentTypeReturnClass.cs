/*
 * Describes one logger model as a plain ILoggerType property bag: capacity, sensor details,
 * interval ranges and the start and stop modes it offers. Every property is automatic and has no
 * checks, so whoever fills it must keep the values consistent. ValidateName reads none of the
 * properties.
 */
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Logger;
using System;

namespace TORLANOR.ThermaDataStudio.Standard
{
    internal class InstrumentTypeReturnClass : ILoggerType
    {
        public string Barcode { get; set; }
        public bool CanRecoverFromPowerOutage { get; set; }
        public ILoggerSettings FactorySettings { get; set; }
        public bool HasSeparateTransmissionInterval { get; set; }
        /// <summary>
        /// The array reference is stored as given, so later changes to that array show through this
        /// property.
        /// </summary>
        public byte[] ImageOfInstrument { get; set; }
        public bool IncludesInstrumentName { get; set; }
        /// <summary>
        /// Nothing keeps the minimum at or below the maximum, and both default to 0.
        /// </summary>
        public int InstrumentNameMaximumLength { get; set; }
        public int InstrumentNameMinimumLength { get; set; }
        /// <summary>
        /// TimeSpan properties default to TimeSpan.Zero, so an unfilled range runs from zero to
        /// zero.
        /// </summary>
        public TimeSpan MaximumReadingInterval { get; set; }
        public TimeSpan MaximumStartDelayAfterButtonPushed { get; set; }
        public TimeSpan MaximumTransmissionInterval { get; set; }
        public TimeSpan MinimumReadingInterval { get; set; }
        public TimeSpan MinimumStartDelayAfterButtonPushed { get; set; }
        public TimeSpan MinimumTransmissionInterval { get; set; }
        public string ModelCode { get; set; }
        public string ModelDescription { get; set; }
        public string ModelTitle { get; set; }
        public int NumberOfReadingsInMemory { get; set; }
        public int NumberOfSensors { get; set; }
        public bool ProvidesBatteryInformation { get; set; }
        public bool ProvidesRSSIInformation { get; set; }
        /// <summary>
        /// The array length is not tied to NumberOfSensors: each is set on its own, and the array
        /// starts as null.
        /// </summary>
        public ILoggerTypeSensorInformation[] SensorInformation { get; set; }
        public SubMinuteRecordingIntervalType SubMinuteRecordingIntervalsToOffer { get; set; }
        public bool SupportsMultipleLogs { get; set; }
        public bool SupportsStartAtSpecificTime { get; set; }
        public bool SupportsStartBySoftware { get; set; }
        public bool SupportsStartOnButton { get; set; }
        public bool SupportsStartWhenGoesAboveTemperature { get; set; }
        public bool SupportsStartWhenGoesBelowTemperature { get; set; }
        public bool SupportsStartWithDelayAfterButtonPushed { get; set; }
        public bool SupportsStopAtNumberOfReadings { get; set; }
        public bool SupportsStopAtTime { get; set; }
        public bool SupportsStopByButton { get; set; }
        public bool SupportsStopWhenFull { get; set; }
        public bool SupportsStopWhenGoesAboveTemperature { get; set; }
        public bool SupportsStopWhenGoesBelowTemperature { get; set; }

        /// <summary>
        /// Returns null whatever the name, the length limits or any other property hold.
        /// </summary>
        public ValidationError ValidateName()
        {
            return null;
        }
    }
}
