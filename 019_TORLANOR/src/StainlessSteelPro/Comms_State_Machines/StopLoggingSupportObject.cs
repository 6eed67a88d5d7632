/*
 * Stops logging on a connected stainless steel logger and then checks that it has stopped, using a
 * Stateless state machine run from a BackgroundWorker. DoWork builds the machine, opens the
 * instrument, subscribes to configuration packets and fires the first trigger. From there, entry
 * actions request the configuration, send the stop and request the configuration again, and each
 * one fires the next trigger itself. Replies arrive through the packet handler, which moves the
 * machine on only in the two waiting states. DoWork meanwhile polls for cancellation, a 20 second
 * timeout, DoneOK or Failed, and returns returnValue as the worker result.
 */
using TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using Stateless;
using System;

namespace TORLANOR.StainlessSteelPro.Comms_State_Machines
{
    class StopLoggingSupportObject : ICommsStateMachine, IDisposable
    {
        /// <summary>
        /// Set by the handler or an entry action before the machine reaches DoneOK or Failed; until
        /// then it holds Unknown, the enum's first member.
        /// </summary>
        private StopLoggingResult returnValue;
        private readonly ConnectedStainlessSteelProLogger instrument;
        /// <summary>
        /// Built anew in each DoWork call, and the packet handler is attached only after it exists.
        /// </summary>
        private StateMachine<StopLoggingSupportObjectState, StopLoggingSupportObjectTrigger> machine;
        /// <summary>
        /// Serialises Fire calls from the DoWork thread and from the packet event, whichever thread
        /// raises it.
        /// </summary>
        private readonly object machineLock = new object();
        private System.ComponentModel.BackgroundWorker bw;

        public bool ShowCancelButton
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// On success the machine passes from Begin through each Ready, Requested, Sending and
        /// Verifying state in order to DoneOK; a failed step leads to Failed.
        /// </summary>
        internal enum StopLoggingSupportObjectState
        {
            Begin,
            ReadyToRequestConfigurationInformation,
            RequestedConfigurationInformation,
            ReadyToSendStop,
            SendingStop,
            ReadyToVerifyStop,
            VerifyingStop,
            DoneOK,
            Failed
        }

        internal enum StopLoggingSupportObjectTrigger
        {
            DoneStartup,
            PacketRequestSucceed,
            PacketRequestFailed,
            PacketValidated,
            PacketInvalid,
            InstrumentHasNotStopped
        }

        public StopLoggingSupportObject(ConnectedStainlessSteelProLogger instrument)
        {
            this.instrument = instrument;
        }

        /// <summary>
        /// Acts only in the two waiting states and ignores packets in any other. In
        /// RequestedConfigurationInformation any packet counts as the reply, whatever it holds. In
        /// VerifyingStop, a Completed logging status gives Succeeded and DoneOK, and any other
        /// status gives FailedToVerifyStart and Failed.
        /// </summary>
        private void Instrument_InstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
        {
            lock (machineLock)
            {
            if (machine.IsInState(StopLoggingSupportObjectState.RequestedConfigurationInformation))
            {
                // Entry actions run inside this Fire, so the stop request, its 200 ms and 1 s
                // pauses and the second configuration request all run on this thread while
                // machineLock is held.
                machine.Fire(StopLoggingSupportObjectTrigger.PacketValidated);
                return;
            }

            if (machine.IsInState(StopLoggingSupportObjectState.VerifyingStop))
            {
                if (e.LoggingStatus == InstrumentLoggingStatus.Completed)
                {
                    returnValue = StopLoggingResult.Succeeded;
                    machine.Fire(StopLoggingSupportObjectTrigger.PacketRequestSucceed);
                }
                else
                {
                    returnValue = StopLoggingResult.FailedToVerifyStart;
                    machine.Fire(StopLoggingSupportObjectTrigger.PacketRequestFailed);
                }
                return;
            }
            }
        }

        public string OverrideTitleAs
        {
            get
            {
                return "Stopping your instrument";
            }
        }

        /// <summary>
        /// Worker results from this class are Succeeded, CommunicationsError, FailedToVerifyStart
        /// and Cancelled.
        /// </summary>
        internal enum StopLoggingResult
        {
            Unknown,
            CommunicationsError,
            NotAlreadyStarted,
            Succeeded,
            FailedToVerifyStart,
            Cancelled
        }

        public void Dispose()
        {
            instrument.InstrumentConfigurationPacketReceived -= Instrument_InstrumentConfigurationPacketReceived;
        }

        /// <summary>
        /// Must be attached to a BackgroundWorker's DoWork event, because sender is used as that
        /// worker. The worker must allow progress reports, since every normal exit calls
        /// ReportProgress(100).
        /// </summary>
        public void DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            bw = sender as System.ComponentModel.BackgroundWorker;

            machine = new StateMachine<StopLoggingSupportObjectState, StopLoggingSupportObjectTrigger>(StopLoggingSupportObjectState.Begin);

            machine.Configure(StopLoggingSupportObjectState.Begin)
                .Permit(StopLoggingSupportObjectTrigger.DoneStartup, StopLoggingSupportObjectState.ReadyToRequestConfigurationInformation);

            machine.Configure(StopLoggingSupportObjectState.ReadyToRequestConfigurationInformation)
                .OnEntry(EntryRequestConfigurationInformation)
                .Permit(StopLoggingSupportObjectTrigger.PacketRequestSucceed, StopLoggingSupportObjectState.RequestedConfigurationInformation)
                .Permit(StopLoggingSupportObjectTrigger.PacketRequestFailed, StopLoggingSupportObjectState.Failed);

