// Stand-in for Windows.Devices.Bluetooth.Advertisement.BluetoothLEAdvertisement (Windows Runtime).
using System.Collections.Generic;
using System.Linq;

namespace Windows.Devices.Bluetooth.Advertisement
{
    /// <summary>
    /// Unlike the Windows Runtime class, this stub carries no Flags, ServiceUuids or DataSections.
    /// </summary>
    public class BluetoothLEAdvertisement
    {
        public BluetoothLEAdvertisement()
        {
            LocalName = string.Empty;
            ManufacturerData = new List<BluetoothLEManufacturerData>();
        }

        public string LocalName { get; set; }

        public IList<BluetoothLEManufacturerData> ManufacturerData { get; }

        public IReadOnlyList<BluetoothLEManufacturerData> GetManufacturerDataByCompanyId(ushort companyId)
        {
            return ManufacturerData.Where(m => m.CompanyId == companyId).ToList();
        }
    }
}
