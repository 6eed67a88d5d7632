// Stand-in for 32feet.NET 3.x InTheHand.Net.Bluetooth.BluetoothSecurity: pairing with a simulated device.
using BluetoothSimulation;

namespace InTheHand.Net.Bluetooth
{
    public static class BluetoothSecurity
    {
        /// <summary>
        /// Pairs with the device in range at that address; false when there is none or the PIN is wrong.
        /// A paired device accepts later connections without a PIN.
        /// </summary>
        public static bool PairRequest(BluetoothAddress device, string pin)
        {
            SimulatedBluetoothDevice found = SimulatedBluetoothDevices.Find(device.ToInt64());
            if (found == null || found.Pin != pin)
            {
                return false;
            }
            found.Paired = true;
            return true;
        }
    }
}
