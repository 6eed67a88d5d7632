/*
 * Reads a logger's status over one connection in a fixed order: logger information, sensor
 * information, configuration, calibration, then a live temperature reading. DoWork builds a
 * Stateless state machine. Entering each Ready state sends one request and moves to the matching
 * Requested state. The packet-received handlers fire PacketValidated when their packet arrives in
 * that state, which moves the machine to the next Ready state. Meanwhile the worker thread polls
 * the machine state, cancellation and a five-second deadline, reporting progress from 10 to 90 as
 * replies arrive and 100 on exit.
 */
using System;
using System.ComponentModel;
using TORLANOR.ThermaDataLite.Comms_State_Machines;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using Stateless;

namespace TORLANOR.ThermaDataLite
{
    class GetStatusAndCalibrationSupportObject : ICommsStateMachine
    {
        /// <summary>
        /// Each of these properties holds the last packet of its type received while DoWork was
        /// subscribed. The handler stores the packet before checking the state, so a packet
        /// arriving out of sequence still overwrites the property but does not advance the machine.
        /// </summary>
        public InstrumentCalibrationPacket CalibrationInformation { get; set; }
        public SensorInformationPacket SensorInformation { get; set; }
        public InstrumentLoggerInformationPacket LoggerInformation { get; set; }
        public LiveTemperaturePacket LiveInformation { get; set; }
        public InstrumentConfigurationPacket ConfigurationInformation { get; set; }
        /// <summary>
        /// The instrument connection passed to the constructor. DoWork opens it and disposes it in
        /// its finally block, so it is closed whenever DoWork returns or throws.
        /// </summary>
        private ConnectedMK1Logger cl;
        /// <summary>
        /// Created afresh on each DoWork call and read by the packet handlers, which is why it is
        /// built and configured before the handlers are subscribed.
        /// </summary>
        private StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger> machine;
        /// <summary>
        /// The worker running DoWork, taken from its sender. The handlers call ReportProgress on
        /// it, so the worker must have WorkerReportsProgress enabled or those calls throw.
        /// </summary>
        private BackgroundWorker bw;


        public string OverrideTitleAs { get { return
                                             $"Getting configuration from {cl.DisplayName}";
                                         } }

        public void Dispose()
        {

        }

        public GetStatusAndCalibrationSupportObject(ConnectedMK1Logger instrument)
        {
            cl = instrument;
        }

        /// <summary>
        /// Each ReadyToRequest state sends its request on entry, except logger information, which is
        /// sent on entry to RequestedLoggerInformation. Each Requested state waits for the
        /// matching reply.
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
            Failed
        }

        /// <summary>
        /// PacketValidated starts the sequence from Begin and advances out of each Requested state,
        /// while PacketRequestSucceed advances out of each Ready state.
        /// </summary>
        internal enum GetStatusSupportObjectTrigger
        {
            PacketRequestSucceed,
            PacketRequestFailed,
            PacketValidated,
            PacketInvalid
        }

        /// <summary>
        /// Only a non-null packet arriving while the machine waits for calibration advances it to
        /// ReadyToRequestLiveInformation, whose entry action sends the live request. Progress 70 is
        /// reported after that transition.
        /// </summary>
        private void Cl_InstrumentCalibrationPacketReceived(object sender, InstrumentCalibrationPacket e)
        {
            CalibrationInformation = e;
            if (CalibrationInformation != null && machine.State ==
                GetStatusSupportObjectState.RequestedCalibrationInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                bw.ReportProgress(70);
            }
        }

        /// <summary>
        /// A sensor packet arriving in RequestedSensorInformation moves on to the configuration
        /// request and reports 30. A null packet, or one arriving in any other state, is stored but
        /// changes nothing else.
        /// </summary>
        private void ClOnInstrumentSensorInformationReceived(object sender, SensorInformationPacket e)
        {
            SensorInformation = e;
            if (SensorInformation != null && machine.State ==
                GetStatusSupportObjectState.RequestedSensorInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                bw.ReportProgress(30);
            }
        }

        /// <summary>
        /// This handles the first reply of the sequence, which advances to the sensor request and
        /// reports 10.
        /// </summary>
        private void ClOnInstrumentLoggerInformationReceived(object sender, InstrumentLoggerInformationPacket e)
        {
            LoggerInformation = e;
            if (LoggerInformation != null && machine.State ==
                GetStatusSupportObjectState.RequestedLoggerInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                bw.ReportProgress(10);
            }
        }

