/*
 * Turns a battery byte into a displayed percentage: values above 4 pass through unchanged, while
 * 1, 2 and 3 map to 100, 50 and 30.
 */
namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// Mapping f/w codes to displayed percentages.
    /// </summary>
    public static class BatteryLevelMapping
    {
        /// <summary>
        /// Converts.
        /// </summary>
        public static int Map(byte source)
        {
            if (source > 4)
                return source;
            
            switch (source)
            {
                case 1:
                    return 100;
                case 2:
                    return 50;
                case 3:
                    return 30;
                // Both 0 and 4 land here and show as 8.
                default:
                    return 8;
            }
        }
    }
}
