/*
 * Wraps one temperature logger reached over HID, WinUSB or a simulated transport, exposing its USB
 * descriptor strings as change-notifying properties and its report traffic as typed events. The
 * constructor picks the transport, reads the manufacturer, product, serial and firmware-version
 * strings, opens the endpoints, subscribes to incoming reports and asks for a live reading.
 * Outgoing commands go through SendPacket, which frames a packet's bytes into one full-size
 * report. Incoming reports return asynchronously through _device_DataReceived, which dispatches on
 * the type byte. The time-zone offset from the latest logger information packet is shared state
 * used when parsing later packets.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;

using LibUsbDotNet;
using LibUsbDotNet.Main;
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Calculations;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
    public class TORLANOR_ThermaDataLite : IDisposable, INotifyPropertyChanged
    {
        private string _serialNumber;
        private string _productDescription;
        private Version _firmwareVersion;
        private string _manufacturer;
        private TORLANOR_ThermaDataLite_USBIF _device;
        /// <summary>
        /// Offset handed to every packet parser that takes a time zone. It starts as
        /// TimeZoneHelper.Current and is replaced whenever a logger information packet (type 3)
        /// arrives, so packets parsed before that use the starting value.
        /// </summary>
        TimeSpan InstrumentTimeZone = TimeZoneHelper.Current;
        /// <summary>
        /// Each transport check runs only for its own enum value. A failed Open throws for
        /// devicePath, while an unrecognised transport leaves _device null and throws for transport
        /// at the end. Descriptor strings are read only when the device reports at least one
        /// language ID, and the first ID is used.
        /// </summary>
        public TORLANOR_ThermaDataLite(string devicePath, PropertyChangedEventHandler devicePropertyChanged, DeviceTransport transport)
        {
            if ((transport == DeviceTransport.HID) && (!TORLANORThermaDataLite_USBIF_HID.Open(devicePath, out _device)))
            {
                throw new ArgumentOutOfRangeException("devicePath");
            }
            if ((transport == DeviceTransport.WinUSB) && (!TORLANORThermaDataLite_USBIF_WINUSB.Open(devicePath, out _device)))
            {
                throw new ArgumentOutOfRangeException("devicePath");
            }
            if ((transport == DeviceTransport.Simulation) && (!TORLANORThermaDataLite_USBIF_Simulation.Open(devicePath, out _device)))
            {
                throw new ArgumentOutOfRangeException("devicePath");
            }
            if (_device == null)
            {
                throw new ArgumentOutOfRangeException("transport");
            }
            // Add the event handler 
            if (devicePropertyChanged != null)
            {
                // Subscribed before the descriptor strings are read, so the caller's handler also
                // receives PropertyChanged for each initial value that is successfully read.
                this.PropertyChanged += devicePropertyChanged;
            }

            short[] langs;
            _device.GetLangIDs(out langs);
            if (langs.Length > 0)
            {
                string result;
                if (_device.GetString(out result, langs[0], 1))
                {
                    Manufacturer = result;
                }
                if (_device.GetString(out result, langs[0], 2))
                {
                    ProductDescription = result;
                }
                if (_device.GetString(out result, langs[0], 3))
                {
                    SerialNumber = result;
                }
                Version resultVersion;
                // String index 170 is read as the firmware version. FirmwareVersion stays null if
                // that string is missing or Version.TryParse rejects it.
                if ((_device.GetString(out result, langs[0], 170)) && (Version.TryParse(result, out resultVersion)))
                {
                    FirmwareVersion = resultVersion;
                }
            }
            // Endpoints are opened and DataReceived is subscribed before RequestLiveReading, so
            // the live-temperature reply is routed through _device_DataReceived. The result of
            // that first request is ignored.
            _device.OpenEndpoints();
            _device.DataReceived += _device_DataReceived;
            RequestLiveReading();
        }


        /// <summary>
        /// Only reports whose first byte is 63, the same lead byte SendPacket writes, are handled,
        /// and PreviewBytes sees every such report before parsing. Byte 1 selects the packet type,
        /// and each parser is given the report with offset 1. Types 0, 6 and any value above 8 are
        /// only written to debug output.
        /// </summary>
        private void _device_DataReceived(object sender, TORLANOR_ThermaDataLite_USBIF.USBIF_DataReceivedEventArgs e)
        {
            if (e.source[0] == 63)
            {
                PreviewBytes?.Invoke(this, e.source);
                switch (e.source[1])
                {
                    case 1:
                        InstrumentConfigurationPacketReceived?.Invoke(this, new InstrumentConfigurationPacket(e.source, 1, InstrumentTimeZone));
                        break;
                    case 2:
                        InstrumentCalibrationPacketReceived?.Invoke(this, new InstrumentCalibrationPacket(e.source, 1));
                        break;
                    case 3:
                        var k = new InstrumentLoggerInformationPacket(e.source, 1);
                        // Updated before the event is raised, so handlers of this packet and all
                        // later parsed packets see the new offset.
                        InstrumentTimeZone = k.TimeZoneOffset;
                        InstrumentLoggerInformaionReceived?.Invoke(this, k);
                        break;
                    case 4:
                        InstrumentSensorInformationReceived?.Invoke(this, new SensorInformationPacket(e.source, 1, InstrumentTimeZone));
                        break;
                    case 5:
                        InstrumentLiveInformationReceived?.Invoke(this, new LiveTemperaturePacket(e.source, 1, InstrumentTimeZone));
                        break;
                    case 7:
                        InstrumentDownloadDataReceived?.Invoke(this, new DownloadedDataPacket(e.source, 1, InstrumentTimeZone));
                        break;
                    case 8:
                        InstrumentInstructionsReceived?.Invoke(this, new InstructionTextPacket(e.source, 1));
                        break;
                    default:
                        Debug.WriteLine("Unhandled Packet of type " + e.source[1]);
                        break;
                }
            }
        }


        /// <summary>
        /// Builds a production packet carrying manufacturer, product code and serial. It returns
        /// true only if the full report was written, which says nothing about whether the logger
        /// applied it.
        /// </summary>
        public bool SetFactorySettings(InstrumentManufacturerEnum manufacturer, TORLANORProductCode ProductCode, SerialNumber newSerial)
        {
            var command = new ProductionPacket();
            command.Manufacturer = manufacturer;
            command.ProductCode = ProductCode;
            command.SerialNumber = newSerial;
            return SendPacket(command);
        }

        public bool SetInstrumentToFactoryDefaults()
        {
            var command = new InstrumentFactoryDefaultsPacket();
            return SendPacket(command);
        }
        
        #region Physical Device USB events
        public event EventHandler<InstrumentConfigurationPacket> InstrumentConfigurationPacketReceived;
        public event EventHandler<InstrumentCalibrationPacket> InstrumentCalibrationPacketReceived;
        public event EventHandler<InstrumentLoggerInformationPacket> InstrumentLoggerInformaionReceived;
        public event EventHandler<SensorInformationPacket> InstrumentSensorInformationReceived;
        public event EventHandler<LiveTemperaturePacket> InstrumentLiveInformationReceived;
        public event EventHandler<DownloadedDataPacket> InstrumentDownloadDataReceived;
        public event EventHandler<InstructionTextPacket> InstrumentInstructionsReceived;
        
        /// <summary>
        /// Each Request method sends a RequestInformationPacket carrying the number of the packet
        /// type wanted. The answer arrives later through the matching event, and the bool reports
        /// only the write.
        /// </summary>
        public bool RequestLiveReading()
        {
            return SendPacket(new RequestInformationPacket((byte)LiveTemperaturePacket.PacketNo) { });
        }

        public event EventHandler<byte[]> PreviewBytes;


        /// <summary>
        /// Closing goes through the base Close, which reaches the transport's Dispose(bool)
        /// override. Clearing _device makes a second Dispose do nothing and makes the ForceRefresh
        /// methods throw.
        /// </summary>
        public void Dispose()
        {
            if (_device != null)
            {
                _device.Close();
                _device = null;
            }
        }
        #endregion
        
        #region Device USB property update events
        /// <summary>
        /// Gets the manufacturer.
        /// </summary>
        /// <value>The manufacturer.</value>
        public string Manufacturer
        {
            get { return _manufacturer; }
            set
            {
                _manufacturer = value;
                // Raised on every set, even when the value is unchanged; CallerMemberName supplies
                // the property name.
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Gets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber
        {
            get { return _serialNumber; }
            private set
            {
                _serialNumber = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the product ident string
        /// </summary>
        /// <value>The product ident string.</value>
        public string ProductDescription
        {
            get { return _productDescription; }
            private set
            {
                _productDescription = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <value>The firmware version.</value>
        public Version FirmwareVersion
        {
            get { return _firmwareVersion; }
            private set
            {
                _firmwareVersion = value;
                OnPropertyChanged();
            }
        }
        #endregion

        public bool RequestNewConfigurationFromInstrument()
        {
            return SendPacket(new RequestInformationPacket((byte)InstrumentConfigurationPacket.PacketNo) { });
        }

        public bool RequestEnterBootloader()
        {
            // Unlike the other requests, the type number here is a literal rather than a packet
            // class's PacketNo.
            return SendPacket(new RequestInformationPacket(223) { });
        }

        public bool RequestNewCalibrationInformationFromInstrument()
        {
            return SendPacket(new RequestInformationPacket((byte)InstrumentCalibrationPacket.PacketNo) { });
        }

        public bool RequestNewLoggerInformationFromInstrument()
        {
            return SendPacket(new RequestInformationPacket((byte)InstrumentLoggerInformationPacket.PacketNo) { });
        }

        public bool RequestNewSensorInformationFromInstrument()
        {
            return SendPacket(new RequestInformationPacket((byte)SensorInformationPacket.PacketNo) { });
        }

        public bool RequestNewInstructionTextFromInstrument()
        {
            return SendPacket(new RequestInformationPacket((byte)InstructionTextPacket.PacketNo) { });
        }

        public bool RequestDownloadedDataFromInstrument()
        {
            return SendPacket(new RequestInformationPacket((byte)DownloadedDataPacket.PacketNo) { });
        }

        /// <summary>
        /// The report is MaxPacketSize0 + 1 bytes: byte 0 is 63, the payload starts at byte 1, and
        /// unused bytes are left zero. For a packet size of 64 the buffer is 65 bytes, so a payload
        /// longer than 64 bytes makes Array.Copy throw ArgumentException. Success needs both
        /// ErrorCode.None and a transfer of exactly 65 bytes; a short write returns false.
        /// </summary>
        public bool SendPacket(PacketBase source)
        {
            byte[] buffer = new byte[_device.MaxPacketSize0 + 1];
            buffer[0] = 63;
            var payload = source.GetBytes();
            Array.Copy(payload, 0, buffer, 1, payload.Length);

            ErrorCode e;
            int o;
            try
            {
                // ObjectDisposedException and NullReferenceException thrown inside Write become
                // false; other exceptions propagate.
                e = _device.Write(buffer, 2000, out o);
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (NullReferenceException)
            {
                return false;
            }
            if (e != ErrorCode.None)
            {
                return false;
            }
            if ((o != _device.MaxPacketSize0 + 1))
            {
                return false;
            }
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Each ForceRefresh method rereads one descriptor string with the same index the
        /// constructor uses. The property keeps its old value and raises no change when the
        /// language list is empty or the read fails, and the method throws once the device has been
        /// disposed.
        /// </summary>
        public void ForceRefreshManufacturerString()
        {
            if (_device == null)
                throw new ArgumentNullException();
            short[] langs;
            _device.GetLangIDs(out langs);
            if (langs.Length > 0)
            {
                string result = string.Empty;
                if (_device.GetString(out result, langs[0], 1))
                {
                    Manufacturer = result;
                }
            }
        }

        public void ForceRefreshProductTypeString()
        {
            if (_device == null)
                throw new ArgumentNullException();
            short[] langs;
            _device.GetLangIDs(out langs);
            if (langs.Length > 0)
            {
                string result = string.Empty;
                if (_device.GetString(out result, langs[0], 2))
                {
                    ProductDescription = result;
                }
            }
        }

        public void ForceRefreshSerialNumberString()
        {
            if (_device == null)
                throw new ArgumentNullException();
            short[] langs;
            _device.GetLangIDs(out langs);
            if (langs.Length > 0)
            {
                string result = string.Empty;
                if (_device.GetString(out result, langs[0], 3))
                {
                    SerialNumber = result;
                }
            }
        }

        public void ForceRefreshFirmwareVersionString()
        {
            if (_device == null)
                throw new ArgumentNullException();
            short[] langs;
            _device.GetLangIDs(out langs);
            if (langs.Length > 0)
            {
                string result = string.Empty;
                Version resultVersion;
                if ((_device.GetString(out result, langs[0], 170)) && (Version.TryParse(result, out resultVersion)))
                {
                    FirmwareVersion = resultVersion;
                }
            }
        }
    }
}
