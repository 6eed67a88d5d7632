/*
 * Fetches the instrument's trim settings and then its status over HID, and returns both in a
 * result object. DoWork subscribes two handlers, sends the trim request and polls until the trim
 * packet arrives, then does the same for status. Both waits share a five-second deadline counted
 * from the start of DoWork. A failed open or a timeout yields Succeeded false with a message and
 * null packets.
 */
using TORLANOR.ThermaDataLogger.FourChannel.Protocol;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using HidLibrary;
using System;
using System.ComponentModel;
using System.Threading;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
  internal class GetTrimOperation : MustInitialize<IHidDevice>, ICommsStateMachine<GetTrimOperation.GetTrimOperationReturnValue>
  {


    public GetTrimOperation(IHidDevice instrument) : base (instrument)
    {
      this.Device = instrument;
    }
    /// <summary>
    /// These fields are set by the handlers below and polled by DoWork; each stays null until its
    /// reply arrives.
    /// </summary>
    TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.TrimSettingsPacket trimSettings;
    TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InstrumentStatusPacket statusPacket;

    public IHidDevice Device { get; set; }

    public bool ShowCancelButton => true;
    public string OverrideTitleAs => "Getting instrument trim";

    /// <summary>
    ///   The type that is returned by this object.
    /// </summary>
    public Type returnType => typeof(GetTrimOperationReturnValue);

    public void Dispose()
    {
    }

    public void DoWork(object? sender, DoWorkEventArgs e)
    {
      // Both waits share this deadline: a trim reply that takes 4 s leaves only 1 s for the status
      // reply.
      DateTime timeoutAt = DateTime.Now + TimeSpan.FromSeconds(5);
      using TORLANOR4ChannelLogger logger = new TORLANOR4ChannelLogger(this.Device);
      logger.InstrumentStatusPacketReceived += Logger_InstrumentStatusPacketReceived;
      logger.TrimSettingsPacketReceived += Logger_TrimSettingsPacketReceived;

      // There is no catch here, so an exception leaves DoWork with e.Result unset. It then reaches
      // the BackgroundWorker's completion arguments as Error.
      try
      {
        if (!logger.TryOpenDevice())
        {
          e.Result =
            new GetTrimOperationReturnValue(false, "Failed opening device",
            null, null);
          return;
        }

        logger.RequestTrimSettingsPacket();

        {
          // Polls at about 1 ms intervals until the handler stores the packet or the deadline
          // passes. Progress reports 50 after this wait and 100 after the status wait.
          while (this.trimSettings == null)
          {
            Thread.Sleep(1);

            if (DateTime.Now > timeoutAt)
            {
              e.Result =
                new GetTrimOperationReturnValue(false, "Timed Out Getting TrimSettingsPacket",
                null, null);
              return;
            }

          }

          (sender as BackgroundWorker)?.ReportProgress(50);
        }
        logger.RequestStatus();

        {
          while (this.statusPacket == null)
          {
            Thread.Sleep(1);

            if (DateTime.Now > timeoutAt)
            {
              e.Result =
                new GetTrimOperationReturnValue(false, "Timed Out Getting StatusPacket",
                null, null);
              return;
            }

          }

          (sender as BackgroundWorker)?.ReportProgress(100);
        }

        // This line is reached only when both packets are present.
        e.Result = new GetTrimOperationReturnValue(true, null, this.trimSettings, this.statusPacket);

      } finally
      {
        // This finally block runs on every path, including the early returns, so both handlers are
        // always removed.
        logger.InstrumentStatusPacketReceived -= Logger_InstrumentStatusPacketReceived;
        logger.TrimSettingsPacketReceived -= Logger_TrimSettingsPacketReceived;

      }
    }

    private void Logger_InstrumentStatusPacketReceived(object sender, InstrumentStatusPacket e)
    {
      this.statusPacket = e;
    }

    private void Logger_TrimSettingsPacketReceived(object sender, TrimSettingsPacket e)
    {
      this.trimSettings = e;
    }

    /// <summary>
    /// This result is passed back in e.Result, and its packets are null whenever Succeeded is
    /// false.
    /// </summary>
    internal class GetTrimOperationReturnValue
    {
      private bool succeeded;
      private string failureText;
      private InstrumentStatusPacket statusPacket;
      private TrimSettingsPacket trimSettings;

      public GetTrimOperationReturnValue(bool Succeeded, string FailureText, 
        TrimSettingsPacket trimSettings, InstrumentStatusPacket statusPacket)
      {
        this.succeeded = Succeeded;
        this.failureText = FailureText;
        this.statusPacket = statusPacket;
        this.trimSettings = trimSettings;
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

      public TrimSettingsPacket TrimSettings => this.trimSettings;
      public InstrumentStatusPacket StatusPacket => this.statusPacket;
    }

  }
}
