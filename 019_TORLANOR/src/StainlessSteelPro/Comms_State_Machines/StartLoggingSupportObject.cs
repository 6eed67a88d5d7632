/*
 * Drives a logger through a start-logging exchange on a BackgroundWorker thread and reports a
 * StartLoggingResult. DoWork builds a Stateless machine, opens the instrument, subscribes to
 * configuration packets and fires DoneStartup. It then polls the machine state about every 10 ms
 * until it reaches DoneOK or Failed, cancellation is requested, or 20 seconds pass. Entry actions
 * send requests and the start command and fire the next trigger themselves, while the packet
 * handler advances the machine under machineLock when a configuration reply arrives. The handler
 * and entry actions write returnValue before reaching a final state, and DoWork copies it into
 * e.Result.
 */
using TORLANOR.ThermaDataLogger.StainlessSteel;
using TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using Stateless;
using System;
using System.Diagnostics;

namespace TORLANOR.StainlessSteelPro.Comms_State_Machines
{
    class StartLoggingSupportObject : ICommsStateMachine, IDisposable
    {

        /// <summary>
        /// The outcome placed in DoWorkEventArgs.Result; DoWork's loop sets Cancelled or
        /// CommunicationsError directly on cancellation or timeout.
        /// </summary>
        internal enum StartLoggingResult { Unknown, CommunicationsError, AlreadyStarted, Succeeded, FailedToVerifyStart, Cancelled }
        enum StartLoggingSupportObjectTrigger {DoneStartup, PacketRequestSucceed, PacketRequestFailed, PacketValidated, PacketInvalid, InstrumentHasStarted }
        enum StartLoggingSupportObjectState { Begin, ReadyToRequestConfigurationInformation, RequestedConfigurationInformation, ReadyToSendStart, SendingStart, ReadyToVerifyStart, VerifyingStart, DoneOK, Failed }

        /// <summary>
        /// Assigned by the packet handler or an entry action before the transition into DoneOK or
        /// Failed, and returned by DoWork only from those two states.
        /// </summary>
        StartLoggingResult returnValue = StartLoggingResult.Unknown;
        private readonly ConnectedStainlessSteelProLogger instrument;

        private StateMachine<StartLoggingSupportObjectState, StartLoggingSupportObjectTrigger> machine;
        /// <summary>
        /// Serializes trigger firing between DoWork's startup fire and the packet handler; entry
        /// actions run inside whichever fire holds the lock, so a reply handled during an
        /// entry-action chain waits for that chain and its sleeps to finish.
        /// </summary>
        private readonly object machineLock = new object();
        private System.ComponentModel.BackgroundWorker bw;
        public bool ShowCancelButton { get { return false; } }

        public StartLoggingSupportObject(ConnectedStainlessSteelProLogger instrument)
        {
            this.instrument = instrument;

        }

        /// <summary>
        /// Judges each configuration reply by the current state: before the start command it checks
        /// whether logging is already running, and after it decides whether to ask again or finish.
        /// </summary>
        private void Instrument_InstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
        {
            lock (machineLock)
            {
            if (machine.IsInState(StartLoggingSupportObjectState.RequestedConfigurationInformation))
            {
                // An instrument already logging yields AlreadyStarted and sends the machine to
                // Failed, so DoWork returns AlreadyStarted rather than a communications error.
                if ((e.LoggingStatus == InstrumentLoggingStatus.Recording) || (e.LoggingStatus == InstrumentLoggingStatus.MemoryFullPleaseHurryUp))
                {
                    returnValue = StartLoggingResult.AlreadyStarted;
                    machine.Fire(StartLoggingSupportObjectTrigger.InstrumentHasStarted);
                }
                else
                {
                    machine.Fire(StartLoggingSupportObjectTrigger.PacketValidated);
                }
            }
            else if (machine.IsInState(StartLoggingSupportObjectState.VerifyingStart))
            {
                // Any status other than Recording or NotStarted sends another configuration
                // request and this handler runs again on the next reply; DoWork's 20-second
                // deadline bounds the repeats.
                if( (e.LoggingStatus != InstrumentLoggingStatus.Recording) && (e.LoggingStatus != InstrumentLoggingStatus.NotStarted))
                {
                    // KEEP ON ASKING FOR CONFIG UNTIL WE GET VALID CONFIG
                    instrument.RequestNewConfigurationFromInstrument();
                }
                else
                {
                    // Assigned before firing, so DoWork already sees Succeeded when it notices
                    // DoneOK.
                    returnValue = StartLoggingResult.Succeeded;
                    machine.Fire(StartLoggingSupportObjectTrigger.PacketRequestSucceed);

                }
            }
            else
            {
                // In any other state the reply only produces a trace line; the machine and result
                // stay unchanged.
                Trace.WriteLine("Received unexpected configuration packet");
            }
            }

        }

