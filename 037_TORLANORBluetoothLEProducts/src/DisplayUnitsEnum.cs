namespace TORLANOR.BluetoothLEProducts
{
    /// <summary>
    /// The numeric values are explicit, so their codes stay fixed when they are stored or sent.
    /// </summary>
    public enum DisplayUnitsEnum
    {
        DegreesC = 0,
        DegreesF = 1,
    }
}
