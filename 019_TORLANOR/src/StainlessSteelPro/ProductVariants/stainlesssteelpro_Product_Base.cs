/*
 * Holds the capabilities shared by every logger variant in an abstract ILoggerType base, with two
 * subclasses that add manufacturer-specific data and one sensor description.
 * StainlessSteelPro_Base fixes all limits and support flags as expression-bodied values; its
 * constructor builds the sensor array once, and the protected setters let subclasses fill
 * identity, image and factory settings. TORLANOR_ and TORSAVIO_StainlessSteelPro_Base differ only
 * in the factory defaults object and the Manufacturer value.
 */
using System;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.MK1Logger2018Support;

namespace TORLANOR.StainlessSteelPro.ProductVariants
{
    internal class TORLANOR_StainlessSteelPro_Base : StainlessSteelPro_Base
    {
        public TORLANOR_StainlessSteelPro_Base()
        {
            // Both manufacturer bases pass the same image resource to ImageUtil.ToBytes, so the
            // two brands carry the same image data.
            ImageOfInstrument = ImageUtil.ToBytes(Properties.Resources.TORLANORWhiteThermaDataLite);
            FactorySettings = new TORLANOR_StainlessSteel_FactoryDefaults();

            Manufacturer = InstrumentManufacturerEnum.TORLANOR;
        }
    }

    internal class TORSAVIO_StainlessSteelPro_Base : StainlessSteelPro_Base
    {
        public TORSAVIO_StainlessSteelPro_Base()
        {
            ImageOfInstrument = ImageUtil.ToBytes(Properties.Resources.TORLANORWhiteThermaDataLite);
            FactorySettings = new TORSAVIO_StainlessSteel_FactoryDefaults();

            Manufacturer = InstrumentManufacturerEnum.TORSAVIO;
        }
    }

    internal abstract class StainlessSteelPro_Base : ILoggerType
    {

        protected StainlessSteelPro_Base()
        {
            //Sensors have the same limits so we can use one implementation
            this.SensorInformation = new ILoggerTypeSensorInformation[]{new StainlessSteelPro_Sensor()};
        }
        /// <summary>
        /// Unlike the other identity properties, Manufacturer has a public setter, so code outside
        /// the class hierarchy can change it after construction.
        /// </summary>
        public InstrumentManufacturerEnum Manufacturer { get; set; }

        public string Barcode { get; protected set; }

        public string ModelCode { get; protected set; }

        public string ModelTitle { get; protected set; }

        public string ModelDescription { get; protected set; }

        public bool IncludesInstrumentName => false;

        public int InstrumentNameMaximumLength => 0;

        public int NumberOfSensors => 1;

        public int NumberOfReadingsInMemory => 16000;

        public TimeSpan MinimumReadingInterval => TimeSpan.FromSeconds(1);
        public TimeSpan MaximumReadingInterval => TimeSpan.FromMinutes(255);
        public bool HasSeperateTransmissionInterval => false;
        public TimeSpan MinimumTransmissionInterval => TimeSpan.Zero;
        public TimeSpan MaximumTransmissionInterval => TimeSpan.Zero;

        public byte[] ImageOfInstrument { get; protected set; }

        public bool ProvidesBatteryInformation => true;

        public bool ProvidesRSSIInformation => false;

        public bool SupportsStartOnButton => true;

        public bool SupportsStartBySoftware => true;

        public bool SupportsStartAtSpecificTime => true;

        public bool SupportsStartWithDelayAfterButtonPushed => true;

        public bool SupportsStartWhenGoesBelowTemperature => true;

        public bool SupportsStartWhenGoesAboveTemperature => true;

        /// <summary>
        /// The delay after a button press ranges from 1 to 255 minutes; a zero delay is outside the
        /// advertised range.
        /// </summary>
        public TimeSpan MinimumStartDelayAfterButtonPushed => TimeSpan.FromMinutes(1);

        public TimeSpan MaximumStartDelayAfterButtonPushed => TimeSpan.FromMinutes(255);

        /// <summary>
        /// Get-only and assigned once in the constructor, so every read returns the same
        /// one-element array.
        /// </summary>
        public ILoggerTypeSensorInformation[] SensorInformation { get; }

        /// <summary>
        /// Start by button is supported but stop by button is not, and temperature can trigger a
        /// start but not a stop.
        /// </summary>
        public bool SupportsStopByButton => false;

        public bool SupportsStopWhenFull => true;

        public bool SupportsStopAtTime => true;

        public bool SupportsStopAtNumberOfReadings => true;

        public bool SupportsStopWhenGoesBelowTemperature => false;
        public bool SupportsStopWhenGoesAboveTemperature => false;

        public bool CanRecoverFromPowerOutage => false;

        public bool SupportsMultipleLogs => false;

        public SubMinuteRecordingIntervalType SubMinuteRecordingIntervalsToOffer => SubMinuteRecordingIntervalType.Standard;

        public ILoggerSettings FactorySettings { get; protected set; }
    }

    /// <summary>
    /// Readings are temperatures in °C with one decimal place shown. Values above 125.5 or below
    /// -21.5 count as errors, while alarm limits are confined to -20.0 to 125.0, so any valid alarm
    /// limit lies inside the readable range, 1.5 above the low error bound and 0.5 below the high
    /// one.
    /// </summary>
    internal class StainlessSteelPro_Sensor : ILoggerTypeSensorInformation
    {
        public SensorReadsType SensorReads => SensorReadsType.Temperature;
        public int MaxNoDecimalPlacesToShow => 1;
        public decimal MaximumReadingBeforeErrInC => 125.5M;

        public decimal MinimumReadingBeforeErrInC => -21.5M;

        public decimal MaximumAlarmLimitInC => 125.0M;
        public decimal MinimumAlarmLimitInC => -20.0M;
        public bool SensorCanBeDisabled => false;
        public bool HighAlarmCanBeDisabled => true;
        public bool LowAlarmCanBeDisabled => true;

        public bool SupportsSensorName => true;
        public int MaximumNumberOfBytesInSensorName => 32;

        /// <summary>
        /// Trim offsets are accepted from -3 to +3 °C; for example, a trim of 2.5 is within range,
        /// while 3.5 is outside it.
        /// </summary>
        public bool SupportsTrimmingInput => true;
        public decimal MaximumTrimAllowsInC
        {
            get
            {
                return 3m;
            }
        }

        public decimal MinimumTrimAllowsInC
        {
            get
            {
                return -3m;
            }
        }
    }
}
