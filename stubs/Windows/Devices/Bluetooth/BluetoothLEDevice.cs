// Stand-in for Windows.Devices.Bluetooth.BluetoothLEDevice (Windows Runtime): a link to a simulated
// peripheral. The link opens with the first GATT access and closes on Dispose or when the peripheral is lost.
using System;
using System.Collections.Generic;
using System.Linq;
using BluetoothLESimulation;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Foundation;

namespace Windows.Devices.Bluetooth
{
    /// <summary>
    /// Unlike Windows, the cache mode and the address type given to the lookup overload are ignored
    /// in this stub.
    /// </summary>
    public class BluetoothLEDevice : IDisposable
    {
        private readonly object sync = new object();
        private List<GattDeviceService> services;
        private bool linked;
        private bool disposed;

        private BluetoothLEDevice(SimulatedPeripheral peripheral)
        {
            Peripheral = peripheral;
            BluetoothAddress = peripheral.BluetoothAddress;
            Name = peripheral.LocalName;
            DeviceInformation = new DeviceInformation("BluetoothLE#" + BluetoothAddress.ToString("x12"), Name,
                new Dictionary<string, object> { { "System.Devices.Aep.SignalStrength", (int)peripheral.SignalStrengthInDBm } });
            peripheral.LinkLost += Peripheral_LinkLost;
        }

        internal SimulatedPeripheral Peripheral { get; }

        public ulong BluetoothAddress { get; }

        public string Name { get; }

        public DeviceInformation DeviceInformation { get; }

        public BluetoothConnectionStatus ConnectionStatus { get; private set; }

        public event TypedEventHandler<BluetoothLEDevice, object> ConnectionStatusChanged;

        /// <summary>
        /// Null when no peripheral with this address is within reach.
        /// </summary>
        public static IAsyncOperation<BluetoothLEDevice> FromBluetoothAddressAsync(ulong bluetoothAddress)
        {
            var peripheral = SimulatedPeripherals.Find(bluetoothAddress);
            return AsyncOperation<BluetoothLEDevice>.FromResult(peripheral != null && peripheral.InRange ? new BluetoothLEDevice(peripheral) : null);
        }

        /// <summary>
        /// The address type is ignored in this stub and the lookup goes by address alone; Windows
        /// uses it to tell a public address from a random one.
        /// </summary>
        public static IAsyncOperation<BluetoothLEDevice> FromBluetoothAddressAsync(ulong bluetoothAddress, BluetoothAddressType bluetoothAddressType)
        {
            return FromBluetoothAddressAsync(bluetoothAddress);
        }

        /// <summary>
        /// The cache mode is ignored here and every call opens the link; on Windows a Cached
        /// request can be answered from the system's cache without reaching the device.
        /// </summary>
        public IAsyncOperation<GattDeviceServicesResult> GetGattServicesAsync(BluetoothCacheMode cacheMode)
        {
            if (!EnsureLink())
            {
                return AsyncOperation<GattDeviceServicesResult>.FromResult(
                    new GattDeviceServicesResult(GattCommunicationStatus.Unreachable, new GattDeviceService[0]));
            }

            lock (sync)
            {
                if (services == null)
                {
                    services = Peripheral.Services.Select(s => new GattDeviceService(this, s)).ToList();
                }

                return AsyncOperation<GattDeviceServicesResult>.FromResult(
                    new GattDeviceServicesResult(GattCommunicationStatus.Success, services.ToArray()));
            }
        }

        /// <summary>
        /// Opens the link if it is not open; false when the peripheral can't be reached.
        /// </summary>
        internal bool EnsureLink()
        {
            lock (sync)
            {
                if (disposed || !Peripheral.InRange)
                {
                    return false;
                }

                if (linked)
                {
                    return true;
                }

                linked = true;
            }

            Peripheral.Connect();
            SetStatus(BluetoothConnectionStatus.Connected);
            return true;
        }

        private void Peripheral_LinkLost(object sender, EventArgs e)
        {
            lock (sync)
            {
                if (!linked)
                {
                    return;
                }

                linked = false;
            }

            Peripheral.Disconnect();
            SetStatus(BluetoothConnectionStatus.Disconnected);
        }

        private void SetStatus(BluetoothConnectionStatus status)
        {
            ConnectionStatus = status;
            NotificationDispatcher.Post(() => ConnectionStatusChanged?.Invoke(this, null));
        }

        public void Dispose()
        {
            List<GattDeviceService> open;
            bool wasLinked;
            lock (sync)
            {
                if (disposed)
                {
                    return;
                }

                disposed = true;
                wasLinked = linked;
                linked = false;
                open = services;
            }

            Peripheral.LinkLost -= Peripheral_LinkLost;
            open?.ForEach(s => s.Dispose());
            if (wasLinked)
            {
                Peripheral.Disconnect();
                ConnectionStatus = BluetoothConnectionStatus.Disconnected;
            }
        }
    }
}