            machine.Configure(StopLoggingSupportObjectState.RequestedConfigurationInformation)
                .Permit(StopLoggingSupportObjectTrigger.PacketValidated, StopLoggingSupportObjectState.ReadyToSendStop)
                .Permit(StopLoggingSupportObjectTrigger.InstrumentHasNotStopped, StopLoggingSupportObjectState.Failed);

            machine.Configure(StopLoggingSupportObjectState.ReadyToSendStop)
                .OnEntry(EnteredReadyToSendStart)
                .Permit(StopLoggingSupportObjectTrigger.PacketRequestSucceed, StopLoggingSupportObjectState.SendingStop)
                .Permit(StopLoggingSupportObjectTrigger.PacketRequestFailed, StopLoggingSupportObjectState.Failed);

            machine.Configure(StopLoggingSupportObjectState.SendingStop)
                .Permit(StopLoggingSupportObjectTrigger.PacketRequestSucceed, StopLoggingSupportObjectState.ReadyToVerifyStop);

            machine.Configure(StopLoggingSupportObjectState.ReadyToVerifyStop)
                .OnEntry(EnteredReadyToVerifyStart)
                .Permit(StopLoggingSupportObjectTrigger.PacketRequestSucceed, StopLoggingSupportObjectState.VerifyingStop)
                .Permit(StopLoggingSupportObjectTrigger.PacketRequestFailed, StopLoggingSupportObjectState.Failed);

            machine.Configure(StopLoggingSupportObjectState.VerifyingStop)
                .Permit(StopLoggingSupportObjectTrigger.PacketRequestSucceed, StopLoggingSupportObjectState.DoneOK)
                .Permit(StopLoggingSupportObjectTrigger.PacketRequestFailed, StopLoggingSupportObjectState.Failed);

            try
            {
                instrument.Open();
                // The handler is attached before the first trigger fires, so the reply to the
                // configuration request cannot arrive unheard.
                instrument.InstrumentConfigurationPacketReceived += Instrument_InstrumentConfigurationPacketReceived;

                // A reply that comes while this startup chain runs waits for the lock, and by then
                // the state is RequestedConfigurationInformation, where the reply is accepted.
                lock (machineLock)
                {
                    machine.Fire(StopLoggingSupportObjectTrigger.DoneStartup);
                }

                // The 20 s count starts once the first request has gone out. For example, if no
                // reply ever comes, the loop returns CommunicationsError about 20 s later.
                DateTime timeout = DateTime.Now + TimeSpan.FromSeconds(20);

                while (true)
                {
                    if (bw.CancellationPending)
                    {
                        e.Result = StopLoggingResult.Cancelled;
                        e.Cancel = true;
                        bw.ReportProgress(100);
                        return;
                    }

                    if (DateTime.Now > timeout)
                    {
                        e.Result = StopLoggingResult.CommunicationsError;
                        bw.ReportProgress(100);
                        return;
                    }

                    if (machine.State == StopLoggingSupportObjectState.DoneOK)
                    {
                        e.Result = returnValue;
                        bw.ReportProgress(100);
                        return;
                    }
                    else if (machine.State == StopLoggingSupportObjectState.Failed)
                    {
                        e.Result = returnValue;
                        bw.ReportProgress(100);
                        return;
                    }
                    // Yields and then waits 10 ms, so the state and the timeout are checked about
                    // every 10 ms.
                    System.Threading.Thread.Sleep(0);
                    System.Threading.Thread.Sleep(10);
                }
            }
            finally
            {
                // Runs on every exit, including an exception from Open, which still passes on to
                // the worker.
                instrument.InstrumentConfigurationPacketReceived -= Instrument_InstrumentConfigurationPacketReceived;
            }
        }

        /// <summary>
        /// Entry action of ReadyToRequestConfigurationInformation: sends the request and waits in
        /// RequestedConfigurationInformation for the handler; any exception records
        /// CommunicationsError and moves to Failed.
        /// </summary>
        public void EntryRequestConfigurationInformation()
        {
            try
            {
                instrument.RequestNewConfigurationFromInstrument();
                machine.Fire(StopLoggingSupportObjectTrigger.PacketRequestSucceed);
            }
            catch
            {
                returnValue = StopLoggingResult.CommunicationsError;
                machine.Fire(StopLoggingSupportObjectTrigger.PacketRequestFailed);
            }
        }

        /// <summary>
        /// Entry action of ReadyToSendStop: the first trigger moves to SendingStop, and after 200
        /// ms the second moves to ReadyToVerifyStop, whose entry action then runs.
        /// </summary>
        public void EnteredReadyToSendStart()
        {
            try
            {
                // If this throws, the machine is still in ReadyToSendStop, so the catch moves it
                // to Failed with CommunicationsError.
                instrument.RequestInstrumentStops();
                machine.Fire(StopLoggingSupportObjectTrigger.PacketRequestSucceed);
                System.Threading.Thread.Sleep(200);
                machine.Fire(StopLoggingSupportObjectTrigger.PacketRequestSucceed);
            }
            catch
            {
                returnValue = StopLoggingResult.CommunicationsError;
                machine.Fire(StopLoggingSupportObjectTrigger.PacketRequestFailed);
            }
        }

        /// <summary>
        /// Entry action of ReadyToVerifyStop: waits 1 s after the stop, requests the configuration
        /// again and moves to VerifyingStop, where the handler judges the reply's logging status.
        /// </summary>
        public void EnteredReadyToVerifyStart()
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                instrument.RequestNewConfigurationFromInstrument();
                machine.Fire(StopLoggingSupportObjectTrigger.PacketRequestSucceed);
            }
            catch
            {
                returnValue = StopLoggingResult.CommunicationsError;
                machine.Fire(StopLoggingSupportObjectTrigger.PacketRequestFailed);
            }
        }
    }
}
