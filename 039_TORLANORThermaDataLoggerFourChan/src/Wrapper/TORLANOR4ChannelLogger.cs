using TORLANOR.ThermaDataLogger.FourChannel.Protocol;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using HidLibrary;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using IPacketBase = TORLANOR.ThermaDataLogger.FourChannel.Protocol.IPacketBase;

namespace TORLANOR.ThermaDataLogger.FourChannel.Wrapper
{
    public class TORLANOR4ChannelLogger : IDisposable, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Fields

        private string _serialNumber;
        private string _productDescription;
        private Version _firmwareVersion;
        private string _manufacturer;
        private IHidDevice theDevice;
        private readonly bool createdDevice;

        private ConcurrentQueue<byte[]> PacketsToSendToUI = new ConcurrentQueue<byte[]>();

        private Thread readPacket;
        private bool quitProcessThread;

        #endregion Fields

        #region Constructors

        public TORLANOR4ChannelLogger( IHidDevice device )
        {
            theDevice = device ?? throw new ArgumentNullException(nameof(device));
            createdDevice = false;

            readPacket = new Thread(ProcessPacketForUIThread);
            readPacket.Start();
        }

        public TORLANOR4ChannelLogger( string path )
        {
            theDevice = HidDevices.GetDevice(path);
            createdDevice = true;

            readPacket = new Thread(ProcessPacketForUIThread);
            readPacket.Start();
        }

        #endregion Constructors

        #region Methods

