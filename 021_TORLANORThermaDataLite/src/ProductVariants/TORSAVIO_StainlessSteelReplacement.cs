using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataLite.ProductVariants
{
    /// <summary>
    /// A stainless sensor variant of the ThermaData LITE with TORSAVIO branding
    /// </summary>
    internal class TORSAVIO_StainlessSteelReplacement : StainlessSteelReplacement_Base
    {
        /// <summary>
        /// Create the instance
        /// </summary>
        public TORSAVIO_StainlessSteelReplacement() : base()
        {
            // The code is the TORLANOR code with a "THS-" prefix.
            ModelCode = "THS-293-910";
            ModelTitle = "ThermaData™ Lite Stainless";
            ModelDescription = "ThermaData Lite Stainless for TORSAVIO";
            // The TORLANOR image is reused, so both brands show the same picture.
            ImageOfInstrument = ImageUtil.ToBytes(TORLANOR.ThermaDataLite.Properties.Resources.TORLANORWhiteThermaDataLite);
            FactorySettings = new TORSAVIO_StainlessSteel_FactoryDefaults();
        }
    }
}
