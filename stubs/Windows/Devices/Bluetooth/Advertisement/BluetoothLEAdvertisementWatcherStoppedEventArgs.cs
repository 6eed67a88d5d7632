// Stand-in for Windows.Devices.Bluetooth.Advertisement.BluetoothLEAdvertisementWatcherStoppedEventArgs (Windows Runtime).
namespace Windows.Devices.Bluetooth.Advertisement
{
    /// <summary>
    /// Unlike the Windows Runtime class, this stub has no Error property.
    /// </summary>
    public class BluetoothLEAdvertisementWatcherStoppedEventArgs
    {
        internal BluetoothLEAdvertisementWatcherStoppedEventArgs()
        {
        }
    }
}