        public string OverrideTitleAs
        {
            get
            {
                return "Starting your instrument";
            }
        }

        public void Dispose()
        {
            // Repeats the unsubscription that DoWork's finally block performs.
            instrument.InstrumentConfigurationPacketReceived -= Instrument_InstrumentConfigurationPacketReceived;
        }

        /// <summary>
        /// Runs as the BackgroundWorker's DoWork handler; progress 20, 50 and 70 mark the later
        /// stages, and 100 is reported on each of the loop's four returns.
        /// </summary>
        public void DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            bw = sender as System.ComponentModel.BackgroundWorker;

            // Transitions run Begin -> ReadyToRequestConfigurationInformation ->
            // RequestedConfigurationInformation -> ReadyToSendStart -> SendingStart ->
            // ReadyToVerifyStart -> VerifyingStart -> DoneOK, with PacketRequestFailed or
            // InstrumentHasStarted branching to Failed.
            machine = new StateMachine<StartLoggingSupportObjectState, StartLoggingSupportObjectTrigger>(StartLoggingSupportObjectState.Begin);

            machine.Configure(StartLoggingSupportObjectState.Begin)
                .Permit(StartLoggingSupportObjectTrigger.DoneStartup, StartLoggingSupportObjectState.ReadyToRequestConfigurationInformation);

            machine.Configure(StartLoggingSupportObjectState.ReadyToRequestConfigurationInformation)
                .OnEntry(EntryRequestConfigurationInformation)
                .Permit(StartLoggingSupportObjectTrigger.PacketRequestSucceed, StartLoggingSupportObjectState.RequestedConfigurationInformation)
                .Permit(StartLoggingSupportObjectTrigger.PacketRequestFailed, StartLoggingSupportObjectState.Failed);

            machine.Configure(StartLoggingSupportObjectState.RequestedConfigurationInformation)
                .Permit(StartLoggingSupportObjectTrigger.PacketValidated, StartLoggingSupportObjectState.ReadyToSendStart)
                .Permit(StartLoggingSupportObjectTrigger.InstrumentHasStarted, StartLoggingSupportObjectState.Failed);

            machine.Configure(StartLoggingSupportObjectState.ReadyToSendStart)
                .Permit(StartLoggingSupportObjectTrigger.PacketRequestSucceed, StartLoggingSupportObjectState.SendingStart)
                .Permit(StartLoggingSupportObjectTrigger.PacketRequestFailed, StartLoggingSupportObjectState.Failed)
                .OnEntry(EnteredReadyToSendStart);

            // SendingStart has no failure transition; it is left only by the second trigger fired
            // inside EnteredReadyToSendStart.
            machine.Configure(StartLoggingSupportObjectState.SendingStart)
                .Permit(StartLoggingSupportObjectTrigger.PacketRequestSucceed, StartLoggingSupportObjectState.ReadyToVerifyStart);

            machine.Configure(StartLoggingSupportObjectState.ReadyToVerifyStart)
                .Permit(StartLoggingSupportObjectTrigger.PacketRequestSucceed, StartLoggingSupportObjectState.VerifyingStart)
                .Permit(StartLoggingSupportObjectTrigger.PacketRequestFailed, StartLoggingSupportObjectState.Failed)
                .OnEntry(EnteredReadyToVerifyStart);

            machine.Configure(StartLoggingSupportObjectState.VerifyingStart)
                .Permit(StartLoggingSupportObjectTrigger.PacketRequestSucceed, StartLoggingSupportObjectState.DoneOK)
                .Permit(StartLoggingSupportObjectTrigger.PacketRequestFailed, StartLoggingSupportObjectState.Failed);