        public bool TryOpenDevice()
        {
            try
            {
                theDevice.OpenDevice();
                ForceRefreshManufacturerString();
                ForceRefreshFirmwareVersionString();
                ForceRefreshProductTypeString();
                ForceRefreshSerialNumberString();
                theDevice.Read(ReadDeviceCallback, 3000);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void ReadDeviceCallback( HidDeviceData data )
        {
            if (data.Status == HidDeviceData.ReadStatus.Success)
            {

                if (theDevice != null && theDevice.IsOpen)
                {
                    theDevice?.Read(ReadDeviceCallback, 3000);
                }

                PacketsToSendToUI.Enqueue(data.Data);
            }
            else if (data.Status == HidDeviceData.ReadStatus.WaitTimedOut && theDevice != null && theDevice.IsOpen)
            {
                theDevice?.Read(ReadDeviceCallback, 3000);
            }
#if DEBUG
            else
            {
                System.Diagnostics.Debug.WriteLine(data.Status.ToString());
            }
#endif
        }

        private void ProcessPacketForUI( byte[] Data )
        {
            if (Data[1] != 0)
            {
                PreviewBytes?.Invoke(this, Data);
            }

            try
            {
                switch ((PacketNumbers)Data[1])
                {
                    case PacketNumbers.InstrumentConfigurationPacket:
                        {
                            InstrumentConfigurationPacketReceived?.Invoke(this, new InstrumentConfigurationPacket(Data, 1));
                            break;
                        }
                    case PacketNumbers.InstrumentStatusPacket:
                        {

                            InstrumentStatusPacketReceived?.Invoke(this, new InstrumentStatusPacket(Data, 1));
                            break;
                        }
                    case PacketNumbers.AlarmSettingsPacket:
                        {

                            AlarmSettingsPacketReceived?.Invoke(this, new AlarmSettingsPacket(Data, 1));
                            break;
                        }
                    case PacketNumbers.SavedReadingsPacket:
                        {
                            SavedReadingsPacketReceived?.Invoke(this, new DataTransferPacket(Data, 1));
                            break;
                        }
                    case PacketNumbers.InstrumentFactoryConfiguration:
                        {
                            InstrumentFactoryConfigurationPacketReceived?.Invoke(this, new InstrumentFactoryConfiguration(Data, 1));
                            break;
                        }
                    case PacketNumbers.InputNames12Packet:
                        {
                            InputNames12PacketReceived?.Invoke(this, new InputNames12Packet(Data, 1));
                            break;
                        }
                    case PacketNumbers.TrimSettingsPacket:
                        {
                            TrimSettingsPacketReceived?.Invoke(this, new TrimSettingsPacket(Data, 1));
                            break;
                        }
                    case PacketNumbers.InputNames34Packet:
                        {
                            InputNames34PacketReceived?.Invoke(this, new InputNames34Packet(Data, 1));
                            break;
                        }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // Discard packet if wrong size.
            }
        }

        private void ProcessPacketForUIThread()
        {
            Thread.CurrentThread.Name = "4IL::ReadPacketsThread";

            while (!quitProcessThread)
            {
                if (PacketsToSendToUI.TryDequeue(out byte[] data))
                {
                    ProcessPacketForUI(data);
                }
                Thread.Sleep(0);
                Thread.Sleep(1);
            }
        }

        #endregion Methods

        #region IDisposable Members

        protected virtual void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (theDevice != null)
                {
                    theDevice.CloseDevice();
                    System.Reflection.PropertyInfo propertyInfo;
                    propertyInfo = theDevice.GetType().GetProperty("ReadHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    if (propertyInfo != null && propertyInfo.CanWrite)
                        propertyInfo.SetValue(theDevice, new IntPtr(-1), null);
                    propertyInfo = theDevice.GetType().GetProperty("WriteHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    if (propertyInfo != null && propertyInfo.CanWrite)
                        propertyInfo.SetValue(theDevice, new IntPtr(-1), null);

                    if (createdDevice)
                    {
                        theDevice.Dispose();
                        theDevice = null;
                    }
                }

                if (readPacket != null && readPacket.IsAlive)
                {
                    quitProcessThread = true;
                    readPacket.Join();
                    readPacket = null;
                }
            }
        }

        #endregion IDisposable Members

        #region Public Events

        public event EventHandler<byte[]> PreviewBytes;

        #endregion Public Events

        #region Public Methods

        public bool SendPacket( IPacketBase source )
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            byte[] data = new byte[126];
            data[0] = 0x3f;
            byte[] innerData = source.GetBytes();

            Array.Copy(innerData, 0, data, 1, innerData.Length);

            bool result;

            try
            {
                result = theDevice.Write(data, 2000);
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (NullReferenceException)
            {
                return false;
            }

            if (result == false)
            {
                return false;
            }
            return true;
        }

        #endregion Public Methods

        #region Public Properties

        public string Manufacturer
        {
            get
            {
                return _manufacturer;

            }
            set
            {
                _manufacturer = value;
                OnPropertyChanged();
            }
        }

        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            private set
            {
                _serialNumber = value;
                OnPropertyChanged();
            }
        }

        public string ProductDescription
        {
            get
            {
                return _productDescription;
            }
            private set
            {
                _productDescription = value;
                OnPropertyChanged();
            }
        }

        public Version FirmwareVersion
        {
            private set
            {
                _firmwareVersion = value;
                OnPropertyChanged();
            }
            get
            {
                return _firmwareVersion;
            }
        }

        #endregion Public Properties

        #region Events

        /// <summary>
        /// This event is raised any time an Instrument Configuration Packet is received.
        /// </summary>
        public event EventHandler<InstrumentConfigurationPacket> InstrumentConfigurationPacketReceived;
        public event EventHandler<InstrumentFactoryConfiguration> InstrumentFactoryConfigurationPacketReceived;
        /// <summary>
        /// This event is raised any time a Instrument Status Packet is received.
        /// </summary>
        public event EventHandler<InstrumentStatusPacket> InstrumentStatusPacketReceived;

        /// <summary>
        /// This event is raised any time a Saved Readings Packet is received.
        /// </summary>
        public event EventHandler<DataTransferPacket> SavedReadingsPacketReceived;

        public event EventHandler<AlarmSettingsPacket> AlarmSettingsPacketReceived;

        public event EventHandler<InputNames34Packet> InputNames34PacketReceived;

        public event EventHandler<InputNames12Packet> InputNames12PacketReceived;

        public event EventHandler<TrimSettingsPacket> TrimSettingsPacketReceived;
        #endregion Events

        #region Random Methods.

        /// <summary>
        ///		This forces a new 'Instrument Configuration' packet to be created and sent to us from the device.
        /// </summary>
        public void RequestNewConfigurationFromInstrument()
        {
            var Require = new RequestInformationPacket
            {
                PacketRequested = (uint)PacketNumbers.InstrumentConfigurationPacket
            };
            SendPacket(Require);
        }

        public void RequestSavedReadings()
        {
            var Require = new RequestInformationPacket
            {
                PacketRequested = (uint)PacketNumbers.SavedReadingsPacket
            };
            SendPacket(Require);
        }

        public void RequestInput12Names()
        {
            var Require = new RequestInformationPacket
            {
                PacketRequested = (uint)PacketNumbers.InputNames12Packet
            };
            SendPacket(Require);
        }

        public void RequestInput34Names()
        {
            var Require = new RequestInformationPacket
            {
                PacketRequested = (uint)PacketNumbers.InputNames34Packet
            };
            SendPacket(Require);
        }

        public void RequestEnterBootloader()
        {
            var request = new RequestInformationPacket { PacketRequested = 0xDF };
            SendPacket(request);
        }

        public void RequestNewSensorInformationFromInstrument()
        {
            var Require = new RequestInformationPacket
            {
                PacketRequested = (uint)PacketNumbers.AlarmSettingsPacket
            };
            SendPacket(Require);
        }

        /// <summary>
        /// Forces the Manuafacturer property to refresh from the device.
        /// </summary>
        public void ForceRefreshManufacturerString()
        {
            theDevice.ReadManufacturer(out byte[] data);
            Manufacturer = Encoding.Unicode.GetString(data).Trim('\0');

        }

        public void ForceRefreshProductTypeString()
        {
            theDevice.ReadProduct(out byte[] data);
            ProductDescription = Encoding.Unicode.GetString(data).Trim('\0');
        }

        public void ForceRefreshSerialNumberString()
        {
            theDevice.ReadSerialNumber(out byte[] data);
            SerialNumber = Encoding.Unicode.GetString(data).Trim('\0');
        }

        public void ForceRefreshFirmwareVersionString()
        {
            if (theDevice is IMockInstrument mockDeviceClass)
            {
                mockDeviceClass.ReadMockIndexedString(0xAA, out byte[] data);
                FirmwareVersion = new Version(Encoding.Unicode.GetString(data).Trim('\0'));
            }
            else
            {
                if (theDevice.ReadIndexedString(0xAA, out byte[] data))
                {
                    FirmwareVersion = new Version(Encoding.Unicode.GetString(data).Trim('\0'));
                }
            }
        }

        /// <summary>
        ///		This forces a new 'Factory Configuration' packet to be created and sent to us from the device.
        /// </summary>
        public void RequestFactoryConfig()
        {
            var Require = new RequestInformationPacket
            {
                PacketRequested = (uint)PacketNumbers.InstrumentFactoryConfiguration
            };
            SendPacket(Require);
        }

        /// <summary>
        ///		This forces a new 'Alarm Settings' packet to be created and sent to us from the device.
        /// </summary>
        public void RequestSensorConfig()
        {
            var Require = new RequestInformationPacket
            {
                PacketRequested = (uint)PacketNumbers.AlarmSettingsPacket
            };
            SendPacket(Require);
        }

        /// <summary>
        ///		This forces a new 'Trim Settings' packet to be created and sent to us from the device.
        /// </summary>
        public void RequestTrimSettingsPacket()
        {
            var Require = new RequestInformationPacket
            {
                PacketRequested = (uint)PacketNumbers.TrimSettingsPacket
            };
            SendPacket(Require);
        }

        public void RequestStatus()
        {
            var Require = new RequestInformationPacket
            {
                PacketRequested = (uint)PacketNumbers.InstrumentStatusPacket
            };
            SendPacket(Require);
        }

        public void RequestStart()
        {
            var Action = new ActionPacket(Protocol.Types.ActionPacketActionsEnum.StartSession, Protocol.Types.TemperatureReadingType.Celcius);
            SendPacket(Action);
        }

        public void RequestFactoryReset( TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types.TemperatureReadingType unitsToResetTo )
        {
            var Action = new ActionPacket(Protocol.Types.ActionPacketActionsEnum.FactoryReset, unitsToResetTo);
            SendPacket(Action);
        }

        public void RequestStop()
        {
            var Action = new ActionPacket(Protocol.Types.ActionPacketActionsEnum.Stop, Protocol.Types.TemperatureReadingType.Celcius);
            SendPacket(Action);
        }

        public string GetState()
        {
            if (theDevice is IMockInstrument mockDeviceClass)
            {
                return mockDeviceClass.GetState();
            }
            return string.Empty;
        }

        public void SetState( string source )
        {
            if (theDevice is IMockInstrument mockDeviceClass)
            {
                mockDeviceClass.SetState(source);
            }
        }

        public void GenerateFortnightLog()
        {
            if (theDevice is IMockInstrument mockDeviceClass)
            {
                mockDeviceClass.GenerateFortnightLog();
            }
        }

        public bool IsMock()
        {
            return theDevice is IMockInstrument;
        }
        #endregion Random Methods.
    }
}
