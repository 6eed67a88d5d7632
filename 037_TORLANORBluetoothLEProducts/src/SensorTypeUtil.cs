/*
 * Extension methods that give each sensor type its temperature bounds: K1 and K2 span -50.0 to
 * 299.9, IR1 spans -50.0 to 350.0, and any other type gets 0 for both. IsInRange checks a value
 * against those bounds in tenths of a degree, and applies the same bounds whatever unitsEnum is
 * passed.
 */
using TORLANOR.BluetoothLEProducts;

namespace TORLANOR.BluetoothLEProducts
{
    public static class SensorTypeUtil
    {
        public static bool IsInRange(this ThermaPenBlueInstrument.SensorType type, decimal f, DisplayUnitsEnum unitsEnum)
        {
            bool result = false;
            int v;
            int limitmin;
            switch (type)
            {
                case (ThermaPenBlueInstrument.SensorType.K1):
                case (ThermaPenBlueInstrument.SensorType.K2):
                    // Bounds are held in tenths of a degree, so 2999 is 299.9 and -500 is -50.0,
                    // matching GetMax and GetMin.
                    v = 2999;
                    limitmin = -500;
                    break;
                case (ThermaPenBlueInstrument.SensorType.IR1):
                    v = 3500;
                    limitmin = -500;
                    break;
                default:
                    // Other types get a 0..0 window, so only a value that truncates to 0 tenths
                    // counts as in range.
                    v = 0;
                    limitmin = 0;
                    break;
            }

            // The decimal-to-int cast truncates toward zero: 299.95 gives 2999 and passes, 300.0
            // gives 3000 and fails, and -50.05 gives -500 and passes. A value too large for int
            // throws OverflowException.
            var iv = (int)(f * 10);
            if ((iv <= v) && (iv >= limitmin))
            {
                result = true;
            }

            return result;
        }
        /// <summary>
        /// Types other than K1, K2 and IR1 return 0.
        /// </summary>
        public static decimal GetMax(this ThermaPenBlueInstrument.SensorType type)
        {
            decimal result = 0;
            switch (type)
            {
                case (ThermaPenBlueInstrument.SensorType.K1):
                case (ThermaPenBlueInstrument.SensorType.K2):
                    result = 299.9M;
                    break;
                case (ThermaPenBlueInstrument.SensorType.IR1):
                    result = 350.0M;
                    break;
            }

            return result;
        }
        /// <summary>
        /// Returns -50.0 for all three listed types and 0 for any other.
        /// </summary>
        public static decimal GetMin(this ThermaPenBlueInstrument.SensorType type)
        {
            decimal result = 0;
            switch (type)
            {
                case (ThermaPenBlueInstrument.SensorType.K1):
                case (ThermaPenBlueInstrument.SensorType.K2):
                    result = -50.0M;
                    break;
                case (ThermaPenBlueInstrument.SensorType.IR1):
                    result = -50.0M;
                    break;
            }

            return result;
        }
    }
}
