using System;
using System.ComponentModel;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataStudio.Logging;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// One Stainless Steel Pro found on the USB, as handed to the host. The protocol object for its
    /// device path is built by Open (or by the first request) and released by Dispose, so the same
    /// connection is opened again by the next support object. The transport is HID unless the
    /// THERMADATA_USB_TRANSPORT setting names another (Simulation).
    /// </summary>
    internal class ConnectedStainlessSteelProLogger : ILoggerConnection, IDisposable
    {
        public const string TransportSetting = TORLANOR.ThermaDataStudio.UsbDeviceList.TransportSetting;

        private readonly string _devicePath;
        private readonly IDiagnosticsLogger _diagnostics;
        private readonly object _lock = new object();
        private TORLANOR_StainlessSteelMK2 _device;
        private string _displayName = "Stainless Steel Pro";

        public ConnectedStainlessSteelProLogger(string devicePath, IDiagnosticsLogger diagnostics)
        {
            _devicePath = devicePath;
            _diagnostics = diagnostics;
        }

        public string ConnectionID => _devicePath;

        public string DisplayName => _displayName;

        public string SerialNumber { get; private set; } = string.Empty;

        public Version FirmwareVersion { get; private set; }

        public bool IsOpen
        {
            get { lock (_lock) return _device != null; }
        }

        public static DeviceTransport Transport
        {
            get
            {
                DeviceTransport transport;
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
            lock (_lock)
            {
                if (_device != null)
                {
                    return;
                }
                TORLANOR_StainlessSteelMK2 device;
                try
                {
                    device = new TORLANOR_StainlessSteelMK2(_devicePath, null, Transport);
                }
                catch (Exception e)
                {
                    _diagnostics?.Error("Unable to open " + _devicePath + ": " + e.Message);
                    throw;
                }
                device.InstrumentConfigurationPacketReceived += (s, p) => InstrumentConfigurationPacketReceived?.Invoke(this, p);
                device.InstrumentCalibrationPacketReceived += (s, p) => InstrumentCalibrationPacketReceived?.Invoke(this, p);
                device.InstrumentLoggerInformaionReceived += (s, p) => InstrumentLoggerInformaionReceived?.Invoke(this, p);
                device.InstrumentSensorInformationReceived += (s, p) => InstrumentSensorInformationReceived?.Invoke(this, p);
                device.InstrumentLiveInformationReceived += (s, p) => InstrumentLiveInformationReceived?.Invoke(this, p);
                device.InstrumentDownloadDataReceived += (s, p) => InstrumentDownloadDataReceived?.Invoke(this, p);
                device.InstrumentInstructionsReceived += (s, p) => InstrumentInstructionsReceived?.Invoke(this, p);
                FirmwareVersion = device.FirmwareVersion;
                SerialNumber = device.SerialNumber ?? string.Empty;
                _displayName = string.IsNullOrEmpty(device.SerialNumber) ? _displayName : (device.ProductDescription + " " + device.SerialNumber).Trim();
                _device = device;
            }
        }

        private TORLANOR_StainlessSteelMK2 Device
        {
            get
            {
                Open();
                return _device;
            }
        }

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
        /// Sends the start command (0x0A). The start packet carries no options, so the flag changes
        /// nothing on the wire.
        /// </summary>
        public void RequestInstrumentStarts(bool withDelay) => Device.SendStartCommand();

        /// <summary>Sends the stop command (0x0B).</summary>
        public void RequestInstrumentStops() => Device.SendStopCommand();

        /// <summary>
        /// Closes the device; the connection stays usable and opens it again when next used.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                _device?.Dispose();
                _device = null;
            }
        }
    }
}
