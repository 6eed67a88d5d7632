// Stand-in for Windows.Devices.Bluetooth.BluetoothAdapter (Windows Runtime): the simulated radio, which
// supports Low Energy.
using Windows.Foundation;

namespace Windows.Devices.Bluetooth
{
    public class BluetoothAdapter
    {
        private BluetoothAdapter()
        {
        }

        public bool IsLowEnergySupported => true;

        public static IAsyncOperation<BluetoothAdapter> GetDefaultAsync()
        {
            return AsyncOperation<BluetoothAdapter>.FromResult(new BluetoothAdapter());
        }
    }
}
