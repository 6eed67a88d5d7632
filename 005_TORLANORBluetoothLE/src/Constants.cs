/*
 * Holds registry key paths for BLE settings; the Devices and Updates keys both sit beneath
 * regDeviceKey.
 */
namespace TORLANOR.BluetoothLE
{
    public class Constants
    {
        public const string regDevices = @"Software\TORLANOR Ltd\ThermaData Studio\BLE\Devices";
        public const string regDeviceKey = @"Software\TORLANOR Ltd\ThermaData Studio\BLE";
        public const string regUpdates = @"Software\TORLANOR Ltd\ThermaData Studio\BLE\Updates";
    }
}
