namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// Utility to give each app a unique offset so different apps don't send data like vane angle and PanTilt Angle to the same port.
    /// </summary>
    public static class AppUniqueOffset
    {
        private static int data;

        /// <summary>
        /// Gets the offset.
        /// </summary>
        /// <returns></returns>
        public static int GetOffset()
        {
            // Each call returns the current value and then increments, so the first caller gets 0
            // and later callers get 1, 2 and so on.
            return data++;
        }
    }
}
