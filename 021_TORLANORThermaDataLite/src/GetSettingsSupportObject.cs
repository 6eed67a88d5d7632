/*
 * Reads a connected MK1 logger's logger, sensor, configuration and instruction-text packets in
 * sequence on a BackgroundWorker thread, then exposes them through the ILoggerSettings and
 * ISensorSettings interfaces. DoWork builds a Stateless machine whose state entries send each
 * request. It attaches handlers that store each reply and advance the machine, then polls until
 * the machine finishes, fails, is cancelled or five seconds pass. The handlers and the interface
 * getters share the three packet properties and the seven instruction fields, so the getters that
 * read a packet throw until a run has stored it. The logger is presented as a single sensor, and
 * that sensor is this same object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using TORLANOR.ThermaDataLite.Comms_State_Machines;
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using GetStatusSupportObjectState = TORLANOR.ThermaDataLite.GetSettingsSupportObject.GetStatusSupportObjectState;
using GetStatusSupportObjectTrigger = TORLANOR.ThermaDataLite.GetSettingsSupportObject.GetStatusSupportObjectTrigger;

namespace TORLANOR.ThermaDataLite
{   
    //*********************************************************************

    class GetSettingsSupportObject : ICommsStateMachine, IDisposable, ILoggerSettings, ISensorSettings
    {
        #region Private Members
            /// <summary>
            /// Connection supplied by the constructor; every request goes through it, and DoWork
            /// disposes it when the run ends, whatever the outcome.
            /// </summary>
            ConnectedMK1Logger cl;
            /// <summary>
            /// Rebuilt at the start of each DoWork run, so no state carries over from an earlier
            /// run; the packet handlers read its State to decide whether a reply advances the
            /// sequence.
            /// </summary>
            private Stateless.StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger> machine;
            /// <summary>
            /// Taken from DoWork's sender; both the polling loop and the packet handlers use it for
            /// cancellation checks and progress reports.
            /// </summary>
            private BackgroundWorker bw;
        #endregion




        #region Properties
            /** Sensor information */
            public SensorInformationPacket SensorInformation                       { get;         set;     }
            /** Logger information */
            public InstrumentLoggerInformationPacket LoggerInformation             { get;         set;     }
            /** Configuration information */
            public InstrumentConfigurationPacket ConfigurationInformation          { get;         set;     }
        #endregion        


        #region IDisposable Members
            /// <summary>
            /// Empty: the connection is released at the end of DoWork, not here.
            /// </summary>
            public void Dispose()
            {
            }
        #endregion


        #region ILoggerSettings Members

            /** Get the name of the instrument */
            string ThermaDataStudio.CommonInterfaces2.ILoggerSettings.InstrumentName
            {
                // Read from the configuration packet, so this throws until a run has stored
                // ConfigurationInformation; the other getters depend on their packets in the same
                // way.
                get      {  return ConfigurationInformation.InstrumentName;        }
            }

            /** Get the desired time between readings */
            TimeSpan ILoggerSettings.IntervalBetweenReadings
            {
                get      {  return LoggerInformation.RecordingInterval;   }
            }

            /** Get the desired time between transmissions */
            TimeSpan ILoggerSettings.IntervalBetweenTransmissions
            {
                // Reports the same RecordingInterval as IntervalBetweenReadings; no separate
                // transmission interval is read from the logger.
                get      {  return LoggerInformation.RecordingInterval;    }
            }

            /** Get the length of time to delay the beginning of the log */
            TimeSpan ILoggerSettings.StartDelay
            {
                get      {  return LoggerInformation.Delay;      }
            }

            /** Get the time to start the log */            
            TORLANOR.ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecified ILoggerSettings.LogStartsAutomaticallyAt
            {
                // The logger holds its start time in UTC; ToLocalTime converts it and keeps
                // NotSpecified as NotSpecified.
                get      {  return ToLocalTime(LoggerInformation.StartAtTime);     }
            }

            /** Get the stop time of the log */
            TORLANOR.ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecified ILoggerSettings.LogStopsAutomaticallyAt
            {
                get      {  return ToLocalTime(LoggerInformation.StopAtTime);    }
            }

            /** Get the number of readings after which to stop the log */
            int ILoggerSettings.StopAfterXReadings
            {               
                get { return (int)LoggerInformation.StopAtNumberOfReadings; }
            }

            /** Get the auto-start mode of the Log */
            StartModeEnum ILoggerSettings.StartMode
            {
                // EnumMapper translates the protocol's start-mode enum into the common-interface
                // enum; the mapping itself lives there.
                get      { return ThermaDataLite.EnumMapper.MapToCommonInterfaces2(LoggerInformation.Start_Mode); }
            }

            /** Get the auto-Stop mode of the Log */
            StopModeEnum ILoggerSettings.StopMode
            {
                get      { return ThermaDataLite.EnumMapper.MapToCommonInterfaces2(LoggerInformation.Stop_Mode); }
            }

            /** Get the sensors supported by the logger */  
            ISensorSettings[] ILoggerSettings.Sensors
            {
                // The instrument has one sensor and this object implements ISensorSettings itself,
                // so the array always holds exactly one element: this.
                get      {  return new ISensorSettings[] { this };    }
            }

            /** The threshold which will trigger the beginning of logging */
            ReadingValue ILoggerSettings.StartWhenPassingLimit
            {
                // The threshold is tagged with the unit chosen by the sensor's Sc_Ft flag, so
                // SensorInformation must be stored as well as LoggerInformation.
                get      { return ToReadingValue(LoggerInformation.StartThreshold);   }
            }

            /** The threshold which will trigger the end of logging */
            ReadingValue ILoggerSettings.StopWhenPassingLimit
            {
                // No stop threshold is read from the logger; this always returns null.
                get      { return null;   }
            }

            /** Audit is not supported by this logger */
            bool ILoggerSettings.AuditEnable
            {
                get {  return false; }
            }

            /** Instruction text lines read from the logger memory */
            IList<string> ILoggerSettings.InstructionText
            {
                // A new list is built on each call from the seven fields in order; any line the
                // logger did not send keeps its string.Empty default.
                get { return new List<string> {InstructionsLine1, InstructionsLine2, InstructionsLine3, InstructionsLine4, InstructionsLine5, InstructionsLine6, InstructionsLine7 }; }
            }

            /** Temperature units as a reading type */
            ReadingValueUnitsOrSpecialEnum ILoggerSettings.DisplayUnitsForTemperature
            {
                get      
                {  
                    // Sc_Ft set means Fahrenheit; any other flag combination falls through to
                    // Celcius, the same rule ToReadingValue uses.
                    if (SensorInformation.SensorConfiguration.HasFlag(SensorInformationPacket.SensorConfig.Sc_Ft)) return ReadingValueUnitsOrSpecialEnum.Fahrenheit;

                    return ReadingValueUnitsOrSpecialEnum.Celcius;
                }
            }

        #endregion


        #region ISensorSettings Members

            /** Input enabled yes/no */
            bool ISensorSettings.InputEnabled
            {
                // Fixed answers: input enabled, both alarms and latching always report true and
                // both alarm delays report zero, none of them read from the logger.
                get      {  return true;    }
            }

            /** What is the name used for this sensor type? */
            string ISensorSettings.SensorName
            {
                // The single sensor takes the instrument's name from the configuration packet.
                get      {  return ConfigurationInformation.InstrumentName;   }
            }

            /** Is high alarm enabled? */
            bool ISensorSettings.HighAlarmEnabled
            {
                get      {  return true;   }
            }

            /** Is low alarm enabled? */
            bool ISensorSettings.LowAlarmEnabled
            {
                get      {  return true;   }
            }

            /** The high alarm limit? */
            ReadingValue ISensorSettings.HighLimit
            {
                // Both limits go through ToReadingValue, so they carry the same unit that
                // DisplayUnitsForTemperature reports.
                get      {  return ToReadingValue(SensorInformation.SensorHighLimit);   }
            }

            /** The low alarm limit? */
            ReadingValue ISensorSettings.LowLimit
            {
                get      {  return ToReadingValue(SensorInformation.SensorLowLimit);   }
            }

            /** Does alarm latch on read? */
            bool ISensorSettings.AlarmIsLatching
            {
                get      {  return true;    }
            }

            /** Session alarm delay which during which high/low alarms will be delayed before triggering */
            TimeSpan ISensorSettings.ThisLogAlarmDelay
            {
                get      {  return TimeSpan.Zero;          }
            }

            /** All time alarm delay which during which high/low alarms will be delayed before triggering (across all logs) */
            TimeSpan ISensorSettings.ThisTimeAlarmDelay
            {
                get      {  return TimeSpan.Zero;          }
            }
        #endregion
        #region ICommsStateMachine Members
            /** Get the text to display when running the support object */
            public string OverrideTitleAs
            {
                // Uses only cl, so the title is available from construction onward, before any
                // run.
                get      {  return "Getting instrument configuration for " + cl.DisplayName; }
            }
        #endregion





        /// <summary>
        /// ClOnInstrumentInstructionsReceived fills these by line number 0 to 6 and InstructionText
        /// reads them back; they start empty so an unread line yields an empty string rather than
        /// null.
        /// </summary>
        public string InstructionsLine1 = string.Empty;
        public string InstructionsLine2 = string.Empty;
        public string InstructionsLine3 = string.Empty;
        public string InstructionsLine4 = string.Empty;
        public string InstructionsLine5 = string.Empty;
        public string InstructionsLine6 = string.Empty;
        public string InstructionsLine7 = string.Empty;




        /// <summary>
        /// Only stores the connection; nothing is opened or requested until DoWork runs.
        /// </summary>
        public GetSettingsSupportObject(ConnectedMK1Logger cl)
        {
            this.cl = cl;
        }

        
        
        //*********************************************************************
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            // The sender must be a BackgroundWorker with WorkerReportsProgress enabled: any other
            // sender leaves this null, so the first cancellation check throws, and ReportProgress
            // throws when progress reporting is off.
            this.bw = sender as BackgroundWorker;
            // A new machine is built for every run. Each ReadyToRequest state sends its request on
            // entry (logger information on entry to RequestedLoggerInformation) and moves straight
            // to the matching Requested state. The packet handler for
            // that reply then fires PacketValidated. The order is logger, sensor, configuration,
            // instructions, then DoneOK.
            machine = new Stateless.StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger>(GetStatusSupportObjectState.Begin);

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

            machine.Configure(GetStatusSupportObjectState.RequestedLoggerInformation)
                   .OnEntry(() => this.cl.RequestNewLoggerInformationFromInstrument())
                   .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestSensorInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            // The other three Requested states send nothing on entry, because the OnEntry action
            // of the preceding ReadyToRequest state has already sent their request before firing
            // PacketRequestSucceed.
            machine.Configure(GetStatusSupportObjectState.RequestedSensorInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestConfigurationInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedConfigurationInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestInstructions)
                   .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedInstructions)
                   .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.DoneOK)
                   .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            // Open sits inside the try, so the finally block unsubscribes and disposes the
            // connection even when opening throws.
            try
            {
                this.cl.Open();

                // Handlers are attached before the first trigger fires, so they are already in
                // place when the logger-information request goes out.
                this.cl.InstrumentConfigurationPacketReceived += ClOnInstrumentConfigurationPacketReceived;
                this.cl.InstrumentLiveInformationReceived += ClOnInstrumentLiveInformationReceived;
                this.cl.InstrumentLoggerInformaionReceived += ClOnInstrumentLoggerInformationReceived;
                this.cl.InstrumentSensorInformationReceived += ClOnInstrumentSensorInformationReceived;
                this.cl.InstrumentInstructionsReceived += ClOnInstrumentInstructionsReceived;

                // Moves Begin to ReadyToRequestLoggerInformation, whose entry action fires
                // PacketRequestSucceed into the state that sends the first request, so this one
                // call starts the whole chain.
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);

                // One five-second budget covers all four exchanges together, not each one: if the
                // logger, sensor and configuration replies take 4.8 s in total, the instruction
                // lines have about 0.2 s left.
                DateTime timeout = DateTime.Now + TimeSpan.FromSeconds(5);

                // Checks run in this order on every pass, so cancellation and then timeout take
                // precedence over a DoneOK reached in the same pass; each exit reports 100 percent
                // and sets e.Result to true only for DoneOK.
                while (true)
                {
                    if (this.bw.CancellationPending)
                    {
                        e.Result = false;
                        bw.ReportProgress(100);
                        return;
                    }

                    if (DateTime.Now > timeout) // timeout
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

                    // Yields, then waits about 10 ms, so the state is polled roughly 100 times a
                    // second, about 500 passes before the timeout.
                    Thread.Sleep(0);
                    Thread.Sleep(10);
                }
            }
            finally
            {                
                // Every handler is detached before the connection is disposed, on every exit path
                // including exceptions.
                this.cl.InstrumentConfigurationPacketReceived -= ClOnInstrumentConfigurationPacketReceived;
                this.cl.InstrumentLiveInformationReceived -= ClOnInstrumentLiveInformationReceived;
                this.cl.InstrumentLoggerInformaionReceived -= ClOnInstrumentLoggerInformationReceived;
                this.cl.InstrumentSensorInformationReceived -= ClOnInstrumentSensorInformationReceived;
                this.cl.InstrumentInstructionsReceived -= ClOnInstrumentInstructionsReceived;
                cl.Dispose();
            }
        }

        

        //*********************************************************************
        private void ClOnInstrumentInstructionsReceived(object sender, InstructionTextPacket e)
        {
            // Line numbers 0 to 5 store their text with leading and trailing NUL characters
            // removed and report 40 to 90 percent in steps of 10; numbers outside 0 to 6 are
            // ignored.
            switch (e.LineNumber)
            {
                case 0:
                    InstructionsLine1 = e.InstructionLine.Trim('\0');
                    bw.ReportProgress(40);
                    break;
                case 1:
                    InstructionsLine2 = e.InstructionLine.Trim('\0');
                    bw.ReportProgress(50);
                    break;
                case 2:
                    InstructionsLine3 = e.InstructionLine.Trim('\0');
                    bw.ReportProgress(60);
                    break;
                case 3:
                    InstructionsLine4 = e.InstructionLine.Trim('\0');
                    bw.ReportProgress(70);
                    break;
                case 4:
                    InstructionsLine5 = e.InstructionLine.Trim('\0');
                    bw.ReportProgress(80);
                    break;
                case 5:
                    InstructionsLine6 = e.InstructionLine.Trim('\0');
                    bw.ReportProgress(90);
                    break;
                case 6:
                    InstructionsLine7 = e.InstructionLine.Trim('\0');
                    if (machine.State == GetStatusSupportObjectState.RequestedInstructions)
                    {
                        machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                    }
                    break;
            }
        }



        //*********************************************************************
        private void ClOnInstrumentSensorInformationReceived(object sender, SensorInformationPacket e)
        {
            // The packet is stored whatever the machine's state, but only a reply that arrives in
            // RequestedSensorInformation advances the sequence; a reply received while still in
            // ReadyToRequestSensorInformation is kept without firing PacketValidated.
            SensorInformation = e;
            bw.ReportProgress(20);

            if (machine.State == GetStatusSupportObjectState.RequestedSensorInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                return;
            }
        }

        //*********************************************************************
        private void ClOnInstrumentLoggerInformationReceived(object sender, InstrumentLoggerInformationPacket e)
        {
            this.LoggerInformation = e;
            // 10 percent marks the first of the four exchanges; the later handlers report 20, 30,
            // and then 40 to 90.
            bw.ReportProgress(10);
            
            if (machine.State == GetStatusSupportObjectState.RequestedLoggerInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                return;
            }
        }

        //*********************************************************************
        private void ClOnInstrumentLiveInformationReceived(object sender, LiveTemperaturePacket e)
        {
        }

        //*********************************************************************
        private void ClOnInstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
        {
            // Stored before the state check, as in the other handlers, so a later configuration
            // packet still replaces ConfigurationInformation even outside the sequence.
            ConfigurationInformation = e;
            bw.ReportProgress(30);

            if (machine.State == GetStatusSupportObjectState.RequestedConfigurationInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
            }
        }


        //*********************************************************************
        private TORLANOR.ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecified ToLocalTime(TORLANOR.ThermaDataLoggerMK1.Protocol.Types.UtcDateTimeOrNotSpecified stopAtTime)
        {
            // Starts as NotSpecified and is replaced only when the logger value is Specified.
            TORLANOR.ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecified result = ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecified.NotSpecified;

            if (stopAtTime.State == TORLANOR.ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                result = new ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecified();
                result.State = EnumMapper.MapToCommonInterfaces2(stopAtTime.State);
                // Shifts the UTC value by the local zone's offset at that instant; for example,
                // 12:00 UTC with a +02:00 offset becomes 14:00.
                result.Value = stopAtTime.Value +  TimeZoneInfo.Local.GetUtcOffset(stopAtTime.Value);
            }
            return result;
        }



        

        //*********************************************************************
        public ReadingValue ToReadingValue(TORLANOR.ThermaDataLoggerMK1.Protocol.Types.Temperature value)
        {
            // The Sc_Ft flag only selects the unit label; value.Reading is passed through
            // unconverted. SensorInformation must already be stored.
            return new ReadingValue(SensorInformation.SensorConfiguration.HasFlag(SensorInformationPacket.SensorConfig.Sc_Ft) ? ReadingValueUnitsOrSpecialEnum.Fahrenheit : ReadingValueUnitsOrSpecialEnum.Celcius, value.Reading);
        }        

        //*********************************************************************
        private void RequestLoggerInformation()
        {
            // The request itself is sent on entry to RequestedLoggerInformation, so the reply
            // cannot arrive before the machine is in that state.
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        //*********************************************************************
        private void RequestSensorInformation()
        {
            // The request goes out before PacketRequestSucceed moves the machine into
            // RequestedSensorInformation, the state the sensor handler waits for.
            this.cl.RequestNewSensorInformationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        //*********************************************************************
        private void RequestConfigurationInformation()
        {
            // Same order for configuration: send first, then move to
            // RequestedConfigurationInformation.
            this.cl.RequestNewConfigurationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }


        //*********************************************************************
        private void RequestInstructions()
        {
            // Asks for the instruction text; the handler expects replies numbered 0 to 6 and
            // finishes the sequence on 6.
            this.cl.RequestInstructionsFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }



        /// <summary>
        /// Begin, then a ReadyToRequest and Requested pair for each of the four packets, ending in
        /// DoneOK or Failed; the polling loop treats those last two as terminal.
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
        }

        /// <summary>
        /// PacketRequestSucceed moves a ReadyToRequest state to its Requested state,
        /// PacketValidated moves on from a Requested state, and the two failure triggers lead to
        /// Failed.
        /// </summary>
        internal enum GetStatusSupportObjectTrigger
        {
            PacketRequestSucceed,
            PacketRequestFailed,
            PacketValidated,
            PacketInvalid
        }
    }
}
