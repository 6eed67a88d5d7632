/*
 * Wraps one logger behind a USB back end picked by the transport, keeps its descriptor strings as
 * notifying properties, and turns incoming reports into typed packet events. The constructor opens
 * the back end, attaches the caller's PropertyChanged handler, reads the strings, opens endpoints,
 * subscribes to DataReceived and asks for a live reading, in that order. Every request goes out
 * through SendPacket as one frame; replies come back asynchronously through
 * _hidStream_DataReceived and the matching event. InstrumentTimeZone is the one piece of state
 * shared between incoming packets.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using LibUsbDotNet.Main;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol
{
  public class TORLANOR_StainlessSteelMK2 : IDisposable, INotifyPropertyChanged
  {
    #region Backing Fields
    private String _serialNumber;
    private String _productDescription;
    private Version _firmwareVersion;
    private String _manufacturer;
    private TORLANOR_StainlessSteelMK2_USBIF _device;
    #endregion Backing Fields

    /// <summary>
    /// Starts from TimeZoneHelper.Current and is replaced each time a logger information packet
    /// (type 0x03) arrives. It is passed to the configuration, sensor, live and download packet
    /// parsers, so packets parsed before any 0x03 use the starting value.
    /// </summary>
    private TimeSpan InstrumentTimeZone = TORLANOR.ThermaDataLoggerMK1.Protocol.TimeZoneHelper.Current;
    #region Ctor & Supporting Methods
    public TORLANOR_StainlessSteelMK2(String devicePath, PropertyChangedEventHandler devicePropertyChanged, DeviceTransport transport)
    {
      // Only HID and Simulation create a back end; any other value leaves _device null and reaches
      // the "transport" exception below. A back end whose Open returns false raises the
      // "devicePath" exception instead.
      switch (transport)
      {
        case DeviceTransport.HID:
          if (!TORLANOR.ThermaDataLoggerMK1.Protocol.TORLANOR_StainlessSteelMK2_USBIF_HID.Open(devicePath, out _device))
            throw new ArgumentOutOfRangeException("devicePath");
          break;

        case DeviceTransport.Simulation:
          if (!TORLANOR.ThermaDataLoggerMK1.Protocol.TORLANOR_StainlessSteelMK2_USBIF_Simulation.Open(devicePath, out _device))
            throw new ArgumentOutOfRangeException("devicePath");
          break;

        default:
          break;
      }

      if (_device == null)
      {
        throw new ArgumentOutOfRangeException("transport");
      }

      // Attached before the string reads, so the property assignments below already raise
      // PropertyChanged to this handler.
      if (devicePropertyChanged != null)
        this.PropertyChanged += devicePropertyChanged;

      // Only the first language ID is used, and an empty list leaves all four properties null.
      // Strings 1, 2 and 3 fill manufacturer, product and serial; string 170 is kept only if
      // Version.TryParse accepts it, so "1.2.3" sets FirmwareVersion while "abc" leaves it null.
      short[] supportedLangIDs;
      _device.GetLangIDs(out supportedLangIDs);
      if (supportedLangIDs.Length >= 1)
      {
        String tempString;
        if (_device.GetString(out tempString, supportedLangIDs[0], 1))
          this.Manufacturer = tempString;
        if (_device.GetString(out tempString, supportedLangIDs[0], 2))
          this.ProductDescription = tempString;
        if (_device.GetString(out tempString, supportedLangIDs[0], 3))
          this.SerialNumber = tempString;
        Version tempVersion;
        if (_device.GetString(out tempString, supportedLangIDs[0], 170) && Version.TryParse(tempString, out tempVersion))
          this.FirmwareVersion = tempVersion;
      }

      // The result of RequestLiveReading is ignored, so a failed write does not fail construction;
      // the live reply arrives later through InstrumentLiveInformationReceived.
      _device.OpenEndpoints();
      _device.DataReceived += new EventHandler<TORLANOR_StainlessSteelMK2_USBIF.USBIF_DataReceivedEventArgs>(_hidStream_DataReceived);
      RequestLiveReading();
    }

    /// <summary>
    /// Byte 0 of the report must be 0x3F or the report is dropped with no event. Byte 1 picks the
    /// packet type, and each packet constructor gets the whole buffer with offset 1. e.length is
    /// not read.
    /// </summary>
    private void _hidStream_DataReceived(Object sender, TORLANOR_StainlessSteelMK2_USBIF.USBIF_DataReceivedEventArgs e)
    {
      if (e.source[0] == 0x3F)
      {
        // Preview receives the raw report, marker byte included, before any typed event and also
        // for types with no case.
        if (PreviewReadBytes != null)
          PreviewReadBytes(this, e.source);

        switch (e.source[1])
        {
          case 0x01:
            {
              InstrumentConfigurationPacketReceived?.Invoke(this,
                 new Packets.InstrumentConfigurationPacket(e.source, 1, InstrumentTimeZone));
              break;
            }
          case 0x02:
            {
              InstrumentCalibrationPacketReceived?.Invoke(this,
                 new Packets.InstrumentCalibrationPacket(e.source, 1));
              break;
            }
          case 0x03:
            {
              Packets.InstrumentLoggerInformationPacket iLIP = new Packets.InstrumentLoggerInformationPacket(e.source, 1);
              // The offset is stored before the event is raised, so handlers and every later
              // packet parse with the new time zone.
              InstrumentTimeZone = iLIP.TimeZoneOffset;
              InstrumentLoggerInformaionReceived?.Invoke(this, iLIP);
              break;
            }
          case 0x04:
            {
              InstrumentSensorInformationReceived?.Invoke(this,
                 new Packets.SensorInformationPacket(e.source, 1, InstrumentTimeZone));
              break;
            }
          case 0x05:
            {
              InstrumentLiveInformationReceived?.Invoke(this,
                 new Packets.LiveTemperaturePacket(e.source, 1, InstrumentTimeZone));
              break;
            }
          case 0x07:
            {
              InstrumentDownloadDataReceived?.Invoke(this,
                 new Packets.DownloadedDataPacket(e.source, 1, InstrumentTimeZone));
              break;
            }
          case 0x08:
            {
              InstrumentInstructionsReceived?.Invoke(this,
                 new Packets.InstructionTextPacket(e.source, 1));
              break;
            }
          // Types with no case, such as 0x06, raise no event and only reach debug output.
          default:
            {
              Debug.WriteLine("Unhandled Packet of type " + e.source[1]);
              break;
            }
        }
      }
    }
    #endregion Ctor & Supporting Methods

    #region Factory Functions

    public Boolean SetFactorySettings(Types.InstrumentManufacturerEnum manufacturer,
                                      Types.TORLANORProductCode ProductCode,
                                      Types.SerialNumber newSerial)
    {
      // Fills a ProductionPacket from the three arguments; true means only that the frame was
      // written in full.
      Packets.ProductionPacket pp = new Packets.ProductionPacket();
      pp.Manufacturer = manufacturer;
      pp.ProductCode = ProductCode;
      pp.SerialNumber = newSerial;
      return SendPacket(pp);
    }
    #endregion Factory Functions

    #region Other Public Methods
    public bool SetInstrumentToFactoryDefaults()
    {
      Packets.InstrumentFactoryDefaultsPacket ifdp = new Packets.InstrumentFactoryDefaultsPacket();
      return SendPacket(ifdp);
    }
    #region Instrument Data Received Events
    public event EventHandler<Packets.InstrumentConfigurationPacket> InstrumentConfigurationPacketReceived;
    public event EventHandler<Packets.InstrumentCalibrationPacket> InstrumentCalibrationPacketReceived;
    public event EventHandler<Packets.InstrumentLoggerInformationPacket> InstrumentLoggerInformaionReceived;
    public event EventHandler<Packets.SensorInformationPacket> InstrumentSensorInformationReceived;
    public event EventHandler<Packets.LiveTemperaturePacket> InstrumentLiveInformationReceived;
    public event EventHandler<Packets.DownloadedDataPacket> InstrumentDownloadDataReceived;
    public event EventHandler<Packets.InstructionTextPacket> InstrumentInstructionsReceived;
    #endregion Instrument Data Received Events

    /// <summary>
    /// Like each Request* method, sends a RequestInformationPacket carrying the PacketNo of the
    /// wanted packet. The reply is delivered later through the matching event; the return value
    /// reflects only the write.
    /// </summary>
    public bool RequestLiveReading()
    {
      return SendPacket(new Packets.RequestInformationPacket((Byte)Packets.LiveTemperaturePacket.PacketNo));
    }

    public event EventHandler<Byte[]> PreviewReadBytes;
    public event EventHandler<Byte[]> PreviewSentBytes;

    /// <summary>
    /// The back end is closed and the reference dropped, so a second Dispose does nothing and the
    /// ForceRefresh methods then throw ArgumentNullException.
    /// </summary>
    public void Dispose()
    {
      if (_device != null)
      {
        _device.Close();
        _device = null;
      }
    }
    #endregion Other Public Methods

    #region Public Properies
    /// <summary>
    /// Only Manufacturer has a public setter. All four properties raise PropertyChanged on every
    /// assignment, even when the value is unchanged.
    /// </summary>
    public String Manufacturer
    {
      get { return _manufacturer; }
      set
      {
        _manufacturer = value;
        OnPropertyChanged("Manufacturer");
      }
    }

    public String SerialNumber
    {
      get { return _serialNumber; }
      private set
      {
        _serialNumber = value;
        OnPropertyChanged("SerialNumber");
      }
    }

    public String ProductDescription
    {
      get { return _productDescription; }
      private set
      {
        _productDescription = value;
        OnPropertyChanged("ProductDescription");
      }
    }

    public Version FirmwareVersion
    {
      get { return _firmwareVersion; }
      private set
      {
        _firmwareVersion = value;
        OnPropertyChanged("FirmwareVersion");
      }
    }
    #endregion Public Properties

    #region Rest of Public API

    public bool RequestNewConfigurationFromInstrument()
    {
      return SendPacket(new Packets.RequestInformationPacket((Byte)Packets.InstrumentConfigurationPacket.PacketNo));
    }

    public bool RequestEnterBootloader()
    {
      // Sends the request byte 0xDF, which has no packet type handled in _hidStream_DataReceived.
      return SendPacket(new Packets.RequestInformationPacket(0xDF));
    }

    public bool RequestNewCalibrationInformationFromInstrument()
    {
      return SendPacket(new Packets.RequestInformationPacket((Byte)Packets.InstrumentCalibrationPacket.PacketNo));
    }

    public bool RequestNewLoggerInformationFromInstrument()
    {
      return SendPacket(new Packets.RequestInformationPacket((Byte)Packets.InstrumentLoggerInformationPacket.PacketNo));
    }

    public bool RequestNewSensorInformationFromInstrument()
    {
      return SendPacket(new Packets.RequestInformationPacket((Byte)Packets.SensorInformationPacket.PacketNo));
    }

    public bool RequestNewInstructionTextFromInstrument()
    {
      return SendPacket(new Packets.RequestInformationPacket((Byte)Packets.InstructionTextPacket.PacketNo));
    }

    public bool RequestDownloadedDataFromInstrument()
    {
      return SendPacket(new Packets.RequestInformationPacket((Byte)Packets.DownloadedDataPacket.PacketNo));
    }

    public bool RequestDownloadedBufferFromInstrument()
    {
      return SendPacket(new Packets.RequestInformationPacket((Byte)Packets.DownloadedBufferPacket.PacketNo));
    }

    /// <summary>
    /// Builds a frame of MaxPacketSize0 + 1 bytes with 0x3F at index 0 and the packet bytes from
    /// index 1, zero-padded. With a MaxPacketSize0 of 64 the frame is 65 bytes; packet bytes longer
    /// than MaxPacketSize0 make Array.Copy throw.
    /// </summary>
    public bool SendPacket(Packets.PacketBase source)
    {
      Byte[] newPacket = new Byte[_device.MaxPacketSize0 + 1];
      newPacket[0] = 0x3F;

      Byte[] packetBytes = source.GetBytes();

      // Preview gets the unframed packet bytes and is raised before the write, even when the write
      // then fails.
      if (PreviewSentBytes != null)
        PreviewSentBytes(this, packetBytes);

      Array.Copy(packetBytes, 0, newPacket, 1, packetBytes.Length);

      ErrorCode ec;
      try
      {
        // Success requires both ErrorCode.Success and a transferred length equal to the full
        // frame, so a partial write of 30 of 65 bytes returns false.
        ec = _device.Write(newPacket, 2000, out Int32 length);
        if (ec != ErrorCode.Success)
          return false;

        if (length != (_device.MaxPacketSize0 + 1))
          return false;
      }
      catch (ObjectDisposedException)
      {
        // Only ObjectDisposedException and NullReferenceException are turned into false; any other
        // exception from Write reaches the caller.
        return false;
      }
      catch (NullReferenceException)
      {
        // We have been informed of a race condition between Windows removing the offending device instance
        // and our attempt to write to it. Therefore, short circuting out of this method is the best option 
        return false;
      }
      return true;
    }
    #endregion Rest of Public API

    #region Property Change Notification Interface
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
      // The handler is copied first so that an unsubscribe on another thread between the check and
      // the call cannot leave a null to invoke.
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion Property Change Notification Interface

    #region Force Properties to Refresh
    /// <summary>
    /// Re-reads one descriptor string under the same rules as the constructor; a failed lookup
    /// leaves the property and its notification untouched.
    /// </summary>
    public void ForceRefreshManufacturerString()
    {
      if (_device == null)
        throw new ArgumentNullException();

      short[] supportedLangIDs;
      _device.GetLangIDs(out supportedLangIDs);
      if (supportedLangIDs.Length >= 1)
      {
        String tempString = string.Empty;
        if (_device.GetString(out tempString, supportedLangIDs[0], 1))
          this.Manufacturer = tempString;
      }
    }

    public void ForceRefreshProductTypeString()
    {
      if (_device == null)
        throw new ArgumentNullException();

      short[] supportedLangIDs;
      _device.GetLangIDs(out supportedLangIDs);
      if (supportedLangIDs.Length >= 1)
      {
        String tempString = string.Empty;
        if (_device.GetString(out tempString, supportedLangIDs[0], 2))
          this.ProductDescription = tempString;
      }
    }

    public void ForceRefreshSerialNumberString()
    {
      if (_device == null)
        throw new ArgumentNullException();

      short[] supportedLangIDs;
      _device.GetLangIDs(out supportedLangIDs);
      if (supportedLangIDs.Length >= 1)
      {
        String tempString = string.Empty;
        if (_device.GetString(out tempString, supportedLangIDs[0], 3))
          this.SerialNumber = tempString;
      }
    }

    public void ForceRefreshFirmwareVersionString()
    {
      if (_device == null)
        throw new ArgumentNullException();

      short[] supportedLangIDs;
      _device.GetLangIDs(out supportedLangIDs);
      if (supportedLangIDs.Length >= 1)
      {
        String tempString = string.Empty;
        Version tempVersion;
        if (_device.GetString(out tempString, supportedLangIDs[0], 170) && Version.TryParse(tempString, out tempVersion))
          this.FirmwareVersion = tempVersion;
      }
    }
    #endregion Force Properties to Refresh

    #region Control Logging Functions
    /// <summary>
    /// The SendPacket result is discarded, so callers cannot tell whether the command was written.
    /// </summary>
    public void SendStartCommand()
    {
      SendPacket(new Packets.StartLoggingPacket());
    }

    public void SendStopCommand()
    {
      SendPacket(new Packets.StopLoggingPacket());
    }
    #endregion Control Logging Functions
  }
}
