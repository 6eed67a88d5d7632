/*
 * Temperature display units; the metric and imperial names alias the Celsius and Fahrenheit
 * values.
 */
namespace TORLANOR.BluetoothLEProducts
{
    public enum DisplayUnitsEnum
    {
        DegreesC = 0,
        DegreesF = 1,
        Display_Units_Metric = DegreesC,
        Display_Units_Imperial = DegreesF,
    }
}
