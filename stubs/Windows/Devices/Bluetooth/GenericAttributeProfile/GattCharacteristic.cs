// Stand-in for Windows.Devices.Bluetooth.GenericAttributeProfile.GattCharacteristic (Windows Runtime): reads,
// writes and notifications of one characteristic of a simulated peripheral.
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using BluetoothLESimulation;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    public class GattCharacteristic
    {
        private readonly GattDeviceService service;
        private readonly SimulatedCharacteristic characteristic;
        private bool subscribed;

        internal GattCharacteristic(GattDeviceService service, SimulatedCharacteristic characteristic)
        {
            this.service = service;
            this.characteristic = characteristic;
        }

        public Guid Uuid => characteristic.Uuid;

        public GattDeviceService Service => service;

        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// The cache mode is ignored and each read goes to the simulated device; on Windows a
        /// Cached read can return the last value the system holds.
        /// </summary>
        public IAsyncOperation<GattReadResult> ReadValueAsync(BluetoothCacheMode cacheMode)
        {
            GattCommunicationStatus status;
            byte[] value = null;
            if (!service.Device.EnsureLink())
            {
                status = GattCommunicationStatus.Unreachable;
            }
            else if (characteristic.Read == null)
            {
                status = GattCommunicationStatus.ProtocolError;
            }
            else
            {
                value = characteristic.Read();
                status = value == null ? GattCommunicationStatus.AccessDenied : GattCommunicationStatus.Success;
            }

            return AsyncOperation<GattReadResult>.FromResult(new GattReadResult(status, value?.AsBuffer()));
        }

        public IAsyncOperation<GattCommunicationStatus> WriteValueAsync(IBuffer value)
        {
            GattCommunicationStatus status;
            if (!service.Device.EnsureLink())
            {
                status = GattCommunicationStatus.Unreachable;
            }
            else if (characteristic.Write == null)
            {
                status = GattCommunicationStatus.ProtocolError;
            }
            else
            {
                status = characteristic.Write(value.ToArray()) ? GattCommunicationStatus.Success : GattCommunicationStatus.AccessDenied;
            }

            return AsyncOperation<GattCommunicationStatus>.FromResult(status);
        }

        public IAsyncOperation<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(
            GattClientCharacteristicConfigurationDescriptorValue clientCharacteristicConfigurationDescriptorValue)
        {
            if (!service.Device.EnsureLink())
            {
                return AsyncOperation<GattCommunicationStatus>.FromResult(GattCommunicationStatus.Unreachable);
            }

            if (clientCharacteristicConfigurationDescriptorValue == GattClientCharacteristicConfigurationDescriptorValue.None)
            {
                Unsubscribe();
            }
            else if (!subscribed)
            {
                subscribed = true;
                characteristic.Notified += Characteristic_Notified;
                characteristic.Subscribed?.Invoke();
            }

            return AsyncOperation<GattCommunicationStatus>.FromResult(GattCommunicationStatus.Success);
        }

        internal void Unsubscribe()
        {
            if (subscribed)
            {
                subscribed = false;
                characteristic.Notified -= Characteristic_Notified;
            }
        }

        private void Characteristic_Notified(byte[] value)
        {
            if (service.Device.ConnectionStatus != BluetoothConnectionStatus.Connected)
            {
                return;
            }

            var args = new GattValueChangedEventArgs(value.AsBuffer(), DateTimeOffset.Now);
            NotificationDispatcher.Post(() => ValueChanged?.Invoke(this, args));
        }
    }
}
