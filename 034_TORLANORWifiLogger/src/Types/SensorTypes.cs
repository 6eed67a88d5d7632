namespace TORLANOR.WifiLogger.Types
{
    public class SensorTypes
    {
        #region Properties
        /// <summary>
        /// The type of the base sensor input 1.  The input determines both the range and resolution
        /// of the stored data
        /// </summary>
        public BaseSensorTypes Sensor1 { get; set; }

        /// <summary>
        /// The type of the base sensor input 2.  The input determines both the range and resolution
        /// of the stored data.
        /// </summary>
        public BaseSensorTypes Sensor2 { get; set; }
        #endregion

        #region Conversion
        public static explicit operator byte(SensorTypes p)
        {
            // Sensor1 goes in the high nibble and Sensor2 in the low nibble. If Sensor2 is above
            // 15 it carries into Sensor1's bits.
            return (byte)((((byte)p.Sensor1) << 4) + ((byte)p.Sensor2));
        }

        public static explicit operator SensorTypes(byte p)
        {
            // Unpacks each nibble to a sensor value from 0 to 15.
            return new SensorTypes() { Sensor1 = (BaseSensorTypes)((p & 0xf0) >> 4), Sensor2 = (BaseSensorTypes)(p & 0xf) };
        }
        #endregion
    }
}
