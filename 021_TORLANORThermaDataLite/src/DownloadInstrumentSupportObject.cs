/*
 * Downloads a connected logger's stored readings on a BackgroundWorker thread by driving a
 * Stateless state machine through four request/reply steps: logger information, configuration,
 * sensor information, then the stored data. DoWork builds the machine, opens the connection,
 * subscribes the reply handlers and fires the first trigger, then polls the machine state until it
 * reaches a terminal state, times out or is cancelled, and writes the outcome into the worker's
 * result. Each reply handler stores its packet, reports progress and fires the trigger that
 * advances the machine, whose entry actions send the next request. Data packets carry ten readings
 * each, and those inside the configured first-to-last reading window are kept in Readings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;

using Stateless;

namespace TORLANOR.ThermaDataLite
{
    /// <summary>
    /// Holds the packets received from one connected logger during a download; the connection
    /// passed in is disposed at the end of DoWork.
    /// </summary>
    internal class DownloadInstrumentSupportObject: Comms_State_Machines.ICommsStateMachine
    {
        /// <summary>
        /// Only keeps the connection; nothing is opened or requested until DoWork runs.
        /// </summary>
        public DownloadInstrumentSupportObject(ConnectedMK1Logger cl)
        {
            this.cl = cl;
        }

        public SensorInformationPacket SensorInformation { get; set; }

        public InstrumentLoggerInformationPacket LoggerInformation { get; set; }

        /// <summary>
        /// Set by the configuration reply; its reading count bounds the data download, and its
        /// FirstReading/LastReading window filters readings in AddIfValid.
        /// </summary>
        public InstrumentConfigurationPacket ConfigurationInformation { get; set; }

        public string OverrideTitleAs => "Downloading data from " + cl.DisplayName;

        /// <summary>
        /// Filled by AddIfValid as data packets arrive, in arrival order; only readings whose index
        /// is below the configured count and whose time falls in the configured window are
        /// appended.
        /// </summary>
        internal List<ThermaDataLoggerMK1.Protocol.Types.SavedReading> Readings = new List<ThermaDataLoggerMK1.Protocol.Types.SavedReading>();

        /// <summary>
        /// Empty; the connection is disposed in DoWork's finally block instead.
        /// </summary>
        public void Dispose()
        {
        }

        ConnectedMK1Logger cl;
        /// <summary>
        /// Created afresh at the start of each DoWork call.
        /// </summary>
        StateMachine<DownloadInstrumentSupportObjectState, DownloadInstrumentSupportObjectTrigger> machine;

        /// <summary>
        /// The worker running DoWork, used for cancellation checks and progress reports.
        /// </summary>
        BackgroundWorker bw;
        /// <summary>
        /// BackgroundWorker DoWork handler; every normal return writes a RequestDataReturnType to
        /// e.Result, while an exception escapes only after the finally block has detached the
        /// handlers and disposed the connection.
        /// </summary>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            bw = sender as BackgroundWorker;

            // Starts in Begin; the first PacketValidated fired below moves it into the request
            // chain.
            machine = new StateMachine<DownloadInstrumentSupportObjectState, DownloadInstrumentSupportObjectTrigger>(DownloadInstrumentSupportObjectState.Begin);
            machine.Configure(DownloadInstrumentSupportObjectState.Begin)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketValidated, DownloadInstrumentSupportObjectState.ReadyToRequestPacket1);

            // Its entry action sends nothing and only fires PacketRequestSucceed, so entering it
            // passes straight on to RequestedPacket1.
            machine.Configure(DownloadInstrumentSupportObjectState.ReadyToRequestPacket1)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed, DownloadInstrumentSupportObjectState.RequestedPacket1)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestFailed, DownloadInstrumentSupportObjectState.Failed)
                .OnEntry(RequestPacket1);

            // Entered when the logger information reply arrives; the entry action requests the
            // configuration.
            machine.Configure(DownloadInstrumentSupportObjectState.ReadyToRequestPacket2)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed, DownloadInstrumentSupportObjectState.RequestedPacket2)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestFailed, DownloadInstrumentSupportObjectState.Failed)
                .OnEntry(RequestPacket2);

            // Entered when the configuration reply arrives with a nonzero reading count; the entry
            // action requests sensor information.
            machine.Configure(DownloadInstrumentSupportObjectState.ReadyToRequestPacket3)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed, DownloadInstrumentSupportObjectState.RequestedPacket3)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestFailed, DownloadInstrumentSupportObjectState.Failed)
                .OnEntry(RequestPacket3);

            // Entered when the sensor information reply arrives; the entry action requests the
            // stored data.
            machine.Configure(DownloadInstrumentSupportObjectState.ReadyToRequestPacket4)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed, DownloadInstrumentSupportObjectState.RequestedPacket4)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestFailed, DownloadInstrumentSupportObjectState.Failed)
                .OnEntry(RequestPacket4);

            // The logger information request is sent here, and while the machine waits in this
            // state the polling loop applies the shorter 5-second deadline.
            machine.Configure(DownloadInstrumentSupportObjectState.RequestedPacket1)
                .OnEntry(() => cl.RequestNewLoggerInformationFromInstrument())
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketValidated, DownloadInstrumentSupportObjectState.ReadyToRequestPacket2)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketInvalid, DownloadInstrumentSupportObjectState.Failed);

            // Besides PacketValidated, a configuration with zero stored readings fires
            // InstrumentHasNoReadings and ends here without requesting sensor information or data.
            machine.Configure(DownloadInstrumentSupportObjectState.RequestedPacket2)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketValidated, DownloadInstrumentSupportObjectState.ReadyToRequestPacket3)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketInvalid, DownloadInstrumentSupportObjectState.Failed)
                .Permit(DownloadInstrumentSupportObjectTrigger.InstrumentHasNoReadings, DownloadInstrumentSupportObjectState.DoneNoReadings);

            machine.Configure(DownloadInstrumentSupportObjectState.RequestedPacket3)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketValidated, DownloadInstrumentSupportObjectState.ReadyToRequestPacket4)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketInvalid, DownloadInstrumentSupportObjectState.Failed);

            // Stays here across all data packets; only the packet whose ten slots reach the
            // configured reading count fires PacketValidated to finish.
            machine.Configure(DownloadInstrumentSupportObjectState.RequestedPacket4)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketValidated, DownloadInstrumentSupportObjectState.DoneOK)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketInvalid, DownloadInstrumentSupportObjectState.Failed);

            // Unknown is only the starting value; each exit from the loop replaces it before
            // returning.
            RequestDataReturnType ReturnValue = RequestDataReturnType.Unknown;
            try
            {
                // The connection is opened before the handlers are attached and before any request
                // is triggered.
                cl.Open();

                // Handlers are attached before the first trigger fires, so the reply to the first
                // request cannot arrive unobserved.
                cl.InstrumentConfigurationPacketReceived += ClOnInstrumentConfigurationPacketReceived;
                cl.InstrumentLiveInformationReceived += ClOnInstrumentLiveInformationReceived;
                cl.InstrumentLoggerInformaionReceived += ClOnInstrumentLoggerInformaionReceived;
                cl.InstrumentSensorInformationReceived += ClOnInstrumentSensorInformationReceived;
                cl.InstrumentDownloadDataReceived += ClOnInstrumentDownloadDataReceived;

                // Runs Begin to ReadyToRequestPacket1 to RequestedPacket1, which sends the logger
                // information request; every later step advances only from a reply handler.
                machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketValidated);

                // Both deadlines are measured from this moment, not from each state change, so the
                // whole download must reach a terminal state within 30 seconds.
                var FailIfTimeoutCountsAs= DateTime.Now + TimeSpan.FromSeconds(30);
                // Applies only while still waiting in RequestedPacket1, so an instrument that
                // never answers the first request fails after 5 seconds instead of 30.
                var TimeOutSensorNotResponding = DateTime.Now + TimeSpan.FromSeconds(5);
                // Each pass checks cancellation first, then the deadline for the current state,
                // then the three terminal states.
                for (; ; )
                {
                    // Cancellation takes precedence over every other outcome, even when the
                    // machine has already finished.
                    if (bw.CancellationPending)
                    {
                        ReturnValue = RequestDataReturnType.Cancelled;
                        e.Result = ReturnValue;
                        bw.ReportProgress(100);
                        return;
                    }

                    if (machine.State == DownloadInstrumentSupportObjectState.RequestedPacket1)
                    {
                        if (DateTime.Now > TimeOutSensorNotResponding)
                        {
                            ReturnValue = RequestDataReturnType.FailedTimedOut;
                            e.Result = ReturnValue;
                            bw.ReportProgress(100);
                            return;
                        }
                    }
                    else
                    {
                        // For example, if the download is still in RequestedPacket4 31 seconds
                        // after start, the result is FailedTimedOut.
                        if (DateTime.Now > FailIfTimeoutCountsAs)
                        {
                            ReturnValue = RequestDataReturnType.FailedTimedOut;
                            e.Result = ReturnValue;
                            bw.ReportProgress(100);
                            return;
                        }
                    }
                    // Checked after the deadline, so a download that completes just after 30
                    // seconds still reports FailedTimedOut.
                    if (machine.State == DownloadInstrumentSupportObjectState.DoneOK)
                    {
                        ReturnValue = RequestDataReturnType.Succeeeded;
                        e.Result = ReturnValue;
                        bw.ReportProgress(100);
                        return;
                    }
                    if (machine.State == DownloadInstrumentSupportObjectState.Failed)
                    {
                        ReturnValue = RequestDataReturnType.FailedError;
                        e.Result = ReturnValue;
                        bw.ReportProgress(100);
                        return;
                    }
                    // A zero reading count counts as success with no data, and Readings stays
                    // empty.
                    if (machine.State == DownloadInstrumentSupportObjectState.DoneNoReadings)
                    {
                        ReturnValue = RequestDataReturnType.SucceededNoData;
                        e.Result = ReturnValue;
                        bw.ReportProgress(100);
                        return;
                    }

                    // Yields, then sleeps 10 ms so polling does not spin, then pumps pending
                    // Windows messages for the current thread.
                    Thread.Sleep(0);
                    Thread.Sleep(10);
                    Application.DoEvents();
                }


            }
            finally
            {
                // Runs on every exit, including cancellation, timeouts and an exception from Open,
                // so the handlers are detached before the connection is disposed each time.
                cl.InstrumentConfigurationPacketReceived -= ClOnInstrumentConfigurationPacketReceived;
                cl.InstrumentLiveInformationReceived -= ClOnInstrumentLiveInformationReceived;
                cl.InstrumentLoggerInformaionReceived -= ClOnInstrumentLoggerInformaionReceived;
                cl.InstrumentSensorInformationReceived -= ClOnInstrumentSensorInformationReceived;
                cl.InstrumentDownloadDataReceived -= ClOnInstrumentDownloadDataReceived;
                cl.Dispose();
            }
        }

        /// <summary>
        /// Handles one data packet holding ten consecutive readings that start at index
        /// MemoryLocation: it logs empty slots, keeps the in-range valid ones and finishes the
        /// machine once the packet covers the last index.
        /// </summary>
        private void ClOnInstrumentDownloadDataReceived(object sender, ThermaDataLoggerMK1.Protocol.Packets.DownloadedDataPacket e)
        {
            Trace.WriteLine("Received data from " + e.MemoryLocation.ToString());

            // Maps progress onto 15 to 100, following the 15 reported for sensor information; with
            // 200 readings and MemoryLocation 100, 15 + 8500 / 200 gives 57 after the cast.
            bw?.ReportProgress((int)(15 + (85 * e.MemoryLocation) / ConfigurationInformation.NumberOfReadingsInMemory));

            // Diagnostics only: a slot with no date or an unspecified one is traced with its
            // index, MemoryLocation plus the slot offset, and processing continues.
            if (e.SavedReading_InPigeonHole01.IndicatedDateTime == null || e.SavedReading_InPigeonHole01.IndicatedDateTime.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                Trace.WriteLine(e.MemoryLocation.ToString() + " not valid");
            }
            if (e.SavedReading_InPigeonHole02.IndicatedDateTime == null || e.SavedReading_InPigeonHole02.IndicatedDateTime.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                Trace.WriteLine((e.MemoryLocation + 1) + " not valid");
            }
            if (e.SavedReading_InPigeonHole03.IndicatedDateTime == null || e.SavedReading_InPigeonHole03.IndicatedDateTime.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                Trace.WriteLine((e.MemoryLocation + 2) + " not valid");
            }
            if (e.SavedReading_InPigeonHole04.IndicatedDateTime == null || e.SavedReading_InPigeonHole04.IndicatedDateTime.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                Trace.WriteLine((e.MemoryLocation + 3) + " not valid");
            }
            if (e.SavedReading_InPigeonHole05.IndicatedDateTime == null || e.SavedReading_InPigeonHole05.IndicatedDateTime.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                Trace.WriteLine((e.MemoryLocation + 4) + " not valid");
            }
            if (e.SavedReading_InPigeonHole06.IndicatedDateTime == null || e.SavedReading_InPigeonHole06.IndicatedDateTime.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                Trace.WriteLine((e.MemoryLocation + 5) + " not valid");
            }
            if (e.SavedReading_InPigeonHole07.IndicatedDateTime == null || e.SavedReading_InPigeonHole07.IndicatedDateTime.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                Trace.WriteLine((e.MemoryLocation + 6) + " not valid");
            }
            if (e.SavedReading_InPigeonHole08.IndicatedDateTime == null || e.SavedReading_InPigeonHole08.IndicatedDateTime.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                Trace.WriteLine((e.MemoryLocation + 7) + " not valid");
            }
            if (e.SavedReading_InPigeonHole09.IndicatedDateTime == null || e.SavedReading_InPigeonHole09.IndicatedDateTime.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                Trace.WriteLine((e.MemoryLocation + 8) + " not valid");
            }
            if (e.SavedReading_InPigeonHole10.IndicatedDateTime == null || e.SavedReading_InPigeonHole10.IndicatedDateTime.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified)
            {
                Trace.WriteLine((e.MemoryLocation + 9) + " not valid");
            }

            // Without a configuration, no readings are kept and this handler never finishes the
            // machine.
            if (this.ConfigurationInformation != null)
            {
                // Slots at or beyond the configured count are ignored; with 25 readings and
                // MemoryLocation 20, only slots 1 to 5 (indexes 20 to 24) reach AddIfValid.
                if (e.MemoryLocation < this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    AddIfValid(e.SavedReading_InPigeonHole01);
                }

                if (e.MemoryLocation + 1 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    AddIfValid(e.SavedReading_InPigeonHole02);
                }

                if (e.MemoryLocation + 2 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    AddIfValid(e.SavedReading_InPigeonHole03);
                }

                if (e.MemoryLocation + 3 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    AddIfValid(e.SavedReading_InPigeonHole04);
                }

                if (e.MemoryLocation + 4 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    AddIfValid(e.SavedReading_InPigeonHole05);
                }

                if (e.MemoryLocation + 5 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    AddIfValid(e.SavedReading_InPigeonHole06);
                }

                if (e.MemoryLocation + 6 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    AddIfValid(e.SavedReading_InPigeonHole07);
                }

                if (e.MemoryLocation + 7 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    AddIfValid(e.SavedReading_InPigeonHole08);
                }

                if (e.MemoryLocation + 8 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    AddIfValid(e.SavedReading_InPigeonHole09);
                }

                if (e.MemoryLocation + 9 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    AddIfValid(e.SavedReading_InPigeonHole10);
                }

                // Same example: 20 + 10 = 30 >= 25, so this packet is the last and moves
                // RequestedPacket4 to DoneOK; with MemoryLocation 10, 20 < 25 and the machine
                // keeps waiting.
                if (e.MemoryLocation + 10 >= this.ConfigurationInformation.NumberOfReadingsInMemory)
                {
                    // Stateless rejects a trigger with no permit in the current state, so this
                    // must only fire while the machine is in RequestedPacket4.
                    machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketValidated);
                }
            }

        }

        /// <summary>
        /// Appends a reading only when the configuration's FirstReading and LastReading are both
        /// specified and the reading's own date is specified and lies within that window, both
        /// bounds included; otherwise the reading is dropped without a trace.
        /// </summary>
        private void AddIfValid(ThermaDataLoggerMK1.Protocol.Types.SavedReading value)
        {
            // If the configuration gives no complete window, every reading is dropped.
            if (ConfigurationInformation.FirstReading.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified) return;
            if (ConfigurationInformation.LastReading.State != ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified) return;
            // The null date is caught here before its State is read below.
            if (value.IndicatedDateTime == null) return;

            if (
                (value.IndicatedDateTime.State == ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Specified) &&
                ((value.IndicatedDateTime.Value >= ConfigurationInformation.FirstReading.Value) && (value.IndicatedDateTime.Value <= ConfigurationInformation.LastReading.Value))
            )
            {
                Readings.Add(value);
            }

        }

        /// <summary>
        /// Third reply: stores sensor information and advances from RequestedPacket3 to
        /// ReadyToRequestPacket4, which requests the data.
        /// </summary>
        private void ClOnInstrumentSensorInformationReceived(object sender, SensorInformationPacket e)
        {
            SensorInformation = e;
            bw?.ReportProgress(15);
            machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketValidated);
        }

        /// <summary>
        /// First reply: stores logger information and advances from RequestedPacket1 to
        /// ReadyToRequestPacket2, which requests the configuration.
        /// </summary>
        private void ClOnInstrumentLoggerInformaionReceived(object sender, InstrumentLoggerInformationPacket e)
        {
            LoggerInformation = e;
            bw?.ReportProgress(10);
            machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketValidated);
        }

        /// <summary>
        /// Live temperature packets are subscribed to but ignored during a download.
        /// </summary>
        private void ClOnInstrumentLiveInformationReceived(object sender, ThermaDataLoggerMK1.Protocol.Packets.LiveTemperaturePacket e)
        {
        }

        /// <summary>
        /// Second reply; a null packet is ignored, which leaves the machine waiting until the
        /// 30-second deadline.
        /// </summary>
        private void ClOnInstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
        {
            if (e == null)
            {
                return;
            }
            ConfigurationInformation = e;
            bw?.ReportProgress(5);
            // Zero readings ends the run as SucceededNoData; otherwise the machine goes on to
            // request sensor information.
            if (e.NumberOfReadingsInMemory == 0)
            {
                machine.Fire(DownloadInstrumentSupportObjectTrigger.InstrumentHasNoReadings);
            }
            else
            {
                machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketValidated);
            }
        }

        /// <summary>
        /// Firing PacketRequestSucceed right after the send call means the request counts as made
        /// once that call returns without throwing; the machine then waits in RequestedPacket4 for
        /// data packets.
        /// </summary>
        private void RequestPacket4()
        {
            cl.RequestDownloadedDataFromInstrument();
            machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// Entry action for ReadyToRequestPacket3; it moves on to RequestedPacket3 to await the
        /// sensor reply.
        /// </summary>
        private void RequestPacket3()
        {
            cl.RequestNewSensorInformationFromInstrument();
            machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed);
        }



        /// <summary>
        /// Entry action for ReadyToRequestPacket2; it moves on to RequestedPacket2 to await the
        /// configuration reply.
        /// </summary>
        private void RequestPacket2()
        {
            cl.RequestNewConfigurationFromInstrument();
            machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// Only fires PacketRequestSucceed, moving straight on to RequestedPacket1.
        /// </summary>
        private void RequestPacket1()
        {
            machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// Each ReadyToRequest state sends its request on entry, except packet 1 (logger
        /// information), which is sent on entry to RequestedPacket1. The matching Requested state then
        /// waits for the reply handler to fire PacketValidated.
        /// </summary>
        internal enum DownloadInstrumentSupportObjectState
        {
            Begin, 
            ReadyToRequestPacket1, 
            RequestedPacket1,
            ReadyToRequestPacket2, 
            RequestedPacket2,
            ReadyToRequestPacket3, 
            RequestedPacket3,
            ReadyToRequestPacket4,
            RequestedPacket4,
            /// <summary>
            /// DoneOK, Failed and DoneNoReadings are the terminal states that the polling loop in
            /// DoWork turns into results.
            /// </summary>
            DoneOK, 
            Failed,
            DoneNoReadings
        }

        /// <summary>
        /// The entry actions fire PacketRequestSucceed after a send; DoWork and the reply handlers
        /// fire PacketValidated and InstrumentHasNoReadings.
        /// </summary>
        internal enum DownloadInstrumentSupportObjectTrigger
        {
            PacketRequestSucceed,
            PacketRequestFailed,
            PacketValidated,
            PacketInvalid,
            InstrumentHasNoReadings
        }

        /// <summary>
        /// The outcome DoWork writes to e.Result; Unknown is never written there.
        /// </summary>
        public enum RequestDataReturnType
        {
            Unknown,
            FailedError,
            FailedTimedOut,
            Succeeeded,
            SucceededNoData,
            Cancelled
        }
    }
}