        /// <summary>
        /// This handles the last reply, which advances to DoneOK so the polling loop in DoWork
        /// returns true. It reports 90 before that loop's final 100.
        /// </summary>
        private void ClOnInstrumentLiveInformationReceived(object sender, LiveTemperaturePacket e)
        {
            LiveInformation = e;
            if (LiveInformation != null && machine.State ==
                GetStatusSupportObjectState.RequestedLiveInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                bw.ReportProgress(90);
            }
        }

        /// <summary>
        /// A configuration packet in RequestedConfigurationInformation moves on to the calibration
        /// request and reports 50.
        /// </summary>
        private void ClOnInstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
        {
            ConfigurationInformation = e;
            if (ConfigurationInformation != null && machine.State ==
                GetStatusSupportObjectState.RequestedConfigurationInformation)
            {
                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                bw.ReportProgress(50);
            }
        }

        /// <summary>
        /// This runs as the OnEntry action of its Ready state and moves to the Requested state,
        /// where the matching packet handler waits for the reply.
        /// </summary>
        void RequestLoggerInformation()
        {
            // The request itself is sent on entry to RequestedLoggerInformation, so the reply
            // cannot arrive before the machine is in that state.
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// This is the entry action of ReadyToRequestSensorInformation. It sends the request and
        /// then fires PacketRequestSucceed, leaving the machine in RequestedSensorInformation to
        /// wait for the reply. The next three methods follow the same pattern for their own states.
        /// </summary>
        void RequestSensorInformation()
        {
            cl.RequestNewSensorInformationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        void RequestConfigurationInformation()
        {
            cl.RequestNewConfigurationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        void RequestCalibrationInformation()
        {
            cl.RequestNewCalibrationInformationFromInstrument();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// The reply to this final request is what takes the machine to DoneOK.
        /// </summary>
        void RequestLiveReading()
        {
            cl.RequestLiveReading();
            machine.Fire(GetStatusSupportObjectTrigger.PacketRequestSucceed);
        }


        /// <summary>
        /// Sets e.Result to true only if the machine reaches DoneOK before the deadline. It sets
        /// false on cancellation, timeout or the Failed state.
        /// </summary>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            bw = sender as BackgroundWorker;

            // The machine starts in Begin, which has no entry action, so nothing is sent until the
            // kickoff Fire after the handlers are attached.
            machine = new StateMachine<GetStatusSupportObjectState, GetStatusSupportObjectTrigger>(GetStatusSupportObjectState.Begin);

            machine.Configure(GetStatusSupportObjectState.Begin)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated,GetStatusSupportObjectState.ReadyToRequestLoggerInformation);
            // The entry action here fires straight on to RequestedLoggerInformation, whose own
            // entry action sends the logger request.
            machine.Configure(GetStatusSupportObjectState.ReadyToRequestLoggerInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed,
                    GetStatusSupportObjectState.RequestedLoggerInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed,
                    GetStatusSupportObjectState.Failed)
                .OnEntry(RequestLoggerInformation);
            machine.Configure(GetStatusSupportObjectState.ReadyToRequestSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed,
                    GetStatusSupportObjectState.RequestedSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed,
                    GetStatusSupportObjectState.Failed)
                .OnEntry(RequestSensorInformation);

            machine.Configure(GetStatusSupportObjectState.ReadyToRequestConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed,
                    GetStatusSupportObjectState.RequestedConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed,
                    GetStatusSupportObjectState.Failed)
                .OnEntry(RequestConfigurationInformation);

            machine.Configure(GetStatusSupportObjectState.ReadyToRequestCalibrationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed,
                    GetStatusSupportObjectState.RequestedCalibrationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed,
                    GetStatusSupportObjectState.Failed)
                .OnEntry(RequestCalibrationInformation);

            machine.Configure(GetStatusSupportObjectState.ReadyToRequestLiveInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestSucceed,
                    GetStatusSupportObjectState.RequestedLiveInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketRequestFailed,
                    GetStatusSupportObjectState.Failed)
                .OnEntry(RequestLiveReading);


            // This is the only Requested state with an entry action. The other requests are sent
            // by their Ready states.
            machine.Configure(GetStatusSupportObjectState.RequestedLoggerInformation)
                .OnEntry(() => cl.RequestNewLoggerInformationFromInstrument())
                .Permit(GetStatusSupportObjectTrigger.PacketValidated,
                    GetStatusSupportObjectState.ReadyToRequestSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid,
                GetStatusSupportObjectState.Failed);

            // Each Requested state leads to the next Ready state on PacketValidated. This gives
            // the order logger, sensor, configuration, calibration, live.
            machine.Configure(GetStatusSupportObjectState.RequestedSensorInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated,
                    GetStatusSupportObjectState.ReadyToRequestConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid,
                GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedConfigurationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated,
                    GetStatusSupportObjectState.ReadyToRequestCalibrationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid,
                GetStatusSupportObjectState.Failed);

            machine.Configure(GetStatusSupportObjectState.RequestedCalibrationInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated,
                    GetStatusSupportObjectState.ReadyToRequestLiveInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid,
                GetStatusSupportObjectState.Failed);

            // The live reading reply ends the sequence in DoneOK.
            machine.Configure(GetStatusSupportObjectState.RequestedLiveInformation)
                .Permit(GetStatusSupportObjectTrigger.PacketValidated,
                    GetStatusSupportObjectState.DoneOK)
                .Permit(GetStatusSupportObjectTrigger.PacketInvalid,
                GetStatusSupportObjectState.Failed);

            try
            {
                // The connection is opened before handlers are attached. If Open throws, the
                // finally block still runs and disposes the connection.
                cl.Open();

                // Handlers are attached after the machine exists and before the kickoff, so a
                // handler never runs against a null machine.
                cl.InstrumentConfigurationPacketReceived += ClOnInstrumentConfigurationPacketReceived;
                cl.InstrumentLiveInformationReceived += ClOnInstrumentLiveInformationReceived;
                cl.InstrumentLoggerInformaionReceived += ClOnInstrumentLoggerInformationReceived;
                cl.InstrumentSensorInformationReceived += ClOnInstrumentSensorInformationReceived;
                cl.InstrumentCalibrationPacketReceived += Cl_InstrumentCalibrationPacketReceived;


                // kickoff


                machine.Fire(GetStatusSupportObjectTrigger.PacketValidated);
                // The deadline starts after the kickoff and covers all five exchanges together,
                // not each one. For example, replies at 1, 2, 3, 4 and 6 seconds still end in
                // false.
                var endTime = DateTime.Now + TimeSpan.FromSeconds(5);

                // The checks run in the order cancel, timeout, DoneOK, Failed. A pending cancel or
                // an expired deadline therefore wins even if the sequence has just completed.
                while(true)
                {
                    // Cancellation is only seen if the worker has WorkerSupportsCancellation
                    // enabled and CancelAsync was called.
                    if (bw.CancellationPending)
                    {
                        e.Result = false;
                        bw.ReportProgress(100);
                        return;
                    }

                    if (DateTime.Now > endTime)
                    {
                        e.Result = false;
                        bw.ReportProgress(100);
                        return;
                    }
                    // DoneOK is the only path that returns true, and it is reached only after all
                    // five replies have been validated in order.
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
                    // Sleep(0) yields the rest of the time slice, then Sleep(10) sets the roughly
                    // 10 ms polling interval.
                    System.Threading.Thread.Sleep(0);
                    System.Threading.Thread.Sleep(10);
                }

            }
            finally
            {
                // Detaching before Dispose stops late replies from firing into a machine this call
                // no longer polls. The connection is disposed whichever path left the loop.
                cl.InstrumentCalibrationPacketReceived -= Cl_InstrumentCalibrationPacketReceived;
                cl.InstrumentConfigurationPacketReceived -= ClOnInstrumentConfigurationPacketReceived;
                cl.InstrumentLiveInformationReceived -= ClOnInstrumentLiveInformationReceived;
                cl.InstrumentLoggerInformaionReceived -= ClOnInstrumentLoggerInformationReceived;
                cl.InstrumentSensorInformationReceived -= ClOnInstrumentSensorInformationReceived;
                cl.Dispose();
            }
        }
    }

}
