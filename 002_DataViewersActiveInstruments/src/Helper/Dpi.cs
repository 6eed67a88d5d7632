namespace DataViewers.ActiveInstruments.Helper
{
    internal static class Dpi
    {
        /// <summary>
        /// A width designed at 96 DPI, scaled to the control's DPI.
        /// </summary>
        public static int GetResponsiveColumnWidth(int deviceDpi, int designerWidth)
        {
            return designerWidth * deviceDpi / 96;
        }
    }
}
