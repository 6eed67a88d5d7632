// Stand-in for Windows.Devices.Bluetooth.Advertisement.BluetoothLEManufacturerData (Windows Runtime).
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth.Advertisement
{
    /// <summary>
    /// Has no parameterless constructor, unlike the Windows Runtime class.
    /// </summary>
    public class BluetoothLEManufacturerData
    {
        public BluetoothLEManufacturerData(ushort companyId, IBuffer data)
        {
            CompanyId = companyId;
            Data = data;
        }

        public ushort CompanyId { get; set; }

        public IBuffer Data { get; set; }
    }
}
