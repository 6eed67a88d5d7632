/*
 * Describes a fixed capability profile for a single-sensor logger in which every property returns
 * a constant. SensorInformation is the one member that builds new objects on each read. Compared
 * with the stainless profile, it reports no battery information, does not allow software start,
 * does allow stopping by button, permits a zero start delay and has no factory settings.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.MK1Logger2018Support;
using System;

namespace TORLANOR.ThermaDataLite.ProductVariants
{
    /// <summary>
    /// Used when dealing with a new instrument, with nothing recorded in the 2-byte SKU field on board.
    /// </summary>
    internal class DefaultsInstrumentType : ILoggerType
    {
        public string ModelCode => "Default";
        public string ModelTitle => "Default Instrument";
        public string ModelDescription => "Default Instrument";
        public string Barcode => string.Empty;
        public bool IncludesInstrumentName => false;
        public int InstrumentNameMaximumLength => 0;
        public int NumberOfSensors => 1;
        /// <summary>
        /// At the 6-second minimum interval, 16000 readings span 96000 s, about 26.7 hours. At the
        /// 255-minute maximum they span 4,080,000 minutes.
        /// </summary>
        public int NumberOfReadingsInMemory => 16000;
        public TimeSpan MinimumReadingInterval => TimeSpan.FromSeconds(6);
        public TimeSpan MaximumReadingInterval => TimeSpan.FromMinutes(255);
        public bool HasSeperateTransmissionInterval => false;
        /// <summary>
        /// Both transmission bounds are zero, which matches HasSeperateTransmissionInterval being
        /// false.
        /// </summary>
        public TimeSpan MinimumTransmissionInterval => TimeSpan.Zero;
        public TimeSpan MaximumTransmissionInterval => TimeSpan.Zero;
        /// <summary>
        /// An empty array rather than null, so callers that read the image get a zero-length
        /// buffer.
        /// </summary>
        public byte[] ImageOfInstrument => System.Array.Empty<byte>();
        public bool ProvidesBatteryInformation => false;
        public bool ProvidesRSSIInformation => false;
        public bool SupportsStartOnButton => true;
        public bool SupportsStartBySoftware => false;
        public bool SupportsStartAtSpecificTime => true;
        public bool SupportsStartWithDelayAfterButtonPushed => true;
        public bool SupportsStartWhenGoesBelowTemperature => true;
        public bool SupportsStartWhenGoesAboveTemperature => true;
        public TimeSpan MinimumStartDelayAfterButtonPushed => TimeSpan.FromSeconds(0);
        public TimeSpan MaximumStartDelayAfterButtonPushed => TimeSpan.FromMinutes(255);
        /// <summary>
        /// A new array holding a new dummy sensor is built on every read, so a caller that changes
        /// the returned array does not affect later reads.
        /// </summary>
        public ILoggerTypeSensorInformation[] SensorInformation => new ILoggerTypeSensorInformation[] {
            new DummySensorTypeImplementation(),
        };
        public bool SupportsStopByButton => true;
        public bool SupportsStopWhenFull => true;
        public bool SupportsStopAtTime => true;
        public bool SupportsStopAtNumberOfReadings => true;
        public bool SupportsStopWhenGoesBelowTemperature => true;
        public bool SupportsStopWhenGoesAboveTemperature => true;
        public bool CanRecoverFromPowerOutage => false;
        public bool SupportsMultipleLogs => false;
        public SubMinuteRecordingIntervalType SubMinuteRecordingIntervalsToOffer => SubMinuteRecordingIntervalType.CanRecordOncePerSubMinuteEVERY_SUB_MINUTE;
        public ILoggerSettings FactorySettings => null; // we never need to do the factory reset on this.
    }
}
