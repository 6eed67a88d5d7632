/*
 * Provides the capability profile shared by the stainless variants. Derived constructors fill in
 * the protected setters for the model strings, image and factory settings, and the base
 * constructor supplies the sensor list. All other members are constants common to every variant.
 * Because the base constructor runs first, SensorInformation already exists before a derived
 * constructor body runs.
 */
using TORLANOR.ThermaDataLite.Properties;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;

namespace TORLANOR.ThermaDataLite.ProductVariants
{
    internal abstract class StainlessSteelReplacement_Base : ILoggerType
    {
        #region Protected Constructor

        /// <summary>
        /// The sensor array is built only once, so every read of SensorInformation returns the same
        /// array and the same StainlessSteel_Sensor instance.
        /// </summary>
        protected StainlessSteelReplacement_Base()
        {
            SensorInformation = new ILoggerTypeSensorInformation[] {
                new StainlessSteel_Sensor()
            };
        }
        #endregion

        #region ILoggerType
        /// <summary>
        /// Stays null unless a derived constructor assigns it.
        /// </summary>
        public string Barcode { get; protected set; }
        public string ModelCode { get; protected set; }
        public string ModelTitle { get; protected set; }
        public string ModelDescription { get; protected set; }

        public bool IncludesInstrumentName => false;
        public int InstrumentNameMaximumLength => 0;
        public int NumberOfSensors => 1;
        public int NumberOfReadingsInMemory => 16000;
        public TimeSpan MinimumReadingInterval => TimeSpan.FromSeconds(6);
        public TimeSpan MaximumReadingInterval => TimeSpan.FromMinutes(255);
        public bool HasSeperateTransmissionInterval => false;
        public TimeSpan MinimumTransmissionInterval => TimeSpan.Zero;
        public TimeSpan MaximumTransmissionInterval => TimeSpan.Zero;
        public byte[] ImageOfInstrument { get; protected set; }
        /// <summary>
        /// These members set the stainless variants apart from the default profile: battery
        /// information is reported, software start is allowed, a start delay of at least one minute
        /// is required (up to 255) and stopping by button is not offered.
        /// </summary>
        public bool ProvidesBatteryInformation => true;
        public bool ProvidesRSSIInformation => false;
        public bool SupportsStartOnButton => true;
        public bool SupportsStartBySoftware => true;
        public bool SupportsStartAtSpecificTime => true;
        public bool SupportsStartWithDelayAfterButtonPushed => true;
        public bool SupportsStartWhenGoesBelowTemperature => true;
        public bool SupportsStartWhenGoesAboveTemperature => true;
        public TimeSpan MinimumStartDelayAfterButtonPushed => TimeSpan.FromMinutes(1);
        public TimeSpan MaximumStartDelayAfterButtonPushed => TimeSpan.FromMinutes(255);
        /// <summary>
        /// Get-only, so it can be assigned only in the constructor above.
        /// </summary>
        public ILoggerTypeSensorInformation[] SensorInformation { get; }
        public bool SupportsStopByButton => false;
        public bool SupportsStopWhenFull => true;
        public bool SupportsStopAtTime => true;
        public bool SupportsStopAtNumberOfReadings => true;
        public bool SupportsStopWhenGoesBelowTemperature => true;
        public bool SupportsStopWhenGoesAboveTemperature => true;
        public bool CanRecoverFromPowerOutage => false;
        public bool SupportsMultipleLogs => false;
        public SubMinuteRecordingIntervalType SubMinuteRecordingIntervalsToOffer => SubMinuteRecordingIntervalType.CanRecordOncePerSubMinuteEVERY_SUB_MINUTE;
        /// <summary>
        /// Each derived constructor assigns its own brand-specific defaults object here, and the
        /// value stays null until that happens.
        /// </summary>
        public ILoggerSettings FactorySettings { get; protected set; }
        #endregion
    }
}
