// Stand-in for 32feet.NET 3.x InTheHand.Net.Sockets.BluetoothDeviceInfo: a remote device's address, name and
// class as the radio knows them. The name is the address text until the device has answered a name request.
using BluetoothSimulation;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net.Sockets
{
    public class BluetoothDeviceInfo
    {
        private string name;

        public BluetoothDeviceInfo(BluetoothAddress address)
        {
            DeviceAddress = address;
            Refresh();
        }

        public BluetoothAddress DeviceAddress { get; }

        public string DeviceName
        {
            get { return name; }
        }

        public ClassOfDevice ClassOfDevice
        {
            get
            {
                SimulatedBluetoothDevice device = SimulatedBluetoothDevices.Find(DeviceAddress.ToInt64());
                return new ClassOfDevice(device != null ? device.ClassOfDevice : 0);
            }
        }

        /// <summary>Reads the name again from the device, when it is in range.</summary>
        public void Refresh()
        {
            SimulatedBluetoothDevice device = SimulatedBluetoothDevices.Find(DeviceAddress.ToInt64());
            if (device != null)
            {
                name = device.Name;
            }
            else if (name == null)
            {
                name = DeviceAddress.ToString("C");
            }
        }
    }
}
