using LibUsbDotNet.Main;
using System;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
  /// <summary>
  /// Back end for DeviceTransport.Simulation. Open always succeeds and only stores the path; the
  /// calls go to the simulated logger plugged in under that path (stubs/SimulatedUsbLoggers).
  /// </summary>
  class TORLANOR_StainlessSteelMK2_USBIF_Simulation : TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.TORLANOR_StainlessSteelMK2_USBIF
  {
    private String _devicePath;

    private SimulatedUsbLoggers.SimulatedUsbLogger Logger
    {
      get { return SimulatedUsbLoggers.SimulatedUsbLoggerRegistry.Find(_devicePath); }
    }

    #region Factory Methods
    public static Boolean Open(String devicePath, out TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.TORLANOR_StainlessSteelMK2_USBIF device)
    {
      TORLANOR_StainlessSteelMK2_USBIF_Simulation retInstance = new TORLANOR_StainlessSteelMK2_USBIF_Simulation();
      retInstance._devicePath = devicePath;
      device = retInstance;
      return true;
    }
    #endregion Factory Methods

    #region Destructor / Dispose pattern
    protected override void Dispose(Boolean disposing)
    {
      if (disposing && Logger != null)
        Logger.ReportReceived -= Logger_ReportReceived;
    }

    /// <summary>
    /// 'new' hides the base Dispose and Close. Calls made through a base-typed reference run the
    /// base versions, which still reach this Dispose(bool) override.
    /// </summary>
    public new void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    public new void Close()
    {
      this.Dispose();
    }
    #endregion Destructor / Dispose pattern

    #region Rest of Public API
    public override void GetLangIDs(out short[] langIDs)
    {
      langIDs = new short[] { 0x0409 };
    }

    public override Boolean GetString(out String destination, short langID, Byte stringNumber)
    {
      destination = string.Empty;
      return Logger != null && Logger.Strings.TryGetValue(stringNumber, out destination);
    }

    public override void OpenEndpoints()
    {
      if (Logger != null)
        Logger.ReportReceived += Logger_ReportReceived;
    }

    private void Logger_ReportReceived(Byte[] report)
    {
      TriggerDataReceived(report, report.Length);
    }

    /// <summary>
    /// With no logger plugged in under the path nothing is transferred: the length is 0 and the
    /// code is not Success.
    /// </summary>
    public override ErrorCode Write(Byte[] source, int i, out Int32 transferLength)
    {
      if (Logger != null && Logger.Write(source))
      {
        transferLength = source.Length;
        return ErrorCode.Success;
      }
      transferLength = 0;
      return (ErrorCode)(-16355);
    }

    public override Int32 MaxPacketSize0
    {
      get { return Logger != null ? Logger.MaxPacketSize : 0; }
    }
    #endregion Rest of Public API
  }
}