            try
            {
                // Opened before DoneStartup because the first entry action sends a request
                // straight away.
                instrument.Open();
                instrument.InstrumentConfigurationPacketReceived += Instrument_InstrumentConfigurationPacketReceived;

                // Firing DoneStartup runs EntryRequestConfigurationInformation synchronously
                // inside this lock, so the first request goes out before polling starts.
                lock (machineLock)
                {
                    machine.Fire(StartLoggingSupportObjectTrigger.DoneStartup);
                }

                // give it up to 20 seconds before triggering a timeout
                DateTime giveUpTime = DateTime.Now + TimeSpan.FromSeconds(20);
                while (true)
                {
                    // did background worker ask us to cancel?
                    if (bw.CancellationPending)
                    {
                        e.Result = StartLoggingResult.Cancelled;
                        e.Cancel = true;
                        bw.ReportProgress(100);

                        return;
                    }

                    // The deadline covers the whole sequence, including the two one-second sleeps
                    // in EnteredReadyToVerifyStart, and a timeout reports CommunicationsError
                    // whatever returnValue holds.
                    if (DateTime.Now > giveUpTime)
                    {
                        // if we get to here we've timed out wating for the logger to respond
                        e.Result = StartLoggingResult.CommunicationsError;
                        bw.ReportProgress(100);
                        return;
                    }

                    // Polling reads machine.State without machineLock; returnValue is already
                    // assigned by the time either final state is reached.
                    if (machine.State == StartLoggingSupportObjectState.DoneOK)
                    {
                        e.Result = returnValue;
                        bw.ReportProgress(100);
                        return;
                    }

                    if( machine.State == StartLoggingSupportObjectState.Failed)
                    {
                        e.Result = returnValue;
                        bw.ReportProgress(100);
                        return;
                    }

                    // These reports repeat on every pass, about every 10 ms, for as long as the
                    // machine stays in that state.
                    if (machine.State == StartLoggingSupportObjectState.RequestedConfigurationInformation)
                    {
                        bw.ReportProgress(20);
                    }

                    if (machine.State == StartLoggingSupportObjectState.ReadyToSendStart)
                    {
                        bw.ReportProgress(50);
                    }

                    if (machine.State == StartLoggingSupportObjectState.ReadyToVerifyStart)
                    {
                        bw.ReportProgress(70);
                    }

                    System.Threading.Thread.Sleep(0); // wait until there's nothing left on thread to do 
                    System.Threading.Thread.Sleep(10); // and then wait in a round robin fashion with other threads of equal priority
                }
            }
            finally
            {
                // Detaches the handler on every exit path, including the early returns and an
                // exception from Open or a fire.
                instrument.InstrumentConfigurationPacketReceived -= Instrument_InstrumentConfigurationPacketReceived;
            }
        }

        /// <summary>
        /// Entry action that only sends the request and moves to RequestedConfigurationInformation;
        /// the packet handler judges the reply, and any exception becomes CommunicationsError and a
        /// move to Failed.
        /// </summary>
        public void EntryRequestConfigurationInformation()
        {

            try
            {
                instrument.RequestNewConfigurationFromInstrument();
                machine.Fire(StartLoggingSupportObjectTrigger.PacketRequestSucceed);
            }
            catch (Exception e)
            {
                returnValue = StartLoggingResult.CommunicationsError;
                machine.Fire(StartLoggingSupportObjectTrigger.PacketRequestFailed);
            }

        }

        /// <summary>
        /// Sends the start command and fires PacketRequestSucceed to reach SendingStart, then waits
        /// 200 ms and fires again to reach ReadyToVerifyStart, whose entry action continues the
        /// chain.
        /// </summary>
        public void EnteredReadyToSendStart()
        {
            try
            {
                instrument.RequestInstrumentStarts(false);
                machine.Fire(StartLoggingSupportObjectTrigger.PacketRequestSucceed);

                System.Threading.Thread.Sleep(200);
                machine.Fire(StartLoggingSupportObjectTrigger.PacketRequestSucceed);
            }
            catch (Exception e)
            {
                returnValue = StartLoggingResult.CommunicationsError;
                machine.Fire(StartLoggingSupportObjectTrigger.PacketRequestFailed);
            }

        }

        /// <summary>
        /// Waits a second, requests configuration, waits another second and requests again, then
        /// fires PacketRequestSucceed to enter VerifyingStart, where the packet handler judges the
        /// replies.
        /// </summary>
        public void EnteredReadyToVerifyStart()
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                instrument.RequestNewConfigurationFromInstrument();
                System.Threading.Thread.Sleep(1000);
                instrument.RequestNewConfigurationFromInstrument();
                machine.Fire(StartLoggingSupportObjectTrigger.PacketRequestSucceed);
            }
            catch (Exception e)
            {
                returnValue = StartLoggingResult.CommunicationsError;
                machine.Fire(StartLoggingSupportObjectTrigger.PacketRequestFailed);
            }

        }

    }
}
