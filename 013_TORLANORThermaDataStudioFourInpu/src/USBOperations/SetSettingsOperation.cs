/*
 * Writes a set of logger settings to the instrument over HID and returns the instrument's status
 * packet afterwards. DoWork stops the instrument, then builds and sends four packets in order,
 * pausing between sends: configuration, alarm limits, names of inputs 1 and 2, and names of inputs
 * 3 and 4. It then requests status, sends the request up to twice more, and waits until the
 * handler stores a reply. The result is the bare status packet. If opening fails, the wait times
 * out, or an exception occurs, DoWork returns without setting e.Result, so the caller receives
 * null.
 */
using TORLANOR.ThermaDataLogger.FourChannel.Protocol;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using HidLibrary;
using System;
using System.ComponentModel;
using System.Threading;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
  internal class SetSettingsOperation : MustInitialize<IHidDevice>, ICommsStateMachine<InstrumentStatusPacket>
  {
    /// <summary>
    /// Written by the handler at the bottom and polled at the end of DoWork; it stays null until a
    /// status reply arrives.
    /// </summary>
    TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InstrumentStatusPacket statusPacket;

    /// <summary>
    /// settingsToSet must supply at least four Sensors entries, because DoWork indexes positions 0
    /// to 3 directly.
    /// </summary>
    public SetSettingsOperation(ILoggerSettings2 settingsToSet, IHidDevice instrument): base(instrument)
    {
      this.Device = instrument;
      this.Settings = settingsToSet;
    }

    private ILoggerSettings2 Settings { get; set; }
    public IHidDevice Device { get; set; }
    public bool ShowCancelButton => true;

    public string OverrideTitleAs => "Sending Settings to Instrument";

    /// <summary>
    ///   The type that is returned by this object.
    /// </summary>
    public Type returnType => typeof(InstrumentStatusPacket);

    public void Dispose()
    {
    }

    public void DoWork(object? sender, DoWorkEventArgs e)
    {
      // This deadline covers the whole method, not just the final wait. It includes the roughly
      // 410 ms of pauses and all sends before the status request.
      DateTime timeoutAt = DateTime.Now + TimeSpan.FromSeconds(5);
      using TORLANOR4ChannelLogger logger = new TORLANOR4ChannelLogger(this.Device);

      logger.InstrumentStatusPacketReceived += Logger_InstrumentStatusPacketReceived;

      try
      {


        try
        {
          // Returning here leaves e.Result unset, and no progress is reported.
          if (!logger.TryOpenDevice())
          {
            return;
          }

          // The instrument is stopped before any new configuration is sent, and a 10 ms pause
          // follows the stop request.
          logger.RequestStop();

          System.Threading.Thread.Sleep(10);

          // The flags start from None and each enabled option is ORed in, so every option not set
          // in Settings stays cleared.
          InstrumentConfigurationPacket instrumentConfiguration =
            new InstrumentConfigurationPacket()
            {
              DelayStartBy = this.Settings.StartDelay,
              InstrumentConfiguration = InstrumentConfigEnums.None
            };

          if (this.Settings.EnableSounder) instrumentConfiguration.InstrumentConfiguration |= InstrumentConfigEnums.Sounder;
          if (this.Settings.Sensors[0].InputEnabled) instrumentConfiguration.InstrumentConfiguration |= InstrumentConfigEnums.Input1Enabled;
          if (this.Settings.Sensors[1].InputEnabled) instrumentConfiguration.InstrumentConfiguration |= InstrumentConfigEnums.Input2Enabled;
          if (this.Settings.Sensors[2].InputEnabled) instrumentConfiguration.InstrumentConfiguration |= InstrumentConfigEnums.Input3Enabled;
          if (this.Settings.Sensors[3].InputEnabled) instrumentConfiguration.InstrumentConfiguration |= InstrumentConfigEnums.Input4Enabled;
          if (this.Settings.MultipleLogsAllowed) instrumentConfiguration.InstrumentConfiguration |= InstrumentConfigEnums.RepeatableLog;

          
          // Only Fahrenheit sets the DegreesF flag; any other display unit leaves it clear.
          if (this.Settings.DisplayUnitsForTemperature == ReadingValueUnitsOrSpecialEnum.DegreeFahrenheit)
            instrumentConfiguration.InstrumentConfiguration |= InstrumentConfigEnums.DegreesF;

          
          instrumentConfiguration.InstrumentName = this.Settings.InstrumentName;
          instrumentConfiguration.LogInterval = this.Settings.IntervalBetweenReadings;
          instrumentConfiguration.LogStartAutomaticallyAt = this.Settings.LogStartsAutomaticallyAt.ToNullableDateTime();
          instrumentConfiguration.LogStopsAutomaticallyAt = this.Settings.LogStopsAutomaticallyAt.ToNullableDateTime();
          instrumentConfiguration.NumberOfReadingsToStopAfter = (ushort)this.Settings.StopAfterXReadings;
          instrumentConfiguration.StartMode = this.Settings.StartMode.ToStartOptionsEnum();
          instrumentConfiguration.StopMode = this.Settings.StopMode.ToStopOptionsEnum();
          // DateTime.Now minus DateTime.UtcNow gives the local UTC offset as a TimeSpan, for
          // example +01:00 in a zone one hour ahead of UTC. The helper converts that offset, and
          // the result is narrowed to sbyte.
          instrumentConfiguration.TimeZoneOffset = (sbyte)TimeZoneOffsetHelper.FromTimeSpan(DateTime.Now - 
            DateTime.UtcNow);

          logger.SendPacket(instrumentConfiguration);

          // A 100 ms pause follows each send. The progress calls cast sender directly, so sender
          // must be a BackgroundWorker. Otherwise the cast throws, and the catch below ends the
          // work with no result.
          System.Threading.Thread.Sleep(100);
          ((BackgroundWorker)sender).ReportProgress(25);

          // The alarm flags are built the same way as the configuration flags: start from None,
          // then OR in each enabled high and low limit per input.
          AlarmSettingsPacket sensorConfiguration = new AlarmSettingsPacket()
          {
            SensorConfiguration = SensorConfigurationEnums.None
          };

          
          if (this.Settings.Sensors[0].HighAlarmEnabled) sensorConfiguration.SensorConfiguration |= SensorConfigurationEnums.Input1HighLimit;
          if (this.Settings.Sensors[1].HighAlarmEnabled) sensorConfiguration.SensorConfiguration |= SensorConfigurationEnums.Input2HighLimit;
          if (this.Settings.Sensors[2].HighAlarmEnabled) sensorConfiguration.SensorConfiguration |= SensorConfigurationEnums.Input3HighLimit;
          if (this.Settings.Sensors[3].HighAlarmEnabled) sensorConfiguration.SensorConfiguration |= SensorConfigurationEnums.Input4HighLimit;

          if (this.Settings.Sensors[0].LowAlarmEnabled) sensorConfiguration.SensorConfiguration |= SensorConfigurationEnums.Input1LowLimit;
          if (this.Settings.Sensors[1].LowAlarmEnabled) sensorConfiguration.SensorConfiguration |= SensorConfigurationEnums.Input2LowLimit;
          if (this.Settings.Sensors[2].LowAlarmEnabled) sensorConfiguration.SensorConfiguration |= SensorConfigurationEnums.Input3LowLimit;
          if (this.Settings.Sensors[3].LowAlarmEnabled) sensorConfiguration.SensorConfiguration |= SensorConfigurationEnums.Input4LowLimit;

          // Each limit is sent twice, once as Celsius storage and once as Fahrenheit storage. Both
          // sets of fields are filled whichever display unit was chosen above.
          sensorConfiguration.HighLimitSensorOneInC = this.Settings.Sensors[0].HighLimit.ToTemperatureStorageInC();
          sensorConfiguration.HighLimitSensorTwoInC = this.Settings.Sensors[1].HighLimit.ToTemperatureStorageInC();
          sensorConfiguration.HighLimitSensorThreeInC = this.Settings.Sensors[2].HighLimit.ToTemperatureStorageInC();
          sensorConfiguration.HighLimitSensorFourInC = this.Settings.Sensors[3].HighLimit.ToTemperatureStorageInC();


          
          
          sensorConfiguration.LowLimitSensorOneInC = this.Settings.Sensors[0].LowLimit.ToTemperatureStorageInC();
          sensorConfiguration.LowLimitSensorTwoInC = this.Settings.Sensors[1].LowLimit.ToTemperatureStorageInC();
          sensorConfiguration.LowLimitSensorThreeInC = this.Settings.Sensors[2].LowLimit.ToTemperatureStorageInC();
          sensorConfiguration.LowLimitSensorFourInC = this.Settings.Sensors[3].LowLimit.ToTemperatureStorageInC();

          sensorConfiguration.HighLimitSensorOneInF = this.Settings.Sensors[0].HighLimit.ToTemperatureStorageInF();
          sensorConfiguration.HighLimitSensorTwoInF = this.Settings.Sensors[1].HighLimit.ToTemperatureStorageInF();
          sensorConfiguration.HighLimitSensorThreeInF = this.Settings.Sensors[2].HighLimit.ToTemperatureStorageInF();
          sensorConfiguration.HighLimitSensorFourInF = this.Settings.Sensors[3].HighLimit.ToTemperatureStorageInF();

          sensorConfiguration.LowLimitSensorOneInF = this.Settings.Sensors[0].LowLimit.ToTemperatureStorageInF();
          sensorConfiguration.LowLimitSensorTwoInF = this.Settings.Sensors[1].LowLimit.ToTemperatureStorageInF();
          sensorConfiguration.LowLimitSensorThreeInF = this.Settings.Sensors[2].LowLimit.ToTemperatureStorageInF();
          sensorConfiguration.LowLimitSensorFourInF = this.Settings.Sensors[3].LowLimit.ToTemperatureStorageInF();

          logger.SendPacket(sensorConfiguration);

          System.Threading.Thread.Sleep(100);
          ((BackgroundWorker)sender).ReportProgress(50);


          // Input names travel two per packet: inputs 1 and 2 here, and inputs 3 and 4 in the next
          // packet.
          InputNames12Packet twelvePacket = new InputNames12Packet()
          {
            Input1Name = this.Settings.Sensors[0].SensorName,
            Input2Name = this.Settings.Sensors[1].SensorName
          };

          logger.SendPacket(twelvePacket);

          System.Threading.Thread.Sleep(100);


          InputNames34Packet thirtyfourPacket = new InputNames34Packet()
          {
            Input3Name = this.Settings.Sensors[2].SensorName,
            Input4Name = this.Settings.Sensors[3].SensorName
          };

          logger.SendPacket(thirtyfourPacket);
          ((BackgroundWorker)sender).ReportProgress(75);

          System.Threading.Thread.Sleep(100);

          DateTime failAt = DateTime.Now + TimeSpan.FromSeconds(3);

          // Time to wait for instrument status packets before trying to get them again 
          DateTime resentRequestAtOne = DateTime.Now + TimeSpan.FromSeconds(1);//Couple of seconds to wait for a return
          // The retry points are fixed here, after all sends. The first status request goes out
          // just below; a resend follows about 1 s later and another about 2 s later, provided the
          // overall deadline has not yet passed.
          DateTime resentRequestAtTwo = DateTime.Now + TimeSpan.FromSeconds(2);//Couple of seconds to wait for a return

          // Each flag lets its resend fire only once. Without it, every poll after the retry time
          // would send another request.
          bool RetryStatusOne = false;
          bool RetryStatusTwo = false;
          
          // Request status so that we know if configuration has "stuck"
          logger.RequestStatus();
          
          // Worked timing: if DoWork starts at t and the request goes out near t+0.5 s, resends
          // happen near t+1.5 s and t+2.5 s, and waiting stops at t+5 s. The two retry checks are
          // independent, so after a long stall both can fire in the same pass.
          while (statusPacket == null)
          {
            Thread.Sleep(1);
            if (DateTime.Now > timeoutAt)
            {
              // A timeout returns without a result and skips the final progress report.
              return;
            }

            if (DateTime.Now > resentRequestAtOne)
            {
              if (!RetryStatusOne)
              {
                RetryStatusOne = true;
                logger.RequestStatus();
              }
            }
            if (DateTime.Now > resentRequestAtTwo)
            {
              if (!RetryStatusTwo)
              {
                RetryStatusTwo = true;
                logger.RequestStatus();
              }
            }
          }

          // The raw status packet is the result. A null result means no status arrived or an
          // earlier step failed.
          e.Result = statusPacket;
          ((BackgroundWorker)sender).ReportProgress(100);
        }
        catch
        {
          // Exceptions are absorbed here, and DoWork ends with e.Result unset. When a debugger is
          // attached, execution also breaks at this point.
          if (System.Diagnostics.Debugger.IsAttached)
          {
            System.Diagnostics.Debugger.Break();
          }
        }
      } finally
      {
        // This runs on every path, including the early returns and the absorbed exceptions.
        logger.InstrumentStatusPacketReceived -= Logger_InstrumentStatusPacketReceived;

      }
    }

    /// <summary>
    /// Stores the latest status reply, so a reply to any of the repeated requests satisfies the
    /// wait.
    /// </summary>
    private void Logger_InstrumentStatusPacketReceived(object sender, InstrumentStatusPacket e)
    {
      this.statusPacket = e;
    }
  }
}
