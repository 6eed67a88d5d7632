/*
 * Describes each sold variant of the logger as an ILoggerType, plus a fallback type with every
 * value hard-coded. The variant classes only set model code, title, description and barcode in
 * their constructors; every capability, sensor limit, image and factory default comes from the
 * TORLANOR_ or TORSAVIO_ base class they derive from. Because C# runs base constructors first,
 * StainlessSteelPro_Base fills SensorInformation, then the manufacturer base sets image, factory
 * settings and manufacturer, and only then does the variant set its identity strings.
 */
using System;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.MK1Logger2018Support;

namespace TORLANOR.StainlessSteelPro.ProductVariants
{
    /// <summary>
    /// Fallback type whose capabilities differ from StainlessSteelPro_Base in several places:
    /// software start is not offered, battery information is not provided, stop by button and stop
    /// on temperature are offered, the button start delay can be zero instead of one minute, and
    /// the name limit is 16 rather than 0. It has no Manufacturer property and its FactorySettings
    /// is null, so callers reading factory settings from it get null.
    /// </summary>
    internal class DefaultsInstrumentType : ILoggerType
    {
        public string ModelCode => "Default";

        public string ModelTitle => "Default Instrument";

        public string ModelDescription => "Default Instrument";

        public string Barcode => string.Empty;

        public bool IncludesInstrumentName => false;

        public int InstrumentNameMaximumLength => 16;

        public int NumberOfSensors => 1;

        public int NumberOfReadingsInMemory => 16000;

        public TimeSpan MinimumReadingInterval => TimeSpan.FromSeconds(1);
        /// <summary>
        /// The reading interval spans 1 second to 255 minutes (15300 seconds), the same range as
        /// StainlessSteelPro_Base.
        /// </summary>
        public TimeSpan MaximumReadingInterval => TimeSpan.FromMinutes(255);
        
        /// <summary>
        /// There is no separate transmission interval, so both transmission limits are zero.
        /// </summary>
        public bool HasSeperateTransmissionInterval => false;
        public TimeSpan MinimumTransmissionInterval => TimeSpan.Zero;
        public TimeSpan MaximumTransmissionInterval => TimeSpan.Zero;
        
        /// <summary>
        /// Each read allocates a new, empty array rather than returning null.
        /// </summary>
        public byte[] ImageOfInstrument => new byte[] { };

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
        /// Each read builds a new one-element array holding a DummySensorTypeImplementation, so two
        /// reads never return the same instance; StainlessSteelPro_Base instead returns one array
        /// built once.
        /// </summary>
        public ILoggerTypeSensorInformation[] SensorInformation => new[]{new DummySensorTypeImplementation()};

        public bool SupportsStopByButton => true;

        public bool SupportsStopWhenFull => true;

        public bool SupportsStopAtTime => true;

        public bool SupportsStopAtNumberOfReadings => true;

        public bool SupportsStopWhenGoesBelowTemperature => true;

        public bool SupportsStopWhenGoesAboveTemperature => true;

        public bool CanRecoverFromPowerOutage => false;

        public bool SupportsMultipleLogs => false;

        public SubMinuteRecordingIntervalType SubMinuteRecordingIntervalsToOffer => SubMinuteRecordingIntervalType.Standard;

        public ILoggerSettings FactorySettings => null;
    }

    /// <summary>
    /// Each TORLANOR variant differs from its siblings only in these four strings; the image,
    /// TORLANOR_StainlessSteel_FactoryDefaults and the TORLANOR manufacturer value come from the
    /// base constructor, which has already run.
    /// </summary>
    internal class TORLANOR_StainlessSteelProNoProbe : TORLANOR_StainlessSteelPro_Base
    {
        public TORLANOR_StainlessSteelProNoProbe()
        {
            ModelCode = "294-900";

            ModelTitle = "Stainless Steel Pro logger with internal sensor";

            ModelDescription = "Stainless Steel Pro";
            
            Barcode = "5024368186997";
        }
    }

    internal class TORLANOR_StainlessSteelPro50mm : TORLANOR_StainlessSteelPro_Base
    {
        public TORLANOR_StainlessSteelPro50mm()
        {
            ModelCode = "294-930";

            ModelTitle = "Stainless Steel Pro logger with 50mm probe";

            ModelDescription = "Stainless Steel Pro";
            
            Barcode = "5024368187000";
        }
    }

    internal class TORLANOR_StainlessSteelPro100mm : TORLANOR_StainlessSteelPro_Base
    {
        public TORLANOR_StainlessSteelPro100mm()
        {
            ModelCode = "294-931";

            ModelTitle = "Stainless Steel Pro logger with 100mm probe";

            ModelDescription = "Stainless Steel Pro";
            
            Barcode = "5024368187017";
        }
    }

