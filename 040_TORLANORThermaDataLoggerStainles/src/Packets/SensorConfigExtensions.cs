using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets {
    /// <summary>
    /// Extension method(s) for SensorConfig
    /// </summary>
    public static class SensorConfigExtensions {
        /// <summary>
        /// Determines whether a single bit flag (typically an Enum) is set.
        /// </summary>
        /// <param name="value">The masked value (maybe with more than one flag set).</param>
        /// <param name="flag">The flag we're interested in.</param>
        /// <returns>true if the field is set</returns>
        public static bool HasFlagFast(this SensorConfig value, SensorConfig flag) {
            // A plain bitwise AND avoids the boxing Enum.HasFlag does on .NET Framework. Passing
            // None always returns false.
            return(value & flag) != 0;
        }
    }
}
