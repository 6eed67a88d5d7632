/*
 * Reads a logger's current settings from a connected instrument on a BackgroundWorker, then
 * exposes them through the logger and sensor settings interfaces. DoWork opens the connection,
 * subscribes to its packet events and drives a Stateless machine through four request/reply steps
 * in a fixed order: logger information, sensor information, configuration, then instruction text.
 * Each request is made from a state's entry action. Each reply handler stores its packet and fires
 * PacketValidated only while the machine waits for that reply, which starts the next request.
 * DoWork polls until the machine finishes, fails, is cancelled or runs out of time, then detaches
 * from and disposes the connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;
using TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using SensorInformationPacket = TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets.SensorInformationPacket;
using StartModeEnum = TORLANOR.ThermaDataStudio.CommonInterfaces2.StartModeEnum;
using StopModeEnum = TORLANOR.ThermaDataStudio.CommonInterfaces2.StopModeEnum;
using DateTimeOrNotSpecifiedState = TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types.DateTimeOrNotSpecifiedState;
using Stateless;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// One instance is both the comms step and the single sensor it reports. The settings members
    /// dereference the stored packets, so they can only be used after DoWork has returned a true
    /// result.
    /// </summary>
    internal class GetSettingsSupportObject : ICommsStateMachine, ILoggerSettings, ISensorSettings
    {
        /// <summary>
        /// FFF drops trailing zeros of the milliseconds, so 14:03:07.120 is written as 14:03:07:12.
        /// Log entries put their text straight after it with no separator.
        /// </summary>
        private string LogTimeFormatting = "HH:mm:ss:FFF";
        /// <summary>
        /// Connection to the instrument. DoWork opens it and disposes it in its finally block, and
        /// the request methods and OverrideTitleAs use it.
        /// </summary>
        private ConnectedStainlessSteelProLogger cl;
        private StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger> machine;
        /// <summary>
        /// Taken from DoWork's sender; the packet handlers report progress through it, so the
        /// worker must allow progress reporting.
        /// </summary>
        private BackgroundWorker bw;
        public bool ShowCancelButton => true;
        public SensorInformationPacket SensorInformation { get; set; }
        public InstrumentLoggerInformationPacket LoggerInformation { get; set; }
        public InstrumentConfigurationPacket ConfigurationInformation { get; set; }

        /// <summary>
        /// Each fetch has a ReadyToRequest state, whose entry action fires PacketRequestSucceed,
        /// and a Requested state that waits for its reply handler to fire PacketValidated. Every
        /// request except the logger one is sent from the ReadyToRequest entry action. DoneOK and
        /// Failed have no outgoing transitions, so DoWork's loop treats them as final.
        /// </summary>
        internal enum GetStatusSupportObjectState
        {
            Begin,
            ReadyToRequestLoggerInformation,
            RequestedLoggerInformation,
            ReadyToRequestSensorInformation,
            RequestedSensorInformation,
            ReadyToRequestConfigurationInformation,
            RequestedConfigurationInformation,
            ReadyToRequestInstructions,
            RequestedInstructions,
            DoneOK,
            Failed
        };

        /// <summary>
        /// PacketRequestSucceed and PacketRequestFailed leave a ReadyToRequest state;
        /// PacketValidated and PacketInvalid leave a Requested state. PacketValidated also starts
        /// the sequence from Begin.
        /// </summary>
        internal enum GetStatusSupportObjectTrigger
        {
            PacketRequestSucceed,
            PacketRequestFailed,
            PacketValidated,
            PacketInvalid
        }

        public GetSettingsSupportObject(ConnectedStainlessSteelProLogger cl)
        {
            this.cl = cl;
        }

        /// <summary>
        /// Must run as a BackgroundWorker's DoWork handler. Sets e.Result to true only when all
        /// four steps reach DoneOK within five seconds, otherwise false; e.Cancel is also set when
        /// cancellation was requested.
        /// </summary>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            bw = sender as BackgroundWorker;
            // A new machine on every run, so a repeated call starts again at Begin.
            this.machine = new StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger>(GetStatusSupportObjectState.Begin);

            machine.Configure(GetStatusSupportObjectState.Begin)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestLoggerInformation);
            
            machine.Configure(GetStatusSupportObjectState.ReadyToRequestLoggerInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed, GetStatusSupportObjectState.RequestedLoggerInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed, GetStatusSupportObjectState.Failed)
                .OnEntry(RequestLoggerInformation);
            
            machine.Configure(GetStatusSupportObjectState.ReadyToRequestSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed, GetStatusSupportObjectState.RequestedSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed, GetStatusSupportObjectState.Failed)
                .OnEntry(RequestSensorInformation);
            
            machine.Configure(GetStatusSupportObjectState.ReadyToRequestConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed, GetStatusSupportObjectState.RequestedConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed, GetStatusSupportObjectState.Failed)
                .OnEntry(RequestConfigurationInformation);
            
            machine.Configure(GetStatusSupportObjectState.ReadyToRequestInstructions)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed, GetStatusSupportObjectState.RequestedInstructions)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed, GetStatusSupportObjectState.Failed)
                .OnEntry(RequestInstructions);

            // The logger request is sent on entry to this Requested state. The state also permits
            // PacketRequestFailed, the trigger RequestLoggerInformation fires when a
            // TimeoutException comes out of its Fire call.
            machine.Configure(GetStatusSupportObjectState.RequestedLoggerInformation)
                .OnEntry(() => cl.RequestNewLoggerInformationFromInstrument())
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed, GetStatusSupportObjectState.Failed)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);
            
            machine.Configure(GetStatusSupportObjectState.RequestedSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestInstructions)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedInstructions)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.DoneOK)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            // Every transition is appended to stateLog with its source, destination and trigger,
            // and DiagnoseState reports it.
            machine.OnTransitioned(StateChangeLogging);

            try
            {
                // Open is inside the try, so the finally block still detaches and disposes if
                // opening throws.
                cl.Open();
                // Handlers are attached before the first Fire because that Fire starts the request
                // chain, and the replies must reach them.
                cl.InstrumentConfigurationPacketReceived += ClOnInstrumentConfigurationPacketReceived;
                cl.InstrumentLiveInformationReceived += ClOnInstrumentLiveInformationReceived;
                cl.InstrumentLoggerInformaionReceived += ClOnInstrumentLoggerInformationReceived;
                cl.InstrumentSensorInformationReceived += ClOnInstrumentSensorInformationReceived;
                cl.InstrumentInstructionsReceived += ClOnInstrumentInstructionsReceived;
                // Moves Begin to ReadyToRequestLoggerInformation, whose entry action fires on into
                // RequestedLoggerInformation and sends the first request. From here the reply
                // handlers drive the sequence.
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);

                // One deadline for the whole sequence, not per packet. For example, started at
                // 10:00:00.000, the loop gives up after 10:00:05.000 even if instruction lines are
                // still arriving.
                var stop = DateTime.Now + TimeSpan.FromSeconds(5);
                while (true)
                {
                    // Checks run in order: cancellation, timeout, success, failure. A cancellation
                    // pending when the machine has already reached DoneOK is still reported as
                    // cancelled. Each exit reports 100 percent before returning.
                    if (bw.CancellationPending)
                    {
                        e.Result = false;
                        e.Cancel = true;
                        bw.ReportProgress(100);
                        return;
                    }

                    if (DateTime.Now > stop)
                    {
                        e.Result = false;
                        bw.ReportProgress(100);
                        return;
                    }

                    if (machine.State == GetStatusSupportObjectState.DoneOK)
                    {
                        e.Result = true;
                        bw.ReportProgress(100);
                        return;
                    }

                    if (machine.State == GetStatusSupportObjectState.Failed)
                    {
                        e.Result = false;
                        bw.ReportProgress(100);
                        return;
                    }

                    // Sleep(0) yields the rest of the time slice, and Sleep(10) sets a polling
                    // interval of about ten milliseconds.
                    Thread.Sleep(0);
                    Thread.Sleep(10);
                }
            }
            finally
            {
                // Runs on every exit, exceptions included, so no handler stays attached after
                // DoWork returns.
                cl.InstrumentConfigurationPacketReceived -= ClOnInstrumentConfigurationPacketReceived;
                cl.InstrumentLiveInformationReceived -= ClOnInstrumentLiveInformationReceived;
                cl.InstrumentLoggerInformaionReceived -= ClOnInstrumentLoggerInformationReceived;
                cl.InstrumentSensorInformationReceived -= ClOnInstrumentSensorInformationReceived;
                cl.InstrumentInstructionsReceived -= ClOnInstrumentInstructionsReceived;
                cl.Dispose();
            }
        }

        /// <summary>
        /// The timestamp runs straight into the text, for example "14:03:07:12Transitioning from
        /// Begin to ReadyToRequestLoggerInformation because of PacketValidated".
        /// </summary>
        private void StateChangeLogging(StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger>.Transition obj)
        {
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + $"Transitioning from {obj.Source.ToString()} to {obj.Destination.ToString()} because of {obj.Trigger.ToString()}");
           
        }

        /// <summary>
        /// Written by the transition callback, request methods and packet handlers, and never
        /// cleared, so entries from repeated DoWork runs accumulate.
        /// </summary>
        private StringBuilder stateLog=new StringBuilder(); 

        /// <summary>
        /// Needs DoWork to have created the machine first, since machine.State is read at once. An
        /// instruction line counts as received only if it is non-empty after NUL trimming, so a
        /// blank line shows as Not Received.
        /// </summary>
        internal string DiagnoseState()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Machine State: " + machine.State.ToString());
            sb.AppendLine("Config packet: " + (ConfigurationInformation != null ? "Received" : "Not Received"));
            sb.AppendLine("Sensor Info packet: " + (SensorInformation != null ? "Received" : "Not Received"));
            sb.AppendLine("Logger Info packet: " + (LoggerInformation != null ? "Received" : "Not Received"));
            sb.AppendLine("Instruction 1: " + (!string.IsNullOrEmpty(InstructionsLine1) ? "Received" : "Not Received"));
            sb.AppendLine("Instruction 2: " + (!string.IsNullOrEmpty(InstructionsLine2) ? "Received" : "Not Received"));
            sb.AppendLine("Instruction 3: " + (!string.IsNullOrEmpty(InstructionsLine3) ? "Received" : "Not Received"));
            sb.AppendLine("Instruction 4: " + (!string.IsNullOrEmpty(InstructionsLine4) ? "Received" : "Not Received"));
            sb.AppendLine("Instruction 5: " + (!string.IsNullOrEmpty(InstructionsLine5) ? "Received" : "Not Received"));
            sb.AppendLine("Instruction 6: " + (!string.IsNullOrEmpty(InstructionsLine6) ? "Received" : "Not Received"));
            sb.AppendLine("Instruction 7: " + (!string.IsNullOrEmpty(InstructionsLine7) ? "Received" : "Not Received"));
            sb.AppendLine("State Log:" + stateLog.ToString());
            return sb.ToString();
        }

        private void ClOnInstrumentInstructionsReceived(object sender, InstructionTextPacket e)
        {
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + $"Recieved Instruction Packet {e.LineNumber}");
            switch (e.LineNumber)
            {
                case 0:
                    InstructionsLine1 = e.InstructionLine.Trim((char) 0x00);
                    bw.ReportProgress(40);
                    break;
                case 1:
                    InstructionsLine2 = e.InstructionLine.Trim((char) 0x00);
                    bw.ReportProgress(50);
                    break;
                case 2:
                    InstructionsLine3 = e.InstructionLine.Trim((char) 0x00);
                    bw.ReportProgress(60);
                    break;
                case 3:
                    InstructionsLine4 = e.InstructionLine.Trim((char) 0x00);
                    bw.ReportProgress(70);
                    break;
                case 4:
                    InstructionsLine5 = e.InstructionLine.Trim((char) 0x00);
                    bw.ReportProgress(80);
                    break;
                case 5:
                    InstructionsLine6 = e.InstructionLine.Trim((char) 0x00);
                    bw.ReportProgress(90);
                    break;
                case 6:
                    InstructionsLine7 = e.InstructionLine.Trim((char) 0x00);
                    if (machine.State == GetStatusSupportObjectState.RequestedInstructions)
                    {
                        machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                    }

                    break;
            }
        }

        /// <summary>
        /// The packet is stored in any state, so a late or unrequested packet still replaces
        /// SensorInformation. The trigger fires only from RequestedSensorInformation, because
        /// Stateless rejects a trigger that the current state does not permit.
        /// </summary>
        private void ClOnInstrumentSensorInformationReceived(object sender, SensorInformationPacket e)
        {
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + "Recieved Sensor Information Packet");
            SensorInformation = e;
            bw.ReportProgress(20);

            if (machine.State == GetStatusSupportObjectState.RequestedSensorInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
            }
        }

        /// <summary>
        /// Follows the sensor handler's pattern at progress 10. The extra log line records the
        /// state on arrival, so DiagnoseState shows whether the reply came while the machine was
        /// waiting for it.
        /// </summary>
        private void ClOnInstrumentLoggerInformationReceived(object sender, InstrumentLoggerInformationPacket e)
        {
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + "Recieved Logger Information Packet");
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + $": Machine State {machine.State.ToString()}");
            LoggerInformation = e;
            bw.ReportProgress(10);

            if (machine.State == GetStatusSupportObjectState.RequestedLoggerInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
            }
        }

        /// <summary>
        /// Live temperature packets take no part in the sequence; they are only logged.
        /// </summary>
        private void ClOnInstrumentLiveInformationReceived(object sender, LiveTemperaturePacket e)
        {
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + "Recieved live information Packet");
        }

        /// <summary>
        /// Follows the same pattern at progress 30. Advancing enters ReadyToRequestInstructions,
        /// whose entry action sends the instruction request from inside this handler's Fire call.
        /// </summary>
        private void ClOnInstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
        {
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + "Recieved Configuration Packet");
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + $"Current State {machine.State.ToString()}");
            ConfigurationInformation = e;
            bw.ReportProgress(30);


            if (machine.State == GetStatusSupportObjectState.RequestedConfigurationInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
            }
        }

        /// <summary>
        /// Dereferences ConfigurationInformation, so it throws if read before that packet has been
        /// received.
        /// </summary>
        string ILoggerSettings.InstrumentName => ConfigurationInformation.InstrumentName;

        TimeSpan ILoggerSettings.IntervalBetweenReadings => LoggerInformation.RecordingInterval;

        /// <summary>
        /// Returns the same RecordingInterval as IntervalBetweenReadings.
        /// </summary>
        TimeSpan ILoggerSettings.IntervalBetweenTransmissions => LoggerInformation.RecordingInterval;

        TimeSpan ILoggerSettings.StartDelay => LoggerInformation.Delay;

        DateTimeOrNotSpecified ILoggerSettings.LogStartsAutomaticallyAt
        {
            get
            {
                // The instrument's UTC start time converted to local time; a time that is not
                // specified stays not specified.
                return ToLocalTime(LoggerInformation.StartAtTime);
            }
        }

        DateTimeOrNotSpecified ILoggerSettings.LogStopsAutomaticallyAt
        {
            get
            {
                return ToLocalTime(LoggerInformation.StopAtTime);
            }
        }

        int ILoggerSettings.StopAfterXReadings => (int) LoggerInformation.StopAtNumberOfReadings;

        StartModeEnum ILoggerSettings.StartMode => EnumMapper.MapToCommonInterfaces2(LoggerInformation.Start_Mode);

        StopModeEnum ILoggerSettings.StopMode => EnumMapper.MapToCommonInterfaces2(LoggerInformation.Stop_Mode);

        /// <summary>
        /// The instrument is presented as one sensor, this object itself, in a new one-element
        /// array on each read.
        /// </summary>
        ISensorSettings[] ILoggerSettings.Sensors => new ISensorSettings[] {this};

        /// <summary>
        /// The unit comes from the sensor's Fahrenheit flag, so SensorInformation must also be
        /// present.
        /// </summary>
        ReadingValue ILoggerSettings.StartWhenPassingLimit => ToReadingValue(LoggerInformation.StartThreshold);

        ReadingValue ILoggerSettings.StopWhenPassingLimit => null; //StainlessSteelPro dosn't support this. 

        bool ILoggerSettings.AuditEnable => false; //StainlessSteel dosn't support this.

        IList<string> ILoggerSettings.InstructionText
        {
            get
            {
                // A new list on each read with exactly seven entries; lines not yet received are
                // empty strings.
                return new List<string>()
                {
                    InstructionsLine1,
                    InstructionsLine2,
                    InstructionsLine3,
                    InstructionsLine4,
                    InstructionsLine5,
                    InstructionsLine6,
                    InstructionsLine7
                };
            }
        }

        ReadingValueUnitsOrSpecialEnum ILoggerSettings.DisplayUnitsForTemperature
        {
            get
            {
                // Fahrenheit only when that flag is set in the sensor configuration; any other
                // configuration gives Celcius.
                if (SensorInformation.SensorConfiguration.HasFlag(SensorConfig.Fahrenheit))
                {
                    return ReadingValueUnitsOrSpecialEnum.Fahrenheit;
                }
                else
                {
                    return ReadingValueUnitsOrSpecialEnum.Celcius;
                }
            }
        }

        /// <summary>
        /// Serves both the start and the stop time. Any state other than Value returns
        /// NotSpecified. Otherwise the local zone's UTC offset for that value is added, so 12:00
        /// UTC with a +02:00 offset becomes 14:00.
        /// </summary>
        private DateTimeOrNotSpecified ToLocalTime(UtcDateTimeOrNotSpecified stopAtTime)
        {
            DateTimeOrNotSpecified VALUE = DateTimeOrNotSpecified.NotSpecified;
            if (stopAtTime.State == DateTimeOrNotSpecifiedState.Value)
            {
                VALUE = new DateTimeOrNotSpecified();
                VALUE.State = EnumMapper.MapToCommonInterfaces2(stopAtTime.State);
                VALUE.Value = stopAtTime.Value + TimeZoneInfo.Local.GetUtcOffset(stopAtTime.Value);
            }

            return VALUE;
        }

        bool ISensorSettings.InputEnabled => true; //StainlessSteelPro doesnt support this.

        /// <summary>
        /// The sensor reports the instrument name from the configuration packet.
        /// </summary>
        string ISensorSettings.SensorName => ConfigurationInformation.InstrumentName;

        bool ISensorSettings.HighAlarmEnabled => SensorInformation.SensorConfiguration.HasFlag(SensorConfig.HighAlarmEnabled);

        bool ISensorSettings.LowAlarmEnabled => SensorInformation.SensorConfiguration.HasFlag(SensorConfig.LowAlarmEnabled);

        ReadingValue ISensorSettings.HighLimit => ToReadingValue(SensorInformation.SensorHighLimit);

        ReadingValue ISensorSettings.LowLimit => ToReadingValue(SensorInformation.SensorLowLimit);

        bool ISensorSettings.AlarmIsLatching => true; //StainlessSteel doesn't allow turning this off and on.

        TimeSpan ISensorSettings.ThisLogAlarmDelay => TimeSpan.Zero; //StainlessSteel doesnt allow configuration of this.

        TimeSpan ISensorSettings.ThisTimeAlarmDelay => TimeSpan.Zero; //StainlessSteel doesnt allow configuration of this

        /// <summary>
        /// A limit marked as disabled becomes Disabled units with a reading of 0. Otherwise the
        /// reading is kept and gets Fahrenheit or Celcius from the sensor configuration, which must
        /// already have been received.
        /// </summary>
        public ReadingValue ToReadingValue(LimitTemperature value)
        {
            if(value.RepresentsDisabledLimit)
                return new ReadingValue(ReadingValueUnitsOrSpecialEnum.Disabled, 0M);
            return new ReadingValue(
                SensorInformation.SensorConfiguration.HasFlag(SensorConfig.Fahrenheit)
                    ? ReadingValueUnitsOrSpecialEnum.Fahrenheit
                    : ReadingValueUnitsOrSpecialEnum.Celcius, value.Reading
                );
        }
        /// <summary>
        /// Same unit choice as the limit overload, with no disabled case.
        /// </summary>
        public ReadingValue ToReadingValue(Temperature value)
        {
            return new ReadingValue(
                SensorInformation.SensorConfiguration.HasFlag(SensorConfig.Fahrenheit)
                    ? ReadingValueUnitsOrSpecialEnum.Fahrenheit
                    : ReadingValueUnitsOrSpecialEnum.Celcius, value.Reading
            );
        }

        /// <summary>
        /// Entry action of ReadyToRequestLoggerInformation: it pauses 50 ms and fires
        /// PacketRequestSucceed. A TimeoutException raised during that Fire, including one from the
        /// request made on entering RequestedLoggerInformation, becomes PacketRequestFailed instead
        /// of leaving the method.
        /// </summary>
        private void RequestLoggerInformation()
        {
            try
            {
                stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + "Requesting Logger Information Packet");
                Thread.Sleep(50);
                // The request itself is sent on entry to RequestedLoggerInformation, so the reply
                // cannot arrive before the machine is in that state.
                machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
            }
            catch (TimeoutException)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketRequestFailed);
            }
        }

        /// <summary>
        /// Entry action of ReadyToRequestSensorInformation, run inside the logger handler's Fire.
        /// After a 50 ms pause it asks for the sensor packet and fires PacketRequestSucceed;
        /// exceptions are not caught here and leave through that Fire call.
        /// </summary>
        private void RequestSensorInformation()
        {
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + "Requesting Sensor Information Packet");
            Thread.Sleep(50);
            cl.RequestNewSensorInformationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// Entry action of ReadyToRequestConfigurationInformation, run inside the sensor handler's
        /// Fire, following the same pause, request and fire pattern.
        /// </summary>
        private void RequestConfigurationInformation()
        {
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + "Requesting Configuration Information Packet");
            Thread.Sleep(50);
            cl.RequestNewConfigurationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// Entry action of ReadyToRequestInstructions, run inside the configuration handler's Fire;
        /// a single request is followed by the seven instruction line packets.
        /// </summary>
        private void RequestInstructions()
        {
            stateLog.AppendLine(DateTime.Now.ToString(LogTimeFormatting) + "Requesting Instructions Packet");
            Thread.Sleep(50);
            cl.RequestInstructionsFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// Empty; DoWork disposes the connection at the end of its run.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Title text built from the connection's display name.
        /// </summary>
        public string OverrideTitleAs => "Getting instrument configuration for " + cl.DisplayName;
        /// <summary>
        /// The instruction handler fills these from line numbers 0 to 6, and they stay empty
        /// strings until then. DiagnoseState and InstructionText read them.
        /// </summary>
        public string InstructionsLine1=string.Empty;
        public string InstructionsLine2=string.Empty;
        public string InstructionsLine3=string.Empty;
        public string InstructionsLine4=string.Empty;
        public string InstructionsLine5 = string.Empty;
        public string InstructionsLine6 = string.Empty;
        public string InstructionsLine7 = string.Empty;
    }
}
