/*
 * Wraps one ThermaData Lite device path as a host connection that opens lazily and can be
 * reopened. Open builds the protocol object under a lock, re-raises each of its packet events as
 * this object's own, and copies the firmware version and a display name. The private Device
 * property calls Open before every request, so the first request opens the device. Dispose closes
 * the device and clears the field, so the next request opens a fresh one. The transport is parsed
 * case-insensitively from an environment variable.
 */
using System;
using System.ComponentModel;
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;

namespace TORLANOR.ThermaDataLite
{
    /// <summary>
    /// One ThermaData Lite found on the USB, as handed to the host. The protocol object for its
    /// device path is built by Open (or by the first packet written) and released by Dispose, so
    /// the same connection is opened again by the next support object. The transport is HID
    /// unless the THERMADATA_USB_TRANSPORT setting names another (Simulation, WinUSB).
    /// </summary>
    internal class ConnectedMK1Logger : ILoggerConnection, IDisposable
    {
        /// <summary>
        /// Shared with the device list, so both read the same environment variable name.
        /// </summary>
        public const string TransportSetting = TORLANOR.ThermaDataStudio.UsbDeviceList.TransportSetting;

        private readonly string _devicePath;
        private readonly object _lock = new object();
        private TORLANOR_ThermaDataLite _device;
        /// <summary>
        /// Kept as the name until Open finds a non-empty serial number.
        /// </summary>
        private string _displayName = "ThermaData Lite";

        public ConnectedMK1Logger(string devicePath)
        {
            _devicePath = devicePath;
        }

        public string ConnectionID => _devicePath;

        public string DisplayName => _displayName;

        /// <summary>
        /// Null until Open runs; after that it is also updated from the device's PropertyChanged
        /// events.
        /// </summary>
        public Version FirmwareVersion { get; private set; }

        public static DeviceTransport Transport
        {
            get
            {
                DeviceTransport transport;
                // Read on each access, so a changed variable takes effect at the next Open. An
                // unset variable or an unknown name falls back to HID.
                return Enum.TryParse(Environment.GetEnvironmentVariable(TransportSetting), true, out transport) ? transport : DeviceTransport.HID;
            }
        }

        public event EventHandler<InstrumentConfigurationPacket> InstrumentConfigurationPacketReceived;
        public event EventHandler<InstrumentCalibrationPacket> InstrumentCalibrationPacketReceived;
        public event EventHandler<InstrumentLoggerInformationPacket> InstrumentLoggerInformaionReceived;
        public event EventHandler<SensorInformationPacket> InstrumentSensorInformationReceived;
        public event EventHandler<LiveTemperaturePacket> InstrumentLiveInformationReceived;
        public event EventHandler<DownloadedDataPacket> InstrumentDownloadDataReceived;
        public event EventHandler<InstructionTextPacket> InstrumentInstructionsReceived;

        /// <summary>
        /// Opens the device unless it is open already; throws when the path cannot be opened.
        /// </summary>
        public void Open()
        {
            // The lock stops two threads from each building a device for the same path, and it
            // orders Open against Dispose.
            lock (_lock)
            {
                if (_device != null)
                {
                    return;
                }
                // Passing Device_PropertyChanged to the constructor lets firmware changes the
                // device reports reach FirmwareVersion.
                var device = new TORLANOR_ThermaDataLite(_devicePath, Device_PropertyChanged, Transport);
                // Each handler re-raises the event with this connection as sender. Subscribers
                // attach to the connection rather than the device, so they keep receiving packets
                // after a Dispose and reopen.
                device.InstrumentConfigurationPacketReceived += (s, p) => InstrumentConfigurationPacketReceived?.Invoke(this, p);
                device.InstrumentCalibrationPacketReceived += (s, p) => InstrumentCalibrationPacketReceived?.Invoke(this, p);
                device.InstrumentLoggerInformaionReceived += (s, p) => InstrumentLoggerInformaionReceived?.Invoke(this, p);
                device.InstrumentSensorInformationReceived += (s, p) => InstrumentSensorInformationReceived?.Invoke(this, p);
                device.InstrumentLiveInformationReceived += (s, p) => InstrumentLiveInformationReceived?.Invoke(this, p);
                device.InstrumentDownloadDataReceived += (s, p) => InstrumentDownloadDataReceived?.Invoke(this, p);
                device.InstrumentInstructionsReceived += (s, p) => InstrumentInstructionsReceived?.Invoke(this, p);
                FirmwareVersion = device.FirmwareVersion;
                // For example, description "ThermaData Lite" and serial "A123" give "ThermaData
                // Lite A123". Trim drops the leading space when the description is empty or null.
                _displayName = string.IsNullOrEmpty(device.SerialNumber) ? _displayName : (device.ProductDescription + " " + device.SerialNumber).Trim();
                // Set only after the wiring above, so if anything before it throws, _device stays
                // null and the next call tries again.
                _device = device;
            }
        }

        private void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var device = (TORLANOR_ThermaDataLite)sender;
            // Only firmware changes are copied; other property changes are ignored.
            if (e.PropertyName == nameof(TORLANOR_ThermaDataLite.FirmwareVersion))
            {
                FirmwareVersion = device.FirmwareVersion;
            }
        }

        private TORLANOR_ThermaDataLite Device
        {
            get
            {
                // Open returns at once when the device is already open, so each request costs only
                // the lock check.
                Open();
                return _device;
            }
        }

        /// <summary>
        /// Each request opens the device on demand and returns the device's own success flag.
        /// </summary>
        public bool WritePacket(PacketBase packet) => Device.SendPacket(packet);

        public bool RequestNewConfigurationFromInstrument() => Device.RequestNewConfigurationFromInstrument();

        public bool RequestNewCalibrationInformationFromInstrument() => Device.RequestNewCalibrationInformationFromInstrument();

        public bool RequestNewLoggerInformationFromInstrument() => Device.RequestNewLoggerInformationFromInstrument();

        public bool RequestNewSensorInformationFromInstrument() => Device.RequestNewSensorInformationFromInstrument();

        public bool RequestInstructionsFromInstrument() => Device.RequestNewInstructionTextFromInstrument();

        public bool RequestDownloadedDataFromInstrument() => Device.RequestDownloadedDataFromInstrument();

        public bool RequestLiveReading() => Device.RequestLiveReading();

        public bool RequestFactoryReset() => Device.SetInstrumentToFactoryDefaults();

        /// <summary>
        /// Closes the device; the connection stays usable and opens it again when next used.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                // Only the device object is released; subscribers to this connection's events stay
                // attached.
                _device?.Dispose();
                _device = null;
            }
        }
    }
}
