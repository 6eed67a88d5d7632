// Stand-in for Windows.Devices.Bluetooth.GenericAttributeProfile.GattDeviceService (Windows Runtime): one
// service of a simulated peripheral, reached through its BluetoothLEDevice link.
using System;
using System.Collections.Generic;
using System.Linq;
using BluetoothLESimulation;
using Windows.Foundation;

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    public class GattDeviceService : IDisposable
    {
        private readonly List<GattCharacteristic> characteristics;

        internal GattDeviceService(BluetoothLEDevice device, SimulatedService service)
        {
            Device = device;
            Uuid = service.Uuid;
            characteristics = service.Characteristics.Select(c => new GattCharacteristic(this, c)).ToList();
        }

        public BluetoothLEDevice Device { get; }

        public Guid Uuid { get; }

        /// <summary>
        /// The cache mode is ignored here; Windows can answer Cached from its cache.
        /// </summary>
        public IAsyncOperation<GattCharacteristicsResult> GetCharacteristicsAsync(BluetoothCacheMode cacheMode)
        {
            if (!Device.EnsureLink())
            {
                return AsyncOperation<GattCharacteristicsResult>.FromResult(
                    new GattCharacteristicsResult(GattCommunicationStatus.Unreachable, new GattCharacteristic[0]));
            }

            return AsyncOperation<GattCharacteristicsResult>.FromResult(
                new GattCharacteristicsResult(GattCommunicationStatus.Success, characteristics.ToArray()));
        }

        public void Dispose()
        {
            characteristics.ForEach(c => c.Unsubscribe());
        }
    }
}
