using LibUsbDotNet.Main;
using System;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
  /// <summary>
  /// Back end for DeviceTransport.Simulation. Open always succeeds and only stores the path.
  /// </summary>
  class TORLANOR_StainlessSteelMK2_USBIF_Simulation : TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.TORLANOR_StainlessSteelMK2_USBIF
  {
    private String _devicePath;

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
      throw new NotImplementedException();
    }

    public override Boolean GetString(out String destination, short langID, Byte stringNumber)
    {
      throw new NotImplementedException();
    }

    public override void OpenEndpoints()
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Like the base, this transfers nothing: the length is 0 and the code is not Success.
    /// </summary>
    public override ErrorCode Write(Byte[] source, int i, out Int32 transferLength)
    {
      transferLength = 0;
      return (ErrorCode)(-16355);
    }

    public override Int32 MaxPacketSize0
    {
      get { return 0; }
    }
    #endregion Rest of Public API
  }
}
