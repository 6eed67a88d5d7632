using Windows.Devices.Bluetooth.Advertisement;

namespace TORLANOR.BluetoothLE.Forms
{
    /// <summary>
    /// An advertising instrument offered in the connection list, shown by its advertised name.
    /// </summary>
    public class ThermaPenItem
    {
        private readonly ulong _address;
        private readonly string _name;

        public ThermaPenItem(ulong address, BluetoothLEAdvertisement advertisement)
        {
            _address = address;
            _name = advertisement.LocalName ?? string.Empty;
        }

        public ulong GetAddress()
        {
            return _address;
        }

        public string GetName()
        {
            return _name;
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
