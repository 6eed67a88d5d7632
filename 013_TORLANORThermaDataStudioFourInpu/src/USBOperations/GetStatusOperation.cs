/*
 * Reads the instrument's configuration, status, alarm settings and the names of all four inputs
 * over HID, and returns them together in one result object for a BackgroundWorker. DoWork wraps
 * the device, subscribes five handlers, then sends one request at a time. After each request it
 * polls until the matching handler has stored its packet in a field. All five waits share one
 * five-second deadline counted from the start of DoWork, so a slow early reply leaves less time
 * for the later ones. Any failure yields a result with Succeeded false, a message, and every
 * packet null.
 */
using TORLANOR.ThermaDataLogger.FourChannel.Protocol;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using HidLibrary;
using System;
using System.ComponentModel;
using System.Threading;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
  internal class GetStatusOperation : MustInitialize<IHidDevice>, ICommsStateMachine<GetStatusOperation.GetStatusOperationReturnValue>
  {
    /// <summary>
    /// Each of these five fields is written by its event handler below and read by the polling
    /// loops in DoWork. Null means the matching reply has not arrived yet.
    /// </summary>
    TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InputNames12Packet inputNames12;
    TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InputNames34Packet inputNames34;
    TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InstrumentStatusPacket statusPacket;
    TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InstrumentConfigurationPacket instrumentConfig;
    TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.AlarmSettingsPacket sensorPacket = null;

    public GetStatusOperation(IHidDevice instrument): base (instrument)
    {
      this.Device = instrument;
    }

    public IHidDevice Device { get; set; }
    public bool ShowCancelButton => true;
    public string OverrideTitleAs => "Getting instrument status";

    /// <summary>
    ///   The type that is returned by this object.
    /// </summary>
    public Type returnType => typeof(GetStatusOperationReturnValue);

    public void Dispose()
    {
    }

    public void DoWork(object? sender, DoWorkEventArgs e)
    {
      // There is one deadline for the whole sequence, not one per request. If the configuration
      // reply takes 4.9 s, the remaining four replies must all arrive within the last 0.1 s.
      DateTime timeoutAt = DateTime.Now + TimeSpan.FromSeconds(5);
      using TORLANOR4ChannelLogger logger = new TORLANOR4ChannelLogger(this.Device);

      // The handlers are attached before the device is opened and before any request is sent, so
      // they are in place before any reply can be raised.
      logger.InstrumentConfigurationPacketReceived += Logger_InstrumentConfigurationPacketReceived;
      logger.InstrumentStatusPacketReceived += Logger_InstrumentStatusPacketReceived;
      logger.AlarmSettingsPacketReceived += Logger_SensorConfigurationPacketReceived;
      logger.InputNames12PacketReceived += Logger_Input12NamesPacketReceived;
      logger.InputNames34PacketReceived += Logger_Input34NamesPacketReceived;

      try
      {


        try
        {
          // On an open failure the result carries only the message; no request has been sent yet.
          if (!logger.TryOpenDevice())
          {
            e.Result =
              new GetStatusOperationReturnValue(false, "Failed opening device",
              null, null, null, null, null);
            return;
          }

          // Requests go out strictly one after another, and each waits for its own reply before
          // the next is sent. Progress moves to 33, 66, 80, 80 and 100 as the steps complete.
          logger.RequestNewConfigurationFromInstrument();

          {
            // Polls at about 1 ms intervals. The loop ends when the configuration handler has
            // stored a packet, or when the shared deadline passes.
            while (this.instrumentConfig == null)
            {
              Thread.Sleep(1);

              if (DateTime.Now > timeoutAt)
              {
                e.Result =
                  new GetStatusOperationReturnValue(false, "Timed Out Getting NewConfigurationPacket",
                  null, null, null, null, null);
                return;
              }

            }

            (sender as BackgroundWorker)?.ReportProgress(33);
          }

          logger.RequestStatus();

          {
            while (this.statusPacket == null)
            {
              Thread.Sleep(1);

              if (DateTime.Now > timeoutAt)
              {
                e.Result =
                  new GetStatusOperationReturnValue(false, "Timed Out Getting StatusPacket",
                  null, null, null, null, null);
                return;
              }

            }

            (sender as BackgroundWorker)?.ReportProgress(66);
          }

          // The alarm settings reply is stored in sensorPacket by
          // Logger_SensorConfigurationPacketReceived.
          logger.RequestSensorConfig();

          {
            while (this.sensorPacket == null)
            {
              Thread.Sleep(1);

              if (DateTime.Now > timeoutAt)
              {
                e.Result =
                  new GetStatusOperationReturnValue(false, "Timed Out Getting SensorConfig",
                  null, null, null, null, null);
                return;
              }
            }

            (sender as BackgroundWorker)?.ReportProgress(80);
          }


          // Progress stays at 80 after this step, because the alarm settings step also reported
          // 80.
          logger.RequestInput12Names();

          {
            while (this.inputNames12 == null)
            {
              Thread.Sleep(1);

              if (DateTime.Now > timeoutAt)
              {
                e.Result =
                  new GetStatusOperationReturnValue(false, "Timed Out Getting InputNames 12",
                  null, null, null, null, null);
                return;
              }
            }

            (sender as BackgroundWorker)?.ReportProgress(80);
          }


          logger.RequestInput34Names();

            {
              while (this.inputNames34 == null)
              {
                Thread.Sleep(1);

                if (DateTime.Now > timeoutAt)
                {
                  e.Result =
                    new GetStatusOperationReturnValue(false, "Timed Out Getting InputNames 34",
                    null, null, null, null, null);
                  return;
                }
              }

              (sender as BackgroundWorker)?.ReportProgress(100);
            }



          // This line is reached only when all five fields are non-null, so a successful result
          // never holds a null packet.
          e.Result = new GetStatusOperationReturnValue(true, null, 
            this.instrumentConfig, this.statusPacket, this.sensorPacket, 
            this.inputNames12, this.inputNames34);

        }
        catch (Exception fffd)
        {
          (sender as BackgroundWorker)?.ReportProgress(100);
          // Exceptions from opening, requesting or waiting become a failure result that includes
          // the full exception string. The worker therefore completes normally, with the error
          // text inside e.Result.
          e.Result = new GetStatusOperationReturnValue(false, "Caught Exception: " + fffd.ToString(), null, null, null, null, null);

        }
      } finally
      {
        // The handlers are detached on every path, including the early returns. This happens
        // before the using declaration disposes the logger at the end of the method.
        logger.InputNames12PacketReceived -= Logger_Input12NamesPacketReceived;
        logger.InputNames34PacketReceived -= Logger_Input34NamesPacketReceived;
        logger.InstrumentConfigurationPacketReceived -= Logger_InstrumentConfigurationPacketReceived;
        logger.InstrumentStatusPacketReceived -= Logger_InstrumentStatusPacketReceived;
        logger.AlarmSettingsPacketReceived -= Logger_SensorConfigurationPacketReceived;

      }
    }

    /// <summary>
    /// Each handler only stores the packet it received, so a later reply of the same type
    /// overwrites the earlier one.
    /// </summary>
    private void Logger_Input12NamesPacketReceived(object sender, InputNames12Packet e)
    {
      this.inputNames12 = e;
    }

    private void Logger_Input34NamesPacketReceived(object sender, InputNames34Packet e)
    {
      this.inputNames34 = e;
    }

    private void Logger_SensorConfigurationPacketReceived(object sender, AlarmSettingsPacket e)
    {
      this.sensorPacket = e;
    }

    private void Logger_InstrumentStatusPacketReceived(object sender, InstrumentStatusPacket e)
    {
      this.statusPacket = e;
    }

    private void Logger_InstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
    {
      this.instrumentConfig = e;
    }

    /// <summary>
    /// This immutable result travels back through DoWorkEventArgs.Result. Check Succeeded first: on
    /// failure all packets are null, and on success FailureText is null.
    /// </summary>
    internal class GetStatusOperationReturnValue
    {
      private bool succeeded;
      private string failureText;
      private InstrumentConfigurationPacket instrumentConfig;
      private InstrumentStatusPacket statusPacket;
      private AlarmSettingsPacket sensorPacket;
      private InputNames12Packet inputNames12;
      private InputNames34Packet inputNames34;

      public GetStatusOperationReturnValue(bool Succeeded, string FailureText, 
        InstrumentConfigurationPacket instrumentConfig, InstrumentStatusPacket statusPacket,
        AlarmSettingsPacket sensorPacket, InputNames12Packet inputNames12, InputNames34Packet inputNames34)
      {
        this.succeeded = Succeeded;
        this.failureText = FailureText;
        this.instrumentConfig = instrumentConfig;
        this.statusPacket = statusPacket;
        this.sensorPacket = sensorPacket;
        this.inputNames12 = inputNames12;
        this.inputNames34 = inputNames34;
      }

      public bool Succeeded
      {
        get
        {
          return this.succeeded;
        }
      }

      public string FailureText
      {
        get
        {
          return this.failureText;
        }
      }

      public InstrumentConfigurationPacket InstrumentConfig => this.instrumentConfig;
      public InstrumentStatusPacket StatusPacket => this.statusPacket;
      public AlarmSettingsPacket SensorPacket => this.sensorPacket;
      public InputNames12Packet InputNames12 => this.inputNames12;
      public InputNames34Packet InputNames34 => this.inputNames34;
    }

  }
}
