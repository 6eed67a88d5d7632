/*
 * Sends per-input trim values to the instrument over HID in a single packet, without waiting for
 * any reply. DoWork reads a trim value from each of the four controls given to the constructor. It
 * fills the Celsius fields directly and the Fahrenheit fields scaled by 1.8, then sends the
 * packet. The result reports success with "Set OK" once the send returns, or failure with a
 * message; its two packet slots are always null.
 */
using TORLANOR.ThermaDataLogger.FourChannel.Protocol;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using HidLibrary;
using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
  internal class SetTrimOperation : MustInitialize<IHidDevice>, ICommsStateMachine<SetTrimOperation.SetTrimOperationReturnValue>
  {
    /// <summary>
    /// These are the four controls that supply trim values, one per input in order. DoWork reads
    /// their TrimValue, so a null control makes it throw, and the catch turns that into a failure
    /// result.
    /// </summary>
    ReadingTrim.ReadingTrimComboDropDown _input1 = null;
    ReadingTrim.ReadingTrimComboDropDown _input2 = null;
    ReadingTrim.ReadingTrimComboDropDown _input3 = null;
    ReadingTrim.ReadingTrimComboDropDown _input4 = null;

    public SetTrimOperation(IHidDevice instrument, ReadingTrim.ReadingTrimComboDropDown input1,
      ReadingTrim.ReadingTrimComboDropDown input2,
      ReadingTrim.ReadingTrimComboDropDown input3,
      ReadingTrim.ReadingTrimComboDropDown input4): base (instrument)
    {
      this.Device = instrument;

      this._input1 = input1;
      this._input2 = input2;
      this._input3 = input3;
      this._input4 = input4;

    }


    public IHidDevice Device { get; set; }
    public bool ShowCancelButton => true;
    public string OverrideTitleAs => "Setting instrument trim";

    /// <summary>
    ///   The type that is returned by this object.
    /// </summary>
    public Type returnType => typeof(SetTrimOperationReturnValue);


    public void Dispose()
    {
    }

    public void DoWork(object? sender, DoWorkEventArgs e)
    {
      DateTime timeoutAt = DateTime.Now + TimeSpan.FromSeconds(5);
      using TORLANOR4ChannelLogger logger = new TORLANOR4ChannelLogger(this.Device);
      try
      {
        if (!logger.TryOpenDevice())
        {
          e.Result =
            new SetTrimOperationReturnValue(false, "Failed opening device",
            null, null);
          return;
        }

       // The packet is built only after the device opens, so a failed open sends nothing.
       TrimSettingsPacket trimSettings = new TrimSettingsPacket();

       trimSettings.TrimSensorOneInC = this._input1.TrimValue;
       trimSettings.TrimSensorTwoInC = this._input2.TrimValue;
       trimSettings.TrimSensorThreeInC = this._input3.TrimValue;
       trimSettings.TrimSensorFourInC = this._input4.TrimValue;

       // The Fahrenheit trims are the Celsius values times 1.8 with no 32 added, which is the
       // conversion for an offset rather than an absolute temperature. For example, a trim of 0.5
       // becomes 0.9, and -1.0 becomes -1.8.
       trimSettings.TrimSensorOneInF = this._input1.TrimValue * 1.8m;
       trimSettings.TrimSensorTwoInF = this._input2.TrimValue * 1.8m;
       trimSettings.TrimSensorThreeInF = this._input3.TrimValue * 1.8m;
       trimSettings.TrimSensorFourInF = this._input4.TrimValue * 1.8m;

       logger.SendPacket(trimSettings);

       // Success here only means the send call returned; no acknowledgement or status is read
       // back.
       e.Result = new SetTrimOperationReturnValue(true, "Set OK", null, null);

      }catch(Exception fff)
      {
        // Any exception, including one from a null control, becomes a failure result carrying the
        // full exception text.
        e.Result = new SetTrimOperationReturnValue(false, "Caught Exception - " + fff.ToString(), null, null);
      }

      finally
      {
      }
    }

    /// <summary>
    /// Matches the shape of the trim-reading result but uses object-typed packet slots, which this
    /// operation never fills.
    /// </summary>
    internal class SetTrimOperationReturnValue
    {
      private bool succeeded;
      private string failureText;
      private object statusPacket;
      private object trimSettings;

      public SetTrimOperationReturnValue(bool Succeeded, string FailureText, object trimSettings, object statusPacket)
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

      public object TrimSettings => this.trimSettings;
      public object StatusPacket => this.statusPacket;
    }

  }
}
