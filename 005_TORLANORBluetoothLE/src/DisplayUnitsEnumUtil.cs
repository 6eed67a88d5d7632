/*
 * Maps a product units type to a display units value through an extension method on UnitsType.
 */
using TORLANOR.BluetoothLEProducts;
using MSDataSource.AddInViews;

namespace TORLANOR.BluetoothLE
{
    public static class DisplayUnitsEnumUtil
    {
        public static DisplayUnitsEnum GetDisplayUnitsEnum(this UnitsType type)
        {
            // Any value other than imperial yields metric.
            if (type == UnitsType.UnitsType_Imperial) return DisplayUnitsEnum.Display_Units_Imperial;
            //default should be metric
            return DisplayUnitsEnum.Display_Units_Metric;
        }
    }
}
