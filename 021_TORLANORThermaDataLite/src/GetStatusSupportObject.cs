/*
 * Reads a connected MK1 logger's logger, sensor and configuration packets in sequence on a
 * BackgroundWorker thread and keeps them in three public properties for the caller. DoWork builds
 * a Stateless machine whose state entries send each request. It attaches handlers that store each
 * reply and advance the machine, then polls until the machine finishes, fails, is cancelled or
 * five seconds pass. e.Result is true only when all three replies were accepted in order, and the
 * only progress reported is 100 percent on exit.
 */
using System;
using System.ComponentModel;
using System.Threading;
using TORLANOR.ThermaDataLite.Comms_State_Machines;
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using Stateless;
using TORLANOR.ThermaDataStudio.CommonInterfaces.Extensions.Utilities;

using GetStatusSupportObjectState = TORLANOR.ThermaDataLite.GetStatusSupportObject.GetStatusSupportObjectState;
using GetStatusSupportObjectTrigger = TORLANOR.ThermaDataLite.GetStatusSupportObject.GetStatusSupportObjectTrigger;

namespace TORLANOR.ThermaDataLite
{   
    //*********************************************************************
    class GetStatusSupportObject : ICommsStateMachine, IDisposable
    {
        #region Private Members
            /// <summary>
            /// Connection given to the constructor; DoWork opens it, sends every request through
            /// it, and disposes it when the run ends.
            /// </summary>
            ConnectedMK1Logger cl;
            /// <summary>
            /// Built afresh in each DoWork run; the handlers compare its State to decide whether a
            /// reply advances the sequence.
            /// </summary>
            private StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger> machine;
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


        //*********************************************************************
        public GetStatusSupportObject(ConnectedMK1Logger cl)
        {
            this.cl = cl;
        }

        /** Get the text to display when running the support object */
        public string OverrideTitleAs
        {
          get { return "Getting Status from " + cl.DisplayName; }
        }

        //*********************************************************************
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            // The sender must be a BackgroundWorker, otherwise this is null and the first
            // cancellation check throws; ReportProgress also needs WorkerReportsProgress enabled.
            this.bw = sender as BackgroundWorker;
            // The sequence is logger, sensor, configuration, then DoneOK: each ReadyToRequest
            // state sends its request on entry and fires PacketRequestSucceed, except that the
            // logger request is sent on entry to RequestedLoggerInformation, and each reply
            // handler fires PacketValidated.
            machine = new Stateless.StateMachine< GetStatusSupportObjectState , GetStatusSupportObjectTrigger >(GetStatusSupportObjectState.Begin);

            machine.Configure(GetStatusSupportObjectState.Begin)
                   .Permit(GetStatusSupportObjectTrigger.PacketValidated , GetStatusSupportObjectState.ReadyToRequestLoggerInformation);


            machine.Configure(GetStatusSupportObjectState.ReadyToRequestLoggerInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed, GetStatusSupportObjectState.RequestedLoggerInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed, GetStatusSupportObjectState.Failed)                   
                   .OnEntry(()=>RequestLoggerInformation());

            machine.Configure(GetStatusSupportObjectState.ReadyToRequestSensorInformation )
                   .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed, GetStatusSupportObjectState.RequestedSensorInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed, GetStatusSupportObjectState.Failed)
                   .OnEntry( ()=>RequestSensorInformation() );
        

