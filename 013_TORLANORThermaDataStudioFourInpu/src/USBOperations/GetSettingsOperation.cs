/*
 * Reads a four-input logger's full setup over USB HID and turns it into settings objects for the
 * rest of the studio. DoWork opens the device through a logger wrapper and asks for five reply
 * packets one after another. For each one it waits until an event handler has stored the reply
 * before it sends the next request. The handlers and the polling loops share the five packet
 * fields, so a loop ends as soon as its event has fired. When all have arrived, the configuration,
 * alarm and name packets are wrapped in a GetSettingsInner view. That view goes into e.Result,
 * inside a GetSettingsOperationReturnValue, along with the status packet.
 */
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using HidLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
    /// <summary>
    /// A comms step driven through DoWork with a sender and DoWorkEventArgs. Each outcome it
    /// handles (open failure, timeout, caught exception or success) is reported as a
    /// GetSettingsOperationReturnValue in e.Result rather than by throwing.
    /// </summary>
    internal class GetSettingsOperation
        : MustInitialize<IHidDevice>,
          ICommsStateMachine<GetSettingsOperation.GetSettingsOperationReturnValue>
    {
        #region Instance Members

        /// <summary>
        /// The packet fields start out null and are assigned only by the matching event handlers.
        /// DoWork treats a non-null field as meaning that this reply has arrived.
        /// </summary>
        private InputNames12Packet inputNames12Packet;
        private InputNames34Packet inputNames34Packet;
        private InstrumentStatusPacket statusPacket;
        private InstrumentConfigurationPacket instrumentConfig;
        /// <summary>
        /// Holds the alarm settings reply, which Logger_SensorConfigurationPacketReceived stores
        /// when the wrapper raises AlarmSettingsPacketReceived.
        /// </summary>
        private AlarmSettingsPacket sensorPacket = null;

        #endregion Instance Members

        #region Constructors

        /// <summary>
        /// The device goes both to the base class and to the Device property. DoWork builds its
        /// logger wrapper from the property.
        /// </summary>
        public GetSettingsOperation(IHidDevice instrument)
            : base(instrument)
        {
            Device = instrument;
        }

        #endregion Constructors

        #region Properties

        public ILoggerSettings2 Settings { get; set; }

        #endregion Properties

        #region ICommsStateMachine Members

        public IHidDevice Device { get; set; }

        public bool ShowCancelButton => true;
        public string OverrideTitleAs => @"Getting Settings from Instrument";

        public void Dispose()
        {
        }

        /// <summary>
        /// Builds a new GetSettingsInner from the current packet fields on every read. Its
        /// constructor reads the configuration, alarm and both name packets, so this must only be
        /// read once all four are non-null, as DoWork does at its last step. If it is read while
        /// instrumentConfig is still null, the HasFlag call in the constructor throws a
        /// NullReferenceException.
        /// </summary>
        public ILoggerSettings2 SettingsRetrieved => new GetSettingsInner(instrumentConfig, sensorPacket, inputNames12Packet, inputNames34Packet);

        /// <summary>
        /// Tells the caller which type to expect in e.Result.
        /// </summary>
        public Type returnType => typeof(GetSettingsOperationReturnValue);

        public void DoWork(object sender, DoWorkEventArgs e)
        {
            // A single deadline covers the whole sequence, not each request. If the configuration
            // reply takes 4 seconds, the other four replies share the remaining 1 second before a
            // timeout result is returned.
            var timeoutTime = (DateTime.Now) + TimeSpan.FromSeconds(5);
            // The using block disposes the wrapper only after the finally below has detached every
            // handler.
            using(var logger = new TORLANOR4ChannelLogger(Device))
            {
                // All five handlers are attached before the device is opened and before any
                // request is sent, so no reply can arrive before its handler is in place.
                logger.InstrumentConfigurationPacketReceived += Logger_InstrumentConfigurationPacketReceived;
                logger.InstrumentStatusPacketReceived += Logger_InstrumentStatusPacketReceived;
                logger.AlarmSettingsPacketReceived += Logger_SensorConfigurationPacketReceived;
                logger.InputNames12PacketReceived += Logger_InputNames12PacketReceived;
                logger.InputNames34PacketReceived += Logger_InputNames34PacketReceived;
                try
                {
                    // If the device cannot be opened, the result carries failure text with null
                    // settings and status, and no request is sent.
                    if (!logger.TryOpenDevice())
                    {
                        e.Result = new GetSettingsOperationReturnValue(false, "Failed to open device", null, null);
                        return;
                    }

                    // The configuration packet is requested first; it alone decides which limit
                    // fields and display units GetSettingsInner uses.
                    logger.RequestNewConfigurationFromInstrument();

                    // Polls once per millisecond until
                    // Logger_InstrumentConfigurationPacketReceived stores the packet, or until the
                    // shared deadline passes.
                    while (instrumentConfig == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timeoutTime)
                        {
                            e.Result = new GetSettingsOperationReturnValue(false, "Timed out getting instrument config", null, null);
                            return;
                        }
                    }

                    (sender as BackgroundWorker)?.ReportProgress(33);
                    // Progress values 33, 50, 75, 85 and 100 are reported between requests only
                    // when sender is a BackgroundWorker. With any other sender the reporting is
                    // skipped, but the requests still run.
                    logger.RequestStatus();
                    // The status packet is not used to build the settings view; it is only passed
                    // back alongside it.
                    while (statusPacket == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timeoutTime)
                        {
                            e.Result = new GetSettingsOperationReturnValue(false, "Timed out getting status packet", null, null);
                            return;
                        }
                    }

                    (sender as BackgroundWorker)?.ReportProgress(50);
                    // Requests the alarm settings packet, which supplies each input's alarm enable
                    // bits and high and low limits.
                    logger.RequestSensorConfig();
                    // Waits for Logger_SensorConfigurationPacketReceived to store the alarm
                    // packet, against the same deadline.
                    while (sensorPacket == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timeoutTime)
                        {
                            e.Result = new GetSettingsOperationReturnValue(false, "Timed out getting Sensor Config", null, null);
                            return;
                        }
                    }

                    (sender as BackgroundWorker)?.ReportProgress(75);
                    // Names for inputs 1 and 2 arrive in one packet and names for inputs 3 and 4
                    // in another, so two separate requests are needed.
                    logger.RequestInput12Names();

                    // Waits for the first names packet under the same deadline.
                    while (inputNames12Packet == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timeoutTime)
                        {
                            e.Result = new GetSettingsOperationReturnValue(false, "Timed out getting InputNames12", null, null);
                            return;
                        }
                    }

                    (sender as BackgroundWorker)?.ReportProgress(85);
                    // The last request; its reply supplies the names for inputs 3 and 4.
                    logger.RequestInput34Names();

                    // Waits for the second names packet under the same deadline.
                    while (inputNames34Packet == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timeoutTime)
                        {
                            e.Result = new GetSettingsOperationReturnValue(false, "Timed out getting InputNames34", null, null);
                            return;
                        }
                    }

                    (sender as BackgroundWorker)?.ReportProgress(100);

                    // On success FailureText is null, Settings is built at this point from the
                    // four stored packets, and the status packet is returned as a separate value.
                    e.Result = new GetSettingsOperationReturnValue(true, null, SettingsRetrieved, statusPacket);
                }
                catch(Exception ex)
                {
                    (sender as BackgroundWorker)?.ReportProgress(100);
                    // Any exception from opening, requesting or waiting ends up here. Progress is
                    // pushed to 100 first. The full exception text, including its stack trace,
                    // becomes the failure text, with null settings and status.
                    e.Result = new GetSettingsOperationReturnValue(false, "Caught Exception: " + ex.ToString(), null, null);
                }
                finally
                {
                    // Runs on every exit path, including the early returns for open failure and
                    // timeouts, so the wrapper is disposed with no handlers attached.
                    logger.InputNames12PacketReceived -= Logger_InputNames12PacketReceived;
                    logger.InputNames34PacketReceived -= Logger_InputNames34PacketReceived;
                    logger.InstrumentConfigurationPacketReceived -= Logger_InstrumentConfigurationPacketReceived;
                    logger.InstrumentStatusPacketReceived -= Logger_InstrumentStatusPacketReceived;
                    logger.AlarmSettingsPacketReceived -= Logger_SensorConfigurationPacketReceived;
                }
            }
        }

        /// <summary>
        /// Each handler stores only the latest packet of its kind. If the device sends the same
        /// packet twice, the later one replaces the earlier.
        /// </summary>
        private void Logger_InputNames12PacketReceived(object sender, InputNames12Packet e)
        {
            inputNames12Packet = e;
        }

        private void Logger_InputNames34PacketReceived(object sender, InputNames34Packet e)
        {
            inputNames34Packet = e;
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

        #endregion ICommsStateMachine Members

        /// <summary>
        /// Result object whose four values are fixed in the constructor and exposed read-only.
        /// Wherever this file creates one with Succeeded false, it also gives a failure text and
        /// null Settings and Status.
        /// </summary>
        internal class GetSettingsOperationReturnValue
        {
            #region Instance Members

            private bool succeeded;
            private string failureText;
            private ILoggerSettings2 settings;
            private InstrumentStatusPacket statusPacket;

            #endregion Instance Members

            #region Constructors

            public GetSettingsOperationReturnValue(bool Succeeded, string FailureText, ILoggerSettings2 settings, InstrumentStatusPacket statusPacket)
            {
                succeeded = Succeeded;
                failureText = FailureText;
                this.settings = settings;
                this.statusPacket = statusPacket;
            }

            #endregion Constructors

            #region Properties

            public bool Succeeded => succeeded;

            public string FailureText => failureText;

            public ILoggerSettings2 Settings => settings;

            public InstrumentStatusPacket Status => statusPacket;

            #endregion Properties
        }

        /// <summary>
        /// Read-only ILoggerSettings2 view over the received packets. Most properties read the
        /// configuration packet on each access, Sensors is built once in the constructor, and
        /// several members return fixed values that are not read from the instrument.
        /// </summary>
        private class GetSettingsInner
            : ILoggerSettings2
        {
            private readonly InstrumentConfigurationPacket configPacket;

            public GetSettingsInner(
                InstrumentConfigurationPacket config,
                AlarmSettingsPacket sensor,
                InputNames12Packet names12,
                InputNames34Packet names34
            )
            {
                configPacket = config;
                // The UseCustomUnits flag decides which limit fields are read. When it is set, the
                // fields ending in InF are used; when it is clear, those ending in InC.
                // DisplayUnitsForTemperature checks the same flag.
                if ( configPacket.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.UseCustomUnits) )
                {
                    // Four entries, in input order 1 to 4. Each input's enabled state comes from
                    // its LogInput bit in the configuration, and its alarm enables come from the
                    // alarm packet's sensor-configuration bits. Latching is always true and both
                    // delays are zero.
                    var ss = new List<ISensorSettings>
                                 {
                                     new SensorSettingsInstance
                                         {
                                             InputEnabled = config.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.LogInput1),
                                             SensorName = names12.Input1Name,
                                             HighAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.HighLimitSensor1Enabled),
                                             LowAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.LowLimitSensor1Enabled),
                                             HighLimit = ToReadingValue(sensor.HighLimitSensorOneInF),
                                             LowLimit = ToReadingValue(sensor.LowLimitSensorOneInF),
                                             AlarmIsLatching = true,
                                             ThisLogAlarmDelay = TimeSpan.Zero,
                                             ThisTimeAlarmDelay = TimeSpan.Zero
                                         },
                                     new SensorSettingsInstance
                                         {
                                             InputEnabled = config.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.LogInput2),
                                             SensorName = names12.Input2Name,
                                             HighAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.HighLimitSensor2Enabled),
                                             LowAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.LowLimitSensor2Enabled),
                                             HighLimit = ToReadingValue(sensor.HighLimitSensorTwoInF),
                                             LowLimit = ToReadingValue(sensor.LowLimitSensorTwoInF),
                                             AlarmIsLatching = true,
                                             ThisLogAlarmDelay = TimeSpan.Zero,
                                             ThisTimeAlarmDelay = TimeSpan.Zero
                                         },
                                     new SensorSettingsInstance
                                         {
                                             InputEnabled = config.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.LogInput3),
                                             SensorName = names34.Input3Name,
                                             HighAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.HighLimitSensor3Enabled),
                                             LowAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.LowLimitSensor3Enabled),
                                             HighLimit = ToReadingValue(sensor.HighLimitSensorThreeInF),
                                             LowLimit = ToReadingValue(sensor.LowLimitSensorThreeInF),
                                             AlarmIsLatching = true,
                                             ThisLogAlarmDelay = TimeSpan.Zero,
                                             ThisTimeAlarmDelay = TimeSpan.Zero
                                         },
                                     new SensorSettingsInstance
                                         {
                                             InputEnabled = config.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.LogInput4),
                                             SensorName = names34.Input4Name,
                                             HighAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.HighLimitSensor4Enabled),
                                             LowAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.LowLimitSensor4Enabled),
                                             HighLimit = ToReadingValue(sensor.HighLimitSensorFourInF),
                                             LowLimit = ToReadingValue(sensor.LowLimitSensorFourInF),
                                             AlarmIsLatching = true,
                                             ThisLogAlarmDelay = TimeSpan.Zero,
                                             ThisTimeAlarmDelay = TimeSpan.Zero
                                         }
                                 };

                    // Sensors always holds exactly four entries, indexed 0 to 3 for inputs 1 to 4.
                    Sensors = ss.ToArray();
                }
                else
                {
                    // Same four-entry layout and name sources as the branch above; only the limit
                    // fields differ.
                    var ss = new List<ISensorSettings>()
                        {
                            new SensorSettingsInstance
                                {
                                    InputEnabled = config.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.LogInput1),
                                    SensorName = names12.Input1Name,
                                    HighAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.HighLimitSensor1Enabled),
                                    LowAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.LowLimitSensor1Enabled),
                                    HighLimit = ToReadingValue(sensor.HighLimitSensorOneInC),
                                    LowLimit = ToReadingValue(sensor.LowLimitSensorOneInC),
                                    AlarmIsLatching = true,
                                    ThisLogAlarmDelay = TimeSpan.Zero,
                                    ThisTimeAlarmDelay = TimeSpan.Zero
                                },
                            new SensorSettingsInstance
                                {
                                    InputEnabled = config.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.LogInput2),
                                    SensorName = names12.Input2Name,
                                    HighAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.HighLimitSensor2Enabled),
                                    LowAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.LowLimitSensor2Enabled),
                                    HighLimit = ToReadingValue(sensor.HighLimitSensorTwoInC),
                                    LowLimit = ToReadingValue(sensor.LowLimitSensorTwoInC),
                                    AlarmIsLatching = true,
                                    ThisLogAlarmDelay = TimeSpan.Zero,
                                    ThisTimeAlarmDelay = TimeSpan.Zero
                                },
                            new SensorSettingsInstance
                                {
                                    InputEnabled = config.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.LogInput3),
                                    SensorName = names34.Input3Name,
                                    HighAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.HighLimitSensor3Enabled),
                                    LowAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.LowLimitSensor3Enabled),
                                    HighLimit = ToReadingValue(sensor.HighLimitSensorThreeInC),
                                    LowLimit = ToReadingValue(sensor.LowLimitSensorThreeInC),
                                    AlarmIsLatching = true,
                                    ThisLogAlarmDelay = TimeSpan.Zero,
                                    ThisTimeAlarmDelay = TimeSpan.Zero,
                                },
                            new SensorSettingsInstance
                                {
                                    InputEnabled = config.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.LogInput4),
                                    SensorName = names34.Input4Name,
                                    HighAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.HighLimitSensor4Enabled),
                                    LowAlarmEnabled = sensor.SensorConfiguration.HasFlag(SensorConfigurationEnums.LowLimitSensor4Enabled),
                                    HighLimit = ToReadingValue(sensor.HighLimitSensorFourInC),
                                    LowLimit = ToReadingValue(sensor.LowLimitSensorFourInC),
                                    AlarmIsLatching = true,
                                    ThisLogAlarmDelay = TimeSpan.Zero,
                                    ThisTimeAlarmDelay = TimeSpan.Zero,
                                }
                        };
                    // As in the other branch, Sensors ends up with four entries in input order.
                    Sensors = ss.ToArray();
                }
            }

            /// <summary>
            /// The unit tag stored in each TemperatureStorage decides the wrapping, not the branch
            /// that picked the field. A reading of 40 tagged DegreesFahrenheit becomes
            /// ReadingValue.DegF(40), and the same reading with any other tag becomes
            /// ReadingValue.DegC(40).
            /// </summary>
            private static ReadingValue ToReadingValue(TemperatureStorage source)
            {
                if(source.Units == TemperatureReadingType.DegreesFahrenheit)
                    return ReadingValue.DegF(source.Reading);
                return ReadingValue.DegC(source.Reading);
            }

            #region ILoggerSettings2 Members
            /// <summary>
            /// Read from the EnableMultipleLogMode bit of the configuration on each access.
            /// </summary>
            public bool MultipleLogsAllowed => configPacket.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.EnableMultipleLogMode);

            public string InstrumentName => configPacket.InstrumentName;

            public TimeSpan IntervalBetweenReadings => configPacket.LogInterval;

            /// <summary>
            /// Always zero; it is not taken from any packet.
            /// </summary>
            public TimeSpan IntervalBetweenTransmissions => TimeSpan.Zero;

            public TimeSpan StartDelay => configPacket.DelayStartBy;

            /// <summary>
            /// A start time the packet leaves null comes back as NotSpecified rather than as a
            /// date.
            /// </summary>
            public DateTimeOrNotSpecified LogStartsAutomaticallyAt => MapToDTONS(configPacket.LogStartAutomaticallyAt);

            public DateTimeOrNotSpecified LogStopsAutomaticallyAt => MapToDTONS(configPacket.LogStopsAutomaticallyAt);

            /// <summary>
            /// A value becomes a SpecificValue holding exactly that DateTime; null maps to
            /// DateTimeOrNotSpecified.NotSpecified.
            /// </summary>
            private static DateTimeOrNotSpecified MapToDTONS(DateTime? source)
            {
                if(source.HasValue)
                {
                    return new DateTimeOrNotSpecified { State = DateTimeOrNotSpecifiedState.SpecificValue, Value = source.Value };
                }
                return DateTimeOrNotSpecified.NotSpecified;
            }

            /// <summary>
            /// Passed through unchanged from the configuration packet.
            /// </summary>
            public int StopAfterXReadings => configPacket.NumberOfReadingsToStopAfter;

            public StartModeEnum StartMode => MapStartMode(configPacket.StartMode);

            /// <summary>
            /// TimeBased maps to WhenATimeIsReached and ButtonBased to UsingButton. Every other
            /// start option falls through to WhenUsedClicksStart.
            /// </summary>
            private static StartModeEnum MapStartMode(StartOptionsEnum startMode)
            {
                switch(startMode)
                {
                    case StartOptionsEnum.TimeBased: return StartModeEnum.WhenATimeIsReached;
                    case StartOptionsEnum.ButtonBased: return StartModeEnum.UsingButton;
                }

                return StartModeEnum.WhenUsedClicksStart;
            }

            public StopModeEnum StopMode => MapStopMode(configPacket.StopMode);

            /// <summary>
            /// Manual, TimeBased and NumberOfReadingsBased map one to one. Any other stop option
            /// falls through to WhenBatteryRunsout.
            /// </summary>
            private static StopModeEnum MapStopMode(StopOptionsEnum stopMode)
            {
                switch(stopMode)
                {
                    case StopOptionsEnum.Manual: return StopModeEnum.WhenUsedClicksStop;
                    case StopOptionsEnum.TimeBased: return StopModeEnum.AfterASpecificTime;
                    case StopOptionsEnum.NumberOfReadingsBased: return StopModeEnum.AfterASpecificNumberOfReadings;
                }
                return StopModeEnum.WhenBatteryRunsout;
            }

            /// <summary>
            /// Assigned only in the constructor, always to a four-element array.
            /// </summary>
            public ISensorSettings[] Sensors { get; private set; }

            /// <summary>
            /// The start and stop pass limits are not read from the instrument; both are fixed at 0
            /// degrees C.
            /// </summary>
            public ReadingValue StartWhenPassingLimit => ReadingValue.DegC(0);

            public ReadingValue StopWhenPassingLimit => ReadingValue.DegC(0);

            /// <summary>
            /// Always false in this view.
            /// </summary>
            public bool AuditEnable => false;

            /// <summary>
            /// Each read returns a new empty list, so items a caller adds are not kept between
            /// reads.
            /// </summary>
            public IList<string> InstructionText => new List<string>();
            /// <summary>
            /// DegF_Custom when UseCustomUnits is set and DegC otherwise, which matches the choice
            /// of limit fields made in the constructor.
            /// </summary>
            public ReadingValueUnitsOrSpecialEnum DisplayUnitsForTemperature => configPacket.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.UseCustomUnits) ? ReadingValueUnitsOrSpecialEnum.DegF_Custom : ReadingValueUnitsOrSpecialEnum.DegC;

            /// <summary>
            /// Read from the EnableAlarmBeep bit of the configuration on each access.
            /// </summary>
            public bool EnableSounder => configPacket.InstrumentConfiguration.HasFlag(InstrumentConfigEnums.EnableAlarmBeep);

            #endregion ILoggerSettings Members

            /// <summary>
            /// Plain settable holder for one input's settings, filled only by the object
            /// initializers in the GetSettingsInner constructor.
            /// </summary>
            private class SensorSettingsInstance
                : ISensorSettings
            {
                #region ISensorSettings Members

                public bool InputEnabled { get; set; }

                public string SensorName { get; set; }

                public bool HighAlarmEnabled { get; set; }

                public bool LowAlarmEnabled { get; set; }

                public ReadingValue HighLimit { get; set; }

                public ReadingValue LowLimit { get; set; }

                public bool AlarmIsLatching { get; set; }

                public TimeSpan ThisLogAlarmDelay { get; set; }

                public TimeSpan ThisTimeAlarmDelay { get; set; }

                #endregion ISensorSettings Members
            }
        }
    }
}
