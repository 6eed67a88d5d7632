/*
 * Runs a three-step status read from a connected logger on a BackgroundWorker thread: logger
 * information, then sensor information, then configuration. A Stateless state machine drives the
 * sequence. Entering each Ready state sends a request and moves on to the matching Requested
 * state. When the expected packet arrives, the packet-received handler fires PacketValidated to
 * move to the next step. DoWork opens the logger, attaches the handlers and starts the first step,
 * then polls until the machine reaches DoneOK or Failed, the worker is cancelled or five seconds
 * pass. The received packets stay in the three public properties, and the logger is disposed when
 * DoWork ends.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Stateless;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// The machine is rebuilt on each DoWork call, but the logger given to the constructor is
    /// disposed when that call ends.
    /// </summary>
    internal class GetStatusSupportObject: ICommsStateMachine, IDisposable
    {
        #region ICommsStateMachine Members

        public bool ShowCancelButton
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// Each request has a Ready state, whose entry action sends it, and a Requested state that
        /// waits for the reply. DoneOK and Failed end the polling loop in DoWork.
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

        internal enum GetStatusSupportObjectTrigger
        {
            PacketRequestSucceed,
            PacketRequestFailed,
            PacketValidated,
            PacketInvalid
        }

        private ConnectedStainlessSteelProLogger cl;
        private StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger> machine;
        private BackgroundWorker bw;

        public GetStatusSupportObject(ConnectedStainlessSteelProLogger cl)
        {
            this.cl = cl;
        }

        #region ICommsStateMachine Members

        public string OverrideTitleAs
        {
            get { return "Getting Status from " + cl.DisplayName; }
        }

        public void DoWork(object sender, DoWorkEventArgs e)
        {
            bw = sender as BackgroundWorker;

            // A fresh machine starts in Begin, whose only exit is PacketValidated, so nothing is
            // requested until the Fire below.
            machine = new StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger>(GetStatusSupportObjectState.Begin);

            machine.Configure(GetStatusSupportObjectState.Begin)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestLoggerInformation);

            // OnEntry runs the request helper as the machine enters this state, and the helper
            // fires PacketRequestSucceed itself. So a single PacketValidated carries the machine
            // through the next Ready state into the next Requested state.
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

            // Only the packet handlers fire PacketValidated in the Requested states. Stateless
            // throws when the current state does not permit a trigger, which is why each handler
            // checks the state before firing.
            machine.Configure(GetStatusSupportObjectState.RequestedLoggerInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.DoneOK)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            // Handlers are attached after Open and before the first Fire, so a handler is already
            // in place when the reply to the logger-information request comes back.
            try
            {
                cl.Open();

                cl.InstrumentConfigurationPacketReceived += ClOnInstrumentConfigurationPacketReceived;
                cl.InstrumentLiveInformationReceived += ClOnInstrumentLiveInformationReceived;
                cl.InstrumentLoggerInformaionReceived += ClOnInstrumentLoggerInformaionReceived;
                cl.InstrumentSensorInformationReceived += ClOnInstrumentSensorInformationReceived;
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);

                // The five seconds cover the whole sequence of three requests, not each one.
                DateTime comsTime = DateTime.Now + TimeSpan.FromSeconds(5);

                while (true)
                {
                    // The checks run in this order, so a cancel wins over a timeout, and a timeout
                    // wins over DoneOK reached in the same pass.
                    if (bw.CancellationPending)
                    {
                        //Cancel the thread.
                        e.Result = false;
                        // Cancel marks the run as cancelled for RunWorkerCompleted.
                        // ReportProgress(100) is sent on every normal return path.
                        e.Cancel = true;
                        bw.ReportProgress(100);
                        return;
                    }
                    if (DateTime.Now > comsTime)
                    {
                        //Timed out.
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
                    // Sleep(0) gives up the rest of the time slice, then Sleep(10) sets the poll
                    // interval to roughly ten milliseconds.
                    Thread.Sleep(0);
                    Thread.Sleep(10);
                }
            }
            finally
            {
                // The finally block also runs when Open or a Fire throws, so the handlers are
                // detached and the logger is disposed on every exit from the try.
                cl.InstrumentConfigurationPacketReceived -= ClOnInstrumentConfigurationPacketReceived;
                cl.InstrumentLiveInformationReceived -= ClOnInstrumentLiveInformationReceived;
                cl.InstrumentLoggerInformaionReceived -= ClOnInstrumentLoggerInformaionReceived;
                cl.InstrumentSensorInformationReceived -= ClOnInstrumentSensorInformationReceived;
                cl.Dispose();
            }
        }

        /// <summary>
        /// Nothing is released here; the logger is disposed at the end of DoWork instead.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion

        /// <summary>
        /// Each property keeps the latest packet of its kind and is set even when a packet arrives
        /// outside its step. Once DoWork reports true, all three hold the packets from this run.
        /// </summary>
        public SensorInformationPacket SensorInformation { get; set; }
        public InstrumentLoggerInformationPacket LoggerInformation { get; set; }
        public InstrumentConfigurationPacket ConfigurationInformation { get; set; }

        #region Events

        /// <summary>
        /// The packet is stored before the check. Only a non-null packet arriving in
        /// RequestedSensorInformation advances the machine, to
        /// ReadyToRequestConfigurationInformation, whose entry sends the next request.
        /// </summary>
        private void ClOnInstrumentSensorInformationReceived(object sender, SensorInformationPacket e)
        {
            SensorInformation = e;
            if (SensorInformation != null && machine.State == GetStatusSupportObjectState.RequestedSensorInformation)
            {
                //Success transition
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
            }
        }

        private void ClOnInstrumentLoggerInformaionReceived(object sender, InstrumentLoggerInformationPacket e)
        {
            LoggerInformation = e;
            if (LoggerInformation != null && machine.State == GetStatusSupportObjectState.RequestedLoggerInformation)
            {
                //Success transition
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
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
            if (ConfigurationInformation != null && machine.State == GetStatusSupportObjectState.RequestedConfigurationInformation)
            {
                //Success transition
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Entry action of ReadyToRequestLoggerInformation: it sends the request without waiting
        /// for the answer, then fires PacketRequestSucceed. The reply is handled later by
        /// ClOnInstrumentLoggerInformaionReceived.
        /// </summary>
        private void RequestLoggerInformation()
        {
            cl.RequestNewLoggerInformationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        private void RequestSensorInformation()
        {
            cl.RequestNewSensorInformationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        private void RequestConfigurationInformation()
        {
            cl.RequestNewConfigurationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        #endregion
    }
}
