/*
 * Reads a connected stainless-steel logger's logger, sensor, configuration, calibration and
 * live-temperature packets one after another inside a BackgroundWorker, using a Stateless state
 * machine to order the requests. DoWork opens the connection, attaches five packet handlers and
 * fires the first trigger. Each handler stores its packet and, when the machine is waiting for
 * that packet, advances it, and the next state's entry action sends the following request. DoWork
 * itself only polls the machine state, cancellation and a five-second deadline, then sets the
 * worker result. The handlers and DoWork share the machine and worker fields, which DoWork assigns
 * before any handler is attached.
 */
namespace TORLANOR.StainlessSteelPro
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using JetBrains.Annotations;
    using ThermaDataLogger.StainlessSteel.Comms_State_Machines;
    using ThermaDataLogger.StainlessSteel.Protocol.Packets;
    using Stateless;


    /// <summary>
    /// Each DoWork call builds a fresh machine and disposes the connection when it ends. The five
    /// packet properties keep whatever was last received, including packets that arrived out of
    /// turn.
    /// </summary>
    internal class GetStatusAndCalibrationSupportObject : ICommsStateMachine, IDisposable
    {
        /// <summary>
        /// Each packet has a ReadyToRequest and Requested pair. DoneOK and Failed have no
        /// configured transitions, so the machine stays in them once entered.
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
            ReadyToRequestCalibrationInformation,
            RequestedCalibrationInformation,
            ReadyToRequestLiveInformation,
            RequestedLiveInformation,
            DoneOK,
            Failed,
        }

        /// <summary>
        /// PacketRequestSucceed moves a ReadyToRequest state to its Requested state, and
        /// PacketValidated moves Begin or a Requested state onward; the two failure triggers lead
        /// only to Failed.
        /// </summary>
        internal enum GetStatusSupportObjectTrigger
        {
            PacketRequestSucceed,
            PacketRequestFailed,
            PacketValidated,
            PacketInvalid,
        }

        /// <summary>
        /// Source of the five packet events; DoWork opens it and disposes it in its finally block.
        /// </summary>
        private ConnectedStainlessSteelProLogger cl;
        /// <summary>
        /// Handlers read its State, so DoWork creates it before they are attached.
        /// </summary>
        private StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger> machine;
        /// <summary>
        /// Kept so the packet handlers, which run outside the polling loop, can report progress.
        /// </summary>
        private BackgroundWorker bw;

        public bool ShowCancelButton
        {
            get { return true; }
        }
        /// <summary>
        /// Each packet property is set on every matching event while the handlers are attached,
        /// even when the machine is not waiting for that packet, so a value may come from a packet
        /// that did not advance the sequence.
        /// </summary>
        public InstrumentCalibrationPacket CalibrationInformation { get; set; }
        public SensorInformationPacket SensorInformation { get; set; }
        public InstrumentLoggerInformationPacket LoggerInformation { get; set; }
        public LiveTemperaturePacket LiveInformation { get; set; }
        public InstrumentConfigurationPacket ConfigurationInformation { get; set; }

        /// <summary>
        /// Built from the connection's display name each time it is read.
        /// </summary>
        public string OverrideTitleAs
        {
            get { return "Getting configuration from " + cl.DisplayName; }
        }
        public void Dispose()
        {
        }

        
        /// <summary>
        /// NotNull is only an annotation for analysis tools; no null check is made here.
        /// </summary>
        public GetStatusAndCalibrationSupportObject([NotNull] ConnectedStainlessSteelProLogger instrument)
        {
            cl = instrument;
        }

        /// <summary>
        /// Every handler stores the packet, then fires PacketValidated only when the packet is
        /// non-null and the machine is in the matching Requested state. The state check matters
        /// because Stateless throws on a trigger the current state does not permit, so a late or
        /// duplicate packet is kept but leaves the machine alone.
        /// </summary>
        private void Cl_InstrumentCalibrationPacketReceived(object sender, InstrumentCalibrationPacket e)
        {
            CalibrationInformation = e;

            if (CalibrationInformation != null && machine.State == GetStatusSupportObjectState.RequestedCalibrationInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                // Progress runs 10, 30, 50, 70, 90 in request order (logger, sensor,
                // configuration, calibration, live), and DoWork reports 100 when it stops.
                bw.ReportProgress(70);
            }
        }
        private void ClOnInstrumentSensorInformationReceived(object sender, SensorInformationPacket e)
        {
            SensorInformation = e;

            if (SensorInformation != null && machine.State == GetStatusSupportObjectState.RequestedSensorInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                bw.ReportProgress(30);
            }
        }

        private void ClOnInstrumentLoggerInformationReceived(object sender, InstrumentLoggerInformationPacket e)
        {
            LoggerInformation = e;

            if (LoggerInformation != null && machine.State == GetStatusSupportObjectState.RequestedLoggerInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                bw.ReportProgress(10);
            }
        }

        private void ClOnInstrumentLiveInformationReceived(object sender, LiveTemperaturePacket e)
        {
            LiveInformation = e;

            if (LiveInformation != null && machine.State == GetStatusSupportObjectState.RequestedLiveInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                bw.ReportProgress(90);
            }
        }


        private void ClOnInstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
        {
            ConfigurationInformation = e;

            if (ConfigurationInformation != null && machine.State == GetStatusSupportObjectState.RequestedConfigurationInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                bw.ReportProgress(50);
            }
        }

        /// <summary>
        /// Unlike the other four request methods it calls nothing on the connection; firing here is
        /// what enters the state whose entry action sends the request.
        /// </summary>
        private void RequestLoggerInformation()
        {
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// The request goes out before the trigger moves the machine into the Requested state. The
        /// configuration, calibration and live methods below use the same order.
        /// </summary>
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

        private void RequestCalibrationInformation()
        {
            cl.RequestNewCalibrationInformationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }
        private void RequestLiveReading()
        {
            cl.RequestLiveReading();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// Runs as a BackgroundWorker DoWork handler, and sender must be that worker because
        /// progress, cancellation and the result all go through it. The worker needs progress
        /// reporting enabled for ReportProgress, and cancellation support for CancellationPending
        /// to become true.
        /// </summary>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            var sCasted = sender as BackgroundWorker;

            bw = sCasted;

            // A new machine per run starts at Begin, so no state from an earlier call carries
            // over.
            machine = new StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger>(GetStatusSupportObjectState.Begin);

            machine.Configure(GetStatusSupportObjectState.Begin)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestLoggerInformation);
                
            // Each ReadyToRequest state sends its request on entry (logger information on entry to
            // RequestedLoggerInformation) and then moves straight to the matching Requested state. The matching reply fires PacketValidated, which enters the
            // next ReadyToRequest state. The order is logger, sensor, configuration, calibration,
            // live, then DoneOK.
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

            machine.Configure(GetStatusSupportObjectState.ReadyToRequestCalibrationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed, GetStatusSupportObjectState.RequestedCalibrationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed, GetStatusSupportObjectState.Failed)
                .OnEntry(RequestCalibrationInformation);

            machine.Configure(GetStatusSupportObjectState.ReadyToRequestLiveInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed, GetStatusSupportObjectState.RequestedLiveInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed, GetStatusSupportObjectState.Failed)
                .OnEntry(RequestLiveReading);


            machine.Configure(GetStatusSupportObjectState.RequestedLoggerInformation)
                .OnEntry(() => cl.RequestNewLoggerInformationFromInstrument())
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestCalibrationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedCalibrationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.ReadyToRequestLiveInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            // PacketValidated on the live reading is the only route to DoneOK.
            machine.Configure(GetStatusSupportObjectState.RequestedLiveInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated, GetStatusSupportObjectState.DoneOK)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid, GetStatusSupportObjectState.Failed);

            try
            {
                // If Open throws, the finally block still detaches the handlers and disposes the
                // connection. Removing a handler that was never added does nothing.
                cl.Open();
                cl.InstrumentConfigurationPacketReceived += ClOnInstrumentConfigurationPacketReceived;
                cl.InstrumentLiveInformationReceived += ClOnInstrumentLiveInformationReceived;
                cl.InstrumentLoggerInformaionReceived += ClOnInstrumentLoggerInformationReceived;
                cl.InstrumentSensorInformationReceived += ClOnInstrumentSensorInformationReceived;
                cl.InstrumentCalibrationPacketReceived += Cl_InstrumentCalibrationPacketReceived;

                // The handlers are attached before this first trigger because it sends the logger
                // request through Begin, ReadyToRequestLoggerInformation and
                // RequestedLoggerInformation. A reply raised before subscription would never reach
                // this object.
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);

                // One five-second deadline covers all five exchanges and is not reset as each
                // packet arrives. For example, if each reply takes 1.2 s, the fifth lands at 6 s,
                // after the deadline, and the run ends false.
                var endTime = DateTime.Now + TimeSpan.FromSeconds(5);

                // All state changes happen in the packet handlers; this loop only polls. Checks
                // run in the order cancellation, timeout, done, failed, so a cancel request wins
                // even if the last packet has already arrived.
                while (true)
                {
                    if (bw.CancellationPending)
                    {
                        e.Result = false;
                        // Setting Cancel marks the run as cancelled for the worker's completion
                        // event, alongside the false result.
                        e.Cancel = true;
                        bw.ReportProgress(100);
                        break;
                    }
                    if (DateTime.Now > endTime)
                    {
                        e.Result = false;
                        bw.ReportProgress(100);
                        break;
                    }

                    // DoneOK is checked after the deadline, so a run whose last packet lands just
                    // after the deadline still ends false.
                    if (machine.State == GetStatusSupportObjectState.DoneOK)
                    {
                        e.Result = true;
                        bw.ReportProgress(100);
                        break;
                    }
                    // Failed is reached only through PacketRequestFailed or PacketInvalid.
                    if (machine.State == GetStatusSupportObjectState.Failed)
                    {
                        e.Result = false;
                        bw.ReportProgress(100);
                        break;
                    }

                    // Sleep(0) gives up the rest of the time slice, and Sleep(10) sets a polling
                    // interval of about 10 ms. That interval bounds how late a finished, failed or
                    // cancelled run is noticed.
                    Thread.Sleep(0);
                    Thread.Sleep(10);
                }
            }
            finally
            {
                // The handlers are detached before the connection is disposed, so no packet
                // reaches this object after the run. The finally block runs on every exit path,
                // including an exception from Open.
                cl.InstrumentCalibrationPacketReceived -= Cl_InstrumentCalibrationPacketReceived;
                cl.InstrumentConfigurationPacketReceived -= ClOnInstrumentConfigurationPacketReceived;
                cl.InstrumentLiveInformationReceived -= ClOnInstrumentLiveInformationReceived;
                cl.InstrumentLoggerInformaionReceived -= ClOnInstrumentLoggerInformationReceived;
                cl.InstrumentSensorInformationReceived -= ClOnInstrumentSensorInformationReceived;
                // The connection is disposed at the end of every run, whether it succeeded,
                // failed, timed out or was cancelled.
                cl.Dispose();
            }
        }
    }
}
