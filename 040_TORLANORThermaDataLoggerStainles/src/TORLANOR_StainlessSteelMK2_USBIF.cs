/*
 * Base for the transport back ends. GetLangIDs, GetString and OpenEndpoints throw
 * NotImplementedException unless overridden, while Write and MaxPacketSize0 fall back to no
 * transfer and a size of 0. Subclasses report incoming data by calling TriggerDataReceived, which
 * raises DataReceived.
 */
using System;
using LibUsbDotNet.Main;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol
{
  internal abstract class TORLANOR_StainlessSteelMK2_USBIF : IDisposable
  {
    #region Factory Methods
    /// <summary>
    /// Static, so subclasses hide rather than override it; this version always yields a null device
    /// and false.
    /// </summary>
    public static bool Open(String devicePath, out TORLANOR_StainlessSteelMK2_USBIF device)
    {
      // this is the default response
      device = null;
      return false;
    }
    #endregion Factory Methods

    #region Protected Ctor to stave off City Hackers
    protected TORLANOR_StainlessSteelMK2_USBIF()
    {
    }
    #endregion Protected Ctor to stave off City Hackers

    #region HID EventArgs classes
    public class USBIF_DataReceivedEventArgs : EventArgs
    {
      public Byte[] source;
      public int length;
    }
    #endregion HID EventArgs classes

    #region Destructor / Dispose pattern
    protected virtual void Dispose(Boolean disposing)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    public void Close()
    {
      this.Dispose();
    }
    #endregion Destructor / Dispose pattern

    #region Rest of Public API
    public virtual void GetLangIDs(out short[] langIDs)
    {
      throw new NotImplementedException();
    }

    public virtual Boolean GetString(out String destination, short langID, Byte stringNumber)
    {
      throw new NotImplementedException();
    }

    public virtual void OpenEndpoints()
    {
      throw new NotImplementedException();
    }

    public event EventHandler<USBIF_DataReceivedEventArgs> DataReceived;
    /// <summary>
    /// The raw buffer is passed on as is; the handler is copied before the null check so a
    /// concurrent unsubscribe cannot null it mid-call.
    /// </summary>
    internal void TriggerDataReceived(Byte[] value, Int32 length)
    {
      USBIF_DataReceivedEventArgs eventArgs = new USBIF_DataReceivedEventArgs();
      eventArgs.source = value;
      eventArgs.length = length;

      EventHandler<USBIF_DataReceivedEventArgs> handler = DataReceived;
      if (handler != null)
      {
        handler(this, eventArgs);
      }
    }

    /// <summary>
    /// Default transfers nothing: length 0 and a code that is not Success, so SendPacket returns
    /// false.
    /// </summary>
    public virtual ErrorCode Write(Byte[] source, int i, out Int32 transferLength)
    {
      transferLength = 0;
      return (ErrorCode)(-16355);
    }

    public virtual Int32 MaxPacketSize0
    {
      get { return 0; }
    }
    #endregion
  }
}
