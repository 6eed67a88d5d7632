/*
 * Defines eight ThermaData Lite variants: four colours for each of two brands, each a subclass of
 * ThermaData_Lite_Base. Each constructor only assigns inherited members: the manufacturer enum
 * value, model code, title and description. It also turns an embedded resource picture into bytes
 * through ImageUtil.ToBytes. Last, it attaches a new factory-defaults object from the sibling
 * settings file. Nothing is passed in or shared between instances, so every object of a given
 * variant comes out identical.
 */
using TORLANOR.ThermaDataLite.ProductVariants;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataLite.ProductVariants
{
    /// <summary>
    /// Each variant sets only its identity, picture and factory defaults here; everything else
    /// comes from ThermaData_Lite_Base. The four TORLANOR colours share one defaults type, so
    /// editing it changes all four.
    /// </summary>
    class TORLANOR_White_ThermaDataLite : ThermaData_Lite_Base
    {
        /// <summary>
        /// The constructor takes no arguments, so the values below are the only source of this
        /// variant's identity.
        /// </summary>
        public TORLANOR_White_ThermaDataLite()
        {
            Manufacturer = TORLANOR.ThermaDataLoggerMK1.Protocol.Types.InstrumentManufacturerEnum.TORLANOR;
            // The last group of the code encodes the colour, the same way under both brands: 010
            // White, 020 Yellow, 050 Blue, 070 Black.
            ModelCode  = "293-010";
            ModelTitle = "ThermaData™ Lite";
            ModelDescription = "ThermaData Lite (White) for TORLANOR";
            // Properties.Resources is the project's generated resource accessor. The picture goes
            // through ImageUtil.ToBytes each time a variant object is built.
            ImageOfInstrument = ImageUtil.ToBytes(Properties.Resources.TORLANORWhiteThermaDataLite);

            // Each variant instance gets its own new defaults object. That type's Sensors and
            // InstructionText getters also build new objects on every call, so no settings state
            // is shared between instances.
            FactorySettings = new TORLANOR_ThermaData_Lite_FactoryDefaults();
        }
    }

    class TORLANOR_Yellow_ThermaDataLite : ThermaData_Lite_Base
    {
        public TORLANOR_Yellow_ThermaDataLite()
        {
            Manufacturer = TORLANOR.ThermaDataLoggerMK1.Protocol.Types.InstrumentManufacturerEnum.TORLANOR;
            ModelCode  = "293-020";
            ModelTitle = "ThermaData™ Lite";
            ModelDescription = "ThermaData™ Lite (Yellow) for TORLANOR";
            ImageOfInstrument = ImageUtil.ToBytes(Properties.Resources.TORLANORYellowThermaDataLite);

            FactorySettings = new TORLANOR_ThermaData_Lite_FactoryDefaults();
        }
    }

    /// <summary>
    /// Blue uses suffix 050, which leaves a gap between the 020 and 070 codes of the other colours.
    /// </summary>
    class TORLANOR_Blue_ThermaDataLite : ThermaData_Lite_Base
    {
        public TORLANOR_Blue_ThermaDataLite()
        {
            Manufacturer = TORLANOR.ThermaDataLoggerMK1.Protocol.Types.InstrumentManufacturerEnum.TORLANOR;
            ModelCode  = "293-050";
            ModelTitle = "ThermaData™ Lite";
            ModelDescription = "ThermaData™ Lite (Blue) for TORLANOR";
            ImageOfInstrument = ImageUtil.ToBytes(Properties.Resources.TORLANORBlueThermaDataLite);

            FactorySettings = new TORLANOR_ThermaData_Lite_FactoryDefaults();
        }
    }

    class TORLANOR_Black_ThermaDataLite : ThermaData_Lite_Base
    {
        public TORLANOR_Black_ThermaDataLite()
        {
            Manufacturer = TORLANOR.ThermaDataLoggerMK1.Protocol.Types.InstrumentManufacturerEnum.TORLANOR;
            ModelCode  = "293-070";
            ModelTitle = "ThermaData™ Lite";
            ModelDescription = "ThermaData™ Lite (Black) for TORLANOR";
            ImageOfInstrument = ImageUtil.ToBytes(Properties.Resources.TORLANORBlackThermaDataLite);

            FactorySettings = new TORLANOR_ThermaData_Lite_FactoryDefaults();
        }
    }

    /// <summary>
    /// The TORSAVIO variants report the AlriVia manufacturer and use the Fahrenheit defaults, and
    /// otherwise mirror the TORLANOR ones.
    /// </summary>
    class TORSAVIO_White_ThermaDataLite : ThermaData_Lite_Base
    {
        public TORSAVIO_White_ThermaDataLite()
        {
            Manufacturer = TORLANOR.ThermaDataLoggerMK1.Protocol.Types.InstrumentManufacturerEnum.AlriVia;
            // This is the matching TORLANOR code with a "THS-" prefix, so the two brands never
            // share a ModelCode.
            ModelCode  = "THS-293-010";
            ModelTitle = "ThermaData™ Lite";
            ModelDescription = "ThermaData Lite (White) for AlriVia";
            ImageOfInstrument = ImageUtil.ToBytes(Properties.Resources.TORSAVIOWhiteThermaDataLite);

            // With these defaults the logger displays Fahrenheit and starts with limits of 185 °F
            // and -40 °F. Swapping in the TORLANOR defaults would switch it to Celsius with 85 °C
            // and -40 °C.
            FactorySettings = new TORSAVIO_ThermaData_Lite_FactoryDefaults();
        }
    }

    class TORSAVIO_Yellow_ThermaDataLite : ThermaData_Lite_Base
    {
        public TORSAVIO_Yellow_ThermaDataLite()
        {
            Manufacturer = TORLANOR.ThermaDataLoggerMK1.Protocol.Types.InstrumentManufacturerEnum.AlriVia;
            ModelCode  = "THS-293-020";
            ModelTitle = "ThermaData™ Lite";
            ModelDescription = "ThermaData™ Lite (Yellow) for AlriVia";
            ImageOfInstrument = ImageUtil.ToBytes(Properties.Resources.TORSAVIOYellowThermaDataLite);

            FactorySettings = new TORSAVIO_ThermaData_Lite_FactoryDefaults();
        }
    }

    class TORSAVIO_Blue_ThermaDataLite : ThermaData_Lite_Base
    {
        public TORSAVIO_Blue_ThermaDataLite()
        {
            Manufacturer = TORLANOR.ThermaDataLoggerMK1.Protocol.Types.InstrumentManufacturerEnum.AlriVia;
            ModelCode  = "THS-293-050";
            ModelTitle = "ThermaData™ Lite";
            ModelDescription = "ThermaData™ Lite (Blue) for AlriVia";
            ImageOfInstrument = ImageUtil.ToBytes(Properties.Resources.TORSAVIOBlueThermaDataLite);

            FactorySettings = new TORSAVIO_ThermaData_Lite_FactoryDefaults();
        }
    }

    /// <summary>
    /// Black is 070 under both brands, as THS-293-070 here and 293-070 in the TORLANOR class above.
    /// </summary>
    class TORSAVIO_Black_ThermaDataLite : ThermaData_Lite_Base
    {
        public TORSAVIO_Black_ThermaDataLite()
        {
            Manufacturer = TORLANOR.ThermaDataLoggerMK1.Protocol.Types.InstrumentManufacturerEnum.AlriVia;
            ModelCode  = "THS-293-070";
            ModelTitle = "ThermaData™ Lite";
            ModelDescription = "ThermaData™ Lite (Black) for AlriVia";
            ImageOfInstrument = ImageUtil.ToBytes(Properties.Resources.TORSAVIOBlackThermaDataLite);

            FactorySettings = new TORSAVIO_ThermaData_Lite_FactoryDefaults();
        }
    }
}