            machine.Configure(GetStatusSupportObjectState.ReadyToRequestConfigurationInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed, GetStatusSupportObjectState.RequestedConfigurationInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed, GetStatusSupportObjectState.Failed)
                   .OnEntry(()=>RequestConfigurationInformation() );

            
            machine.Configure(GetStatusSupportObjectState.RequestedLoggerInformation )
                   .OnEntry(() => cl.RequestNewLoggerInformationFromInstrument())
                   .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestSensorInformation )
                   .Permit(GetStatusSupportObjectTrigger.PacketInvalid , GetStatusSupportObjectState.Failed );

            machine.Configure(GetStatusSupportObjectState.RequestedSensorInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketValidated , GetStatusSupportObjectState.ReadyToRequestConfigurationInformation)
                   .Permit(GetStatusSupportObjectTrigger.PacketInvalid , GetStatusSupportObjectState.Failed );

            // Configuration is the last exchange here, so its PacketValidated leads straight to
            // DoneOK.
            machine.Configure(GetStatusSupportObjectState.RequestedConfigurationInformation)                   
                   .Permit(GetStatusSupportObjectTrigger.PacketValidated , GetStatusSupportObjectState.DoneOK)
                   .Permit(GetStatusSupportObjectTrigger.PacketInvalid , GetStatusSupportObjectState.Failed );


            // Open sits inside the try, so the finally block unsubscribes and disposes the
            // connection even if opening throws.
            try
            {
                cl.Open();

                this.cl.InstrumentConfigurationPacketReceived += ClOnInstrumentConfigurationPacketReceived;
                this.cl.InstrumentLiveInformationReceived += ClOnInstrumentLiveInformationReceived;
                this.cl.InstrumentLoggerInformaionReceived += ClOnInstrumentLoggerInformaionReceived;
                this.cl.InstrumentSensorInformationReceived += ClOnInstrumentSensorInformationReceived;


                // This single trigger starts the whole chain: Begin moves to
                // ReadyToRequestLoggerInformation, whose entry action moves on to the state that
                // sends the first request.
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);

                // One five-second budget covers all three exchanges together, not each one: if the
                // first two take 4 s, the configuration reply has 1 s left.
                DateTime timeout = DateTime.Now + TimeSpan.FromSeconds(5);

                // Cancellation and timeout are checked before DoneOK, so a run that completes in
                // the same pass as the deadline still returns false.
                while (true)
                {
                    if (bw.CancellationPending)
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

                    // Yields, then sleeps about 10 ms, polling roughly 100 times a second.
                    Thread.Sleep(0);
                    Thread.Sleep(10);
                }
            }
            finally
            {                
                // Handlers are detached and the connection disposed on every exit path, including
                // exceptions.
                this.cl.InstrumentConfigurationPacketReceived -= ClOnInstrumentConfigurationPacketReceived;
                this.cl.InstrumentLiveInformationReceived -= ClOnInstrumentLiveInformationReceived;
                this.cl.InstrumentLoggerInformaionReceived -= ClOnInstrumentLoggerInformaionReceived;
                this.cl.InstrumentSensorInformationReceived -= ClOnInstrumentSensorInformationReceived;
                cl.Dispose();
            }
        }

        private void ClOnInstrumentSensorInformationReceived(object sender, SensorInformationPacket e)
        {
            SensorInformation = e;

            // The packet is always stored, but it advances the machine only if it is non-null and
            // the machine is waiting in RequestedSensorInformation; a reply seen while still in
            // the ReadyToRequest state is kept without firing PacketValidated.
            if ((SensorInformation != null) &&
                (machine.State == GetStatusSupportObjectState.RequestedSensorInformation))
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                return;
            }
        }

        private void ClOnInstrumentLoggerInformaionReceived(object sender, InstrumentLoggerInformationPacket e )
        {
            LoggerInformation = e;

            // Same rule for logger information: only a non-null packet received in
            // RequestedLoggerInformation fires PacketValidated.
            if ((LoggerInformation != null) &&
                (machine.State == GetStatusSupportObjectState.RequestedLoggerInformation ))
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                return;
            }
        }

        /// <summary>
        /// Live temperature packets are subscribed to but ignored.
        /// </summary>
        private void ClOnInstrumentLiveInformationReceived(object sender, LiveTemperaturePacket e)
        {
        }


        private void ClOnInstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
        {
            ConfigurationInformation = e;

            // This is the final reply: firing PacketValidated here moves the machine to DoneOK,
            // which the polling loop then reports as success.
            if ((ConfigurationInformation != null) && 
                (machine.State == GetStatusSupportObjectState.RequestedConfigurationInformation))
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
            }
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
          // RequestedSensorInformation.
          cl.RequestNewSensorInformationFromInstrument();
          machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        //*********************************************************************
        private void RequestConfigurationInformation()
        {
          // Same order for configuration: send first, then move to
          // RequestedConfigurationInformation.
          cl.RequestNewConfigurationFromInstrument();
          machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// Same pattern as GetSettingsSupportObject but without the instruction-text states; DoneOK
        /// and Failed end the polling loop.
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
            DoneOK,
            Failed
        }

        /// <summary>
        /// Only PacketRequestSucceed and PacketValidated move the normal sequence forward; the
        /// other two lead to Failed.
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
