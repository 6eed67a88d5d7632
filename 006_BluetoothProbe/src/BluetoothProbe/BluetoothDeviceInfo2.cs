/*
 * Pairs a device's info with a flag for whether it should be reconnected automatically; the
 * constructor only stores both.
 */
using InTheHand.Net;
using InTheHand.Net.Sockets;

namespace BluetoothProbe
{
    class BluetoothDeviceInfo2
    {
        public BluetoothDeviceInfo DeviceInfo;
        public bool AutoReconnect;

        public BluetoothDeviceInfo2(BluetoothDeviceInfo di, bool autoReconnect)
        {
            this.DeviceInfo = di;
            this.AutoReconnect = autoReconnect;
        }
    }

}
