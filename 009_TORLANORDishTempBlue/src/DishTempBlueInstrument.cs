/*
 * Talks to one dish probe over Bluetooth LE. CreateInstrumentAsync connects, finds the measurement
 * service and its two characteristics, reads one measurement and then turns on notifications.
 * Every measurement, read or notified, goes through Decode, which updates the cached values and
 * raises PropertyChanged; connection changes are tracked in the same way. The command methods need
 * setup to have finished, and their effects appear only in later measurements. Dispose unhooks
 * both events and releases the device.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;

using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace TORLANOR.DishTempBlue
{
    /// <summary>
    /// A DishTemp Blue dish probe over Bluetooth LE. Service 0xFFE0 holds the measurement
    /// (0xFFE1, read and notified: flags [bit 0 °F, bit 1 battery low], then the current and the
    /// maximum temperature as little-endian int16 tenths in the probe's units) and the command
    /// characteristic (0xFFE2: 01 lo hi sets the update interval in seconds, 02 u the units, 0 °C
    /// or 1 °F, and 03 clears the maximum).
    /// </summary>
    public class DishTempBlueInstrument : INotifyPropertyChanged, IDisposable
    {
        #region Enums
        /// <summary>
        /// These values are the byte that SetTemperatureUnitsAsync sends, so Celsius sends 02 00
        /// and Fahrenheit sends 02 01.
        /// </summary>
        public enum TemperatureUnitsToMeasure
        {
            Celsius = 0,
            Fahrenheit = 1
        }

        public enum BatteryStatusLevel
        {
            Normal,
            Low
        }
        #endregion
        #region Fields
        /// <summary>
        /// Each UUID is a 16-bit id expanded into the standard Bluetooth base UUID.
        /// </summary>
        private static readonly Guid serviceUuid = new Guid("0000ffe0-0000-1000-8000-00805f9b34fb");
        private static readonly Guid measurementUuid = new Guid("0000ffe1-0000-1000-8000-00805f9b34fb");
        private static readonly Guid commandUuid = new Guid("0000ffe2-0000-1000-8000-00805f9b34fb");

        private BluetoothLEDevice device;
        private GattDeviceService service;
        private GattCharacteristic measurement;
        private GattCharacteristic command;
        private decimal currentReading;
        private decimal maxTemperature;
        private TemperatureUnitsToMeasure temperatureUnits;
        private BatteryStatusLevel batteryStatus;
        private BluetoothConnectionStatus connectionStatus;
        #endregion
        #region Constructors
        /// <summary>
        /// The constructor is private so that instances come only from CreateInstrumentAsync, which
        /// finishes setup before returning one.
        /// </summary>
        private DishTempBlueInstrument(PhysicalAddress macAddress)
        {
            MACAddress = macAddress;
        }
        #endregion
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Public properties
        public PhysicalAddress MACAddress { get; }

        /// <summary>
        /// The latest reading, in TemperatureUnits. PropertyChanged is raised for every measurement
        /// the probe sends, also when the value is the same as before.
        /// </summary>
        public decimal CurrentReading => currentReading;

        /// <summary>
        /// The highest reading since the maximum was last cleared, in TemperatureUnits.
        /// </summary>
        public decimal MaxTemperature => maxTemperature;

        public TemperatureUnitsToMeasure TemperatureUnits => temperatureUnits;

        public BatteryStatusLevel BatteryStatus => batteryStatus;

        public BluetoothConnectionStatus ConnectionStatus => connectionStatus;
        #endregion
        #region Public Methods
        /// <summary>
        /// Connects to the probe at the address (as DevicesToConnect builds it: 8 bytes, most
        /// significant first) and subscribes to its measurements.
        /// </summary>
        public static async Task<DishTempBlueInstrument> CreateInstrumentAsync(PhysicalAddress macAddress, string name)
        {
            DishTempBlueInstrument instrument = new DishTempBlueInstrument(macAddress);
            // ConfigureAwait(false) lets setup continue on a thread-pool thread instead of the
            // caller's context.
            await instrument.InitializeAsync().ConfigureAwait(false);
            return instrument;
        }

        public async Task SetUpdateIntervalAsync(TimeSpan interval)
        {
            // The cast drops fractions: 90.7 seconds becomes 90, sent as 01 5A 00, low byte first
            // on a little-endian machine.
            byte[] seconds = BitConverter.GetBytes((ushort)interval.TotalSeconds);
            await command.WriteValueAsync(new byte[] { 0x01, seconds[0], seconds[1] }.AsBuffer());
        }

        public async Task SetTemperatureUnitsAsync(TemperatureUnitsToMeasure units)
        {
            // TemperatureUnits changes only when a later measurement carries the new flag.
            await command.WriteValueAsync(new byte[] { 0x02, (byte)units }.AsBuffer());
        }

        public async Task ClearMaxTempAsync()
        {
            await command.WriteValueAsync(new byte[] { 0x03 }.AsBuffer());
        }

        public void Dispose()
        {
            // A second call finds device null and does nothing.
            if (device == null)
            {
                return;
            }

            if (measurement != null)
            {
                // This is unhooked first so that no notification reaches Decode while the device
                // is being released.
                measurement.ValueChanged -= Measurement_ValueChanged;
            }

            device.ConnectionStatusChanged -= Device_ConnectionStatusChanged;
            service?.Dispose();
            device.Dispose();
            device = null;
        }
        #endregion
        #region Private Methods
        private async Task InitializeAsync()
        {
            // GetAddressBytes returns the most significant byte first, ToInt64 reads the bytes
            // little-endian, and HostToNetworkOrder swaps them back. For example, 00 00 AA BB CC
            // DD EE FF becomes 0x0000AABBCCDDEEFF. Fewer than 8 bytes make ToInt64 throw.
            ulong address = (ulong)IPAddress.HostToNetworkOrder(BitConverter.ToInt64(MACAddress.GetAddressBytes(), 0));
            // The call yields null when no device has the address, and that is turned into an
            // exception.
            device = await BluetoothLEDevice.FromBluetoothAddressAsync(address);
            if (device == null)
            {
                throw new InvalidOperationException("DishTemp Blue " + MACAddress + " is not in range.");
            }

            // The handler is hooked before the status is first stored, so a change during setup is
            // still seen.
            device.ConnectionStatusChanged += Device_ConnectionStatusChanged;

            GattDeviceServicesResult services = await device.GetGattServicesAsync(BluetoothCacheMode.Uncached);
            foreach (GattDeviceService s in services.Services)
            {
                if (s.Uuid == serviceUuid)
                {
                    service = s;
                }
            }

            if (service == null)
            {
                throw new InvalidOperationException("DishTemp Blue " + MACAddress + " has no measurement service.");
            }

            GattCharacteristicsResult characteristics = await service.GetCharacteristicsAsync(BluetoothCacheMode.Uncached);
            foreach (GattCharacteristic c in characteristics.Characteristics)
            {
                if (c.Uuid == measurementUuid)
                {
                    measurement = c;
                }

                if (c.Uuid == commandUuid)
                {
                    command = c;
                }
            }

            // The status is stored without an event; the first ConnectionStatus notification comes
            // only with a later change.
            connectionStatus = device.ConnectionStatus;

            GattReadResult result = await measurement.ReadValueAsync(BluetoothCacheMode.Uncached);
            // A failed read is ignored. The cached values keep their defaults (zero, Celsius,
            // Normal) until the first notification arrives.
            if (result.Status == GattCommunicationStatus.Success)
            {
                Decode(result.Value.ToArray());
            }

            // The handler is attached before notifications are enabled, so no notification sent
            // right after enabling is lost.
            measurement.ValueChanged += Measurement_ValueChanged;
            await measurement.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);
        }

        private void Measurement_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            Decode(args.CharacteristicValue.ToArray());
        }

        /// <summary>
        /// All values are stored before any PropertyChanged is raised, so a handler reading the
        /// reading, the maximum and the units sees them from the same measurement.
        /// </summary>
        private void Decode(byte[] value)
        {
            // Fewer than 5 bytes cannot hold the flags and both values, so such a packet changes
            // nothing and raises no event.
            if (value.Length < 5)
            {
                return;
            }

            TemperatureUnitsToMeasure units = (value[0] & 0x01) != 0 ? TemperatureUnitsToMeasure.Fahrenheit : TemperatureUnitsToMeasure.Celsius;
            BatteryStatusLevel battery = (value[0] & 0x02) != 0 ? BatteryStatusLevel.Low : BatteryStatusLevel.Normal;
            // Worked example: 01 2C 01 F4 01 gives Fahrenheit and normal battery, a current
            // reading of 0x012C = 300, so 30.0, and a maximum of 0x01F4 = 500, so 50.0. FF FF
            // would give -0.1.
            decimal maximum = BitConverter.ToInt16(value, 3) / 10.0m;

            // Changes are computed against the old field values before those fields are
            // overwritten.
            bool unitsChanged = units != temperatureUnits;
            bool batteryChanged = battery != batteryStatus;
            bool maximumChanged = maximum != maxTemperature;

            temperatureUnits = units;
            batteryStatus = battery;
            maxTemperature = maximum;
            currentReading = BitConverter.ToInt16(value, 1) / 10.0m;

            // Events go out in this order: maximum, reading, units, battery. Only the reading's
            // event is raised every time.
            if (maximumChanged)
            {
                OnPropertyChanged(nameof(MaxTemperature));
            }

            OnPropertyChanged(nameof(CurrentReading));

            if (unitsChanged)
            {
                OnPropertyChanged(nameof(TemperatureUnits));
            }

            if (batteryChanged)
            {
                OnPropertyChanged(nameof(BatteryStatus));
            }
        }

        private void Device_ConnectionStatusChanged(BluetoothLEDevice sender, object args)
        {
            // The event is raised only on a real change, so repeated reports of the same status
            // are dropped.
            if (sender.ConnectionStatus != connectionStatus)
            {
                connectionStatus = sender.ConnectionStatus;
                OnPropertyChanged(nameof(ConnectionStatus));
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Handlers run on the calling thread, which for notifications is the thread the
            // Bluetooth stack delivers them on, not necessarily a UI thread.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
