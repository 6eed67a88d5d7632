// Stand-in for 32feet.NET 3.x InTheHand.Net.Bluetooth.BluetoothRadio. The stand-in is one local radio, so it
// is always supported; the devices in its range are the simulated ones.
namespace InTheHand.Net.Bluetooth
{
    public class BluetoothRadio
    {
        public static bool IsSupported
        {
            get { return true; }
        }
    }
}
