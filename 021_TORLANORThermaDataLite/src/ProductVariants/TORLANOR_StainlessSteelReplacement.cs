using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataLite.ProductVariants
{
    /// <summary>
    /// A stainless sensor variant of the ThermaData LITE with TORLANOR branding
    /// </summary>
    internal class TORLANOR_StainlessSteelReplacement : StainlessSteelReplacement_Base
    {
        /// <summary>
        /// Create the instance
        /// </summary>
        public TORLANOR_StainlessSteelReplacement() : base()
        {
            // Only the model code, description and factory settings differ from the TORSAVIO
            // variant.
            ModelCode = "293-910";
            ModelTitle = "ThermaData™ Lite Stainless";
            ModelDescription = "ThermaData Lite Stainless for TORLANOR";
            // Both variants use the same title and image.
            ImageOfInstrument = ImageUtil.ToBytes(TORLANOR.ThermaDataLite.Properties.Resources.TORLANORWhiteThermaDataLite);
            FactorySettings = new TORLANOR_StainlessSteel_FactoryDefaults();
        }
    }
}