    internal class TORLANOR_StainlessSteelPro150mm : TORLANOR_StainlessSteelPro_Base
    {
        public TORLANOR_StainlessSteelPro150mm()
        {
            ModelCode = "294-932";

            ModelTitle = "Stainless Steel Pro logger with 150mm probe";

            ModelDescription = "Stainless Steel Pro";
            
            Barcode = "5024368187024";
        }
    }

    internal class TORLANOR_StainlessSteelPro200mm : TORLANOR_StainlessSteelPro_Base
    {
        public TORLANOR_StainlessSteelPro200mm()
        {
            ModelCode = "294-933";

            ModelTitle = "Stainless Steel Pro logger with 200mm probe";

            ModelDescription = "Stainless Steel Pro";
            
            Barcode = "5024368187031";
        }
    }

    /// <summary>
    /// The dishwasher variants are the only ones with a different ModelDescription; the
    /// probe-length variants all share "Stainless Steel Pro", so only ModelCode, title and barcode
    /// tell them apart.
    /// </summary>
    internal class TORLANOR_StainlessSteelProDishwasher : TORLANOR_StainlessSteelPro_Base
    {
        public TORLANOR_StainlessSteelProDishwasher()
        {
            ModelCode = "294-940";

            ModelTitle = "Stainless Steel Pro logger Dishwasher Probe";

            ModelDescription = "Dishwasher Stainless Steel Pro";
            
            Barcode = "5024368187048";
        }
    }

    /// <summary>
    /// TORSAVIO codes are the TORLANOR code with a "THS-" prefix, e.g. 294-930 becomes THS-294-930.
    /// </summary>
    internal class TORSAVIO_StainlessSteelProNoProbe : TORSAVIO_StainlessSteelPro_Base
    {
        /// <summary>
        /// The base constructor assigns TORSAVIO_StainlessSteel_FactoryDefaults and the TORSAVIO
        /// manufacturer value, but the same image resource the TORLANOR variants use.
        /// </summary>
        public TORSAVIO_StainlessSteelProNoProbe()
        {
            ModelCode = "THS-294-900";

            // Titled "without probe" where the TORLANOR 294-900 says "with internal sensor".
            ModelTitle = "Stainless Steel Pro logger without probe";

            ModelDescription = "Stainless Steel Pro";
            
            Barcode = "5024368187055";
        }
    }

    internal class TORSAVIO_StainlessSteelPro50mm : TORSAVIO_StainlessSteelPro_Base
    {
        public TORSAVIO_StainlessSteelPro50mm()
        {
            ModelCode = "THS-294-930";

            ModelTitle = "Stainless Steel Pro logger with 50mm probe";

            ModelDescription = "Stainless Steel Pro";
            
            Barcode = "5024368187062";
        }
    }

    internal class TORSAVIO_StainlessSteelPro100mm : TORSAVIO_StainlessSteelPro_Base
    {
        public TORSAVIO_StainlessSteelPro100mm()
        {
            ModelCode = "THS-294-931";

            ModelTitle = "Stainless Steel Pro logger with 100mm probe";

            ModelDescription = "Stainless Steel Pro";
            
            Barcode = "5024368187079";
        }
    }

    internal class TORSAVIO_StainlessSteelPro150mm : TORSAVIO_StainlessSteelPro_Base
    {
        public TORSAVIO_StainlessSteelPro150mm()
        {
            ModelCode = "THS-294-932";

            ModelTitle = "Stainless Steel Pro logger with 150mm probe";

            ModelDescription = "Stainless Steel Pro";
            
            Barcode = "5024368187086";
        }
    }

    internal class TORSAVIO_StainlessSteelPro200mm : TORSAVIO_StainlessSteelPro_Base
    {
        public TORSAVIO_StainlessSteelPro200mm()
        {
            ModelCode = "THS-294-933";

            ModelTitle = "Stainless Steel Pro logger with 200mm probe";

            ModelDescription = "Stainless Steel Pro";
            
            Barcode = "5024368187093";
        }
    }

    /// <summary>
    /// Mirrors the TORLANOR 294-940 variant with the prefixed code and its own barcode; its title
    /// and description match that variant word for word.
    /// </summary>
    internal class TORSAVIO_StainlessSteelProDishwasher : TORSAVIO_StainlessSteelPro_Base
    {
        public TORSAVIO_StainlessSteelProDishwasher()
        {
            ModelCode = "THS-294-940";

            ModelTitle = "Stainless Steel Pro logger Dishwasher Probe";

            ModelDescription = "Dishwasher Stainless Steel Pro";
            
            Barcode = "5024368187109";
        }
    }
}
