/*
 * Downloads the readings stored in a connected stainless steel logger on a BackgroundWorker
 * thread, driving the exchange with a Stateless state machine. DoWork configures the machine,
 * opens the connection and subscribes to its packet events, then polls the machine state until it
 * reaches a terminal state, times out or is cancelled, and writes a RequestDataReturnType to
 * e.Result. The machine requests, in turn, logger information, configuration, sensor information
 * and the downloaded data. Each event handler stores its packet, reports progress and fires the
 * trigger that advances the machine to the next request. Download packets carry ten readings each;
 * a reading is kept in Readings only if its date falls inside the configured first-to-last window.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// DoWork expects its sender to be the BackgroundWorker running it, and uses that worker for
    /// cancellation checks and progress reports; the event handlers below reach the worker through
    /// the bw field.
    /// </summary>
    internal class DownloadInstrumentSupportObject : ICommsStateMachine, IDisposable
    {
        /// <summary>
        /// Connection to the instrument, supplied by the caller; DoWork opens it and disposes it on
        /// every exit path, including cancellation and timeouts.
        /// </summary>
        private ConnectedStainlessSteelProLogger cl;
        /// <summary>
        /// Filled by AddIfValid in the order packets arrive; nothing removes duplicates, so a
        /// reading delivered twice is stored twice.
        /// </summary>
        internal List<SavedReading> Readings = new List<SavedReading>();

        /// <summary>
        /// DoWork checks CancellationPending on every poll pass, roughly every 10 ms, so a cancel
        /// request ends the download promptly.
        /// </summary>
        public bool ShowCancelButton
        {
            get
            {
                return true;
            }
        }
        
        public DownloadInstrumentSupportObject(ConnectedStainlessSteelProLogger cl)
        {
            this.cl = cl;
        }

        public SensorInformationPacket SensorInformation { get; set; }
        
        public InstrumentLoggerInformationPacket LoggerInformation { get; set; }

        public InstrumentConfigurationPacket ConfigurationInformation { get; set; }

        public string OverrideTitleAs
        {
            get
            {
                return $"Downloading data from {this.cl.DisplayName}";
            }

        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Captured from DoWork's sender so the packet event handlers can report progress through
        /// it.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bw;
        private Stateless.StateMachine<DownloadInstrumentSupportObjectState, DownloadInstrumentSupportObjectTrigger> machine;

        /// <summary>
        /// For each packet, the ReadyToRequestPacketN state sends the request on entry and moves
        /// straight on to RequestedPacketN, which waits for the reply event; the last four values
        /// are the terminal states that DoWork polls for.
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
            DoneOK,
            Failed,
            DoneNoReadings,
            DoneIncorrectState
        }

        internal enum DownloadInstrumentSupportObjectTrigger
        {
            PacketRequestSucceed,
            PacketRequestFailed,
            PacketValidated,
            PacketInvalid,
            InstrumentHasNoReadings,
            InstrumentIsIncorrectStateToDownload
        }

        /// <summary>
        /// Written to e.Result by DoWork: DoneOK maps to Succeeeded, Failed to FailedError,
        /// DoneNoReadings to SucceededNoData and DoneIncorrectState to SucceededIncorrectState,
        /// plus Cancelled and FailedTimedOut from the polling loop.
        /// </summary>
        public enum RequestDataReturnType
        {
            Unknown,
            FailedError,
            FailedTimedOut,
            Succeeeded,
            SucceededNoData,
            Cancelled,
            SucceededIncorrectState
        }
        public void DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            bw = sender as System.ComponentModel.BackgroundWorker;

            // A new machine is built on each DoWork call, so every run starts again from Begin.
            machine = new Stateless.StateMachine<DownloadInstrumentSupportObjectState, DownloadInstrumentSupportObjectTrigger>(
                DownloadInstrumentSupportObjectState.Begin);

            machine.Configure(DownloadInstrumentSupportObjectState.Begin)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketValidated, DownloadInstrumentSupportObjectState.ReadyToRequestPacket1);

            machine.Configure(DownloadInstrumentSupportObjectState.ReadyToRequestPacket1)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed, DownloadInstrumentSupportObjectState.RequestedPacket1)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestFailed, DownloadInstrumentSupportObjectState.Failed)
                .OnEntry(RequestPacket1);

            machine.Configure(DownloadInstrumentSupportObjectState.ReadyToRequestPacket2)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed, DownloadInstrumentSupportObjectState.RequestedPacket2)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestFailed, DownloadInstrumentSupportObjectState.Failed)
                .OnEntry(RequestPacket2);

            machine.Configure(DownloadInstrumentSupportObjectState.ReadyToRequestPacket3)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed, DownloadInstrumentSupportObjectState.RequestedPacket3)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestFailed, DownloadInstrumentSupportObjectState.Failed)
                .OnEntry(RequestPacket3);

            machine.Configure(DownloadInstrumentSupportObjectState.ReadyToRequestPacket4)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed, DownloadInstrumentSupportObjectState.RequestedPacket4)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketRequestFailed, DownloadInstrumentSupportObjectState.Failed)
                .OnEntry(RequestPacket4);

            // Unlike packets 2 to 4, the logger information request is sent by this state's own
            // entry action, while RequestPacket1 only advances the machine.
            machine.Configure(DownloadInstrumentSupportObjectState.RequestedPacket1)
                .OnEntry(() => this.cl.RequestNewLoggerInformationFromInstrument())
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketValidated, DownloadInstrumentSupportObjectState.ReadyToRequestPacket2)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketInvalid, DownloadInstrumentSupportObjectState.Failed);
            
            // The only state with four exits; ClOnInstrumentConfigurationPacketReceived chooses
            // between continuing, no readings and the wrong logging state.
            machine.Configure(DownloadInstrumentSupportObjectState.RequestedPacket2)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketValidated, DownloadInstrumentSupportObjectState.ReadyToRequestPacket3)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketInvalid, DownloadInstrumentSupportObjectState.Failed)
                .Permit(DownloadInstrumentSupportObjectTrigger.InstrumentHasNoReadings, DownloadInstrumentSupportObjectState.DoneNoReadings)
                .Permit(DownloadInstrumentSupportObjectTrigger.InstrumentIsIncorrectStateToDownload, DownloadInstrumentSupportObjectState.DoneIncorrectState);

            machine.Configure(DownloadInstrumentSupportObjectState.RequestedPacket3)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketValidated, DownloadInstrumentSupportObjectState.ReadyToRequestPacket4)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketInvalid, DownloadInstrumentSupportObjectState.Failed);

            machine.Configure(DownloadInstrumentSupportObjectState.RequestedPacket4)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketValidated, DownloadInstrumentSupportObjectState.DoneOK)
                .Permit(DownloadInstrumentSupportObjectTrigger.PacketInvalid, DownloadInstrumentSupportObjectState.Failed);

            try
            {
                // If Open throws, the finally block still runs; removing handlers that were never
                // added is a no-op for C# events.
                this.cl.Open();
                this.cl.InstrumentConfigurationPacketReceived += ClOnInstrumentConfigurationPacketReceived;
                this.cl.InstrumentLiveInformationReceived += ClOnInstrumentLiveInformationReceived;
                this.cl.InstrumentLoggerInformaionReceived += ClOnInstrumentLoggerInformaionReceived;
                this.cl.InstrumentSensorInformationReceived += ClOnInstrumentSensorInformationReceived;
                this.cl.InstrumentDownloadDataReceived += ClOnInstrumentDownloadDataReceived;
                // Begin → ReadyToRequestPacket1. Its entry action fires PacketRequestSucceed, and
                // entering RequestedPacket1 sends the first request, so the machine waits there.
                this.machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketValidated);
                // Both deadlines are measured from this point, not from entering a state. The 5 s
                // limit applies only while the machine waits in RequestedPacket1; after that the
                // 30 s limit covers the whole run. For example, if logger information arrives at 2
                // s, the remaining packets and the full download must still finish by 30 s after
                // the start.
                var endTime = DateTime.Now + TimeSpan.FromSeconds(30);
                var firstPacketTimeout = DateTime.Now + TimeSpan.FromSeconds(5);

                while (true)
                {
                    // Cancellation is checked before the timeouts and terminal states, so it takes
                    // priority when several of these hold in the same pass.
                    if (bw.CancellationPending)
                    {
                        e.Result = RequestDataReturnType.Cancelled;
                        e.Cancel = true;
                        this.bw.ReportProgress(100);
                        return;
                    }

                    // While waiting for the first reply, only the short deadline is checked; the
                    // 30 s deadline comes into play once the machine has left RequestedPacket1.
                    if (this.machine.State == DownloadInstrumentSupportObjectState.RequestedPacket1)
                    {
                        if (DateTime.Now > firstPacketTimeout)
                        {
                            e.Result = RequestDataReturnType.FailedTimedOut;
                            this.bw.ReportProgress(100);
                            return;
                        }
                    }
                    else if (DateTime.Now > endTime)
                    {
                        e.Result = RequestDataReturnType.FailedTimedOut;
                        this.bw.ReportProgress(100);
                        return;
                    }

                    // Terminal states are checked after the timeouts, so a state reached after a
                    // deadline has passed is still reported as FailedTimedOut.
                    if (this.machine.State == DownloadInstrumentSupportObjectState.DoneOK)
                    {
                        e.Result = RequestDataReturnType.Succeeeded;
                        this.bw.ReportProgress(100);
                        return;
                    }

                    if (this.machine.State == DownloadInstrumentSupportObjectState.Failed)
                    {
                        e.Result = RequestDataReturnType.FailedError;
                        this.bw.ReportProgress(100);
                        return;

                    }

                    if (this.machine.State == DownloadInstrumentSupportObjectState.DoneNoReadings)
                    {
                        e.Result = RequestDataReturnType.SucceededNoData;
                        this.bw.ReportProgress(100);
                        return;
                    }

                    if (this.machine.State == DownloadInstrumentSupportObjectState.DoneIncorrectState)
                    {
                        e.Result = RequestDataReturnType.SucceededIncorrectState;
                        this.bw.ReportProgress(100);
                        return;
                    }


                    // Yields the thread, pauses about 10 ms and pumps pending window messages
                    // before the next poll, so this loop sets the polling rate.
                    Thread.Sleep(0);
                    Thread.Sleep(10);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            finally
            {
                // Runs on every exit from the loop and also when an exception is thrown, so no
                // handler remains attached to the disposed connection.
                this.cl.InstrumentConfigurationPacketReceived -= ClOnInstrumentConfigurationPacketReceived;
                this.cl.InstrumentLiveInformationReceived -= ClOnInstrumentLiveInformationReceived;
                this.cl.InstrumentLoggerInformaionReceived -= ClOnInstrumentLoggerInformaionReceived;
                this.cl.InstrumentSensorInformationReceived -= ClOnInstrumentSensorInformationReceived;
                this.cl.InstrumentDownloadDataReceived -= ClOnInstrumentDownloadDataReceived;
                this.cl.Dispose();
            }
        }

        private void ClOnInstrumentDownloadDataReceived(object sender, DownloadedDataPacket e)
        {
            // Maps the download position onto progress 15 to 100, after the 5, 10 and 15 reported
            // by the earlier packets. For example, with 100 readings and MemoryLocation 40: 85 *
            // 40 / 100 = 34, giving 49.
            this.bw?.ReportProgress((int)(15 + 85 * e.MemoryLocation / this.ConfigurationInformation.NumberOfReadingsInMemory));

            // Each of the ten slots maps to MemoryLocation plus its offset, 0 to 9. These checks
            // only trace slots whose date is missing or not valid; they store nothing and ignore
            // the memory bound applied below.
            if (e.SavedReading_InPigeonHole01.IndicatedDateTime == null || e.SavedReading_InPigeonHole01.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.Valid)
            {
                System.Diagnostics.Trace.WriteLine($"{e.MemoryLocation} not valid");
            }

            if (e.SavedReading_InPigeonHole02.IndicatedDateTime == null || e.SavedReading_InPigeonHole02.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.Valid)
            {
                System.Diagnostics.Trace.WriteLine($"{e.MemoryLocation+1} not valid");
            }

            if (e.SavedReading_InPigeonHole03.IndicatedDateTime == null || e.SavedReading_InPigeonHole03.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.Valid)
            {
                System.Diagnostics.Trace.WriteLine($"{e.MemoryLocation+2} not valid");
            }

            if (e.SavedReading_InPigeonHole04.IndicatedDateTime == null || e.SavedReading_InPigeonHole04.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.Valid)
            {
                System.Diagnostics.Trace.WriteLine($"{e.MemoryLocation+3} not valid");
            }

            if (e.SavedReading_InPigeonHole05.IndicatedDateTime == null || e.SavedReading_InPigeonHole05.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.Valid)
            {
                System.Diagnostics.Trace.WriteLine($"{e.MemoryLocation+4} not valid");
            }

            if (e.SavedReading_InPigeonHole06.IndicatedDateTime == null || e.SavedReading_InPigeonHole06.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.Valid)
            {
                System.Diagnostics.Trace.WriteLine($"{e.MemoryLocation+5} not valid");
            }

            if (e.SavedReading_InPigeonHole07.IndicatedDateTime == null || e.SavedReading_InPigeonHole07.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.Valid)
            {
                System.Diagnostics.Trace.WriteLine($"{e.MemoryLocation+6} not valid");
            }

            if (e.SavedReading_InPigeonHole08.IndicatedDateTime == null || e.SavedReading_InPigeonHole08.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.Valid)
            {
                System.Diagnostics.Trace.WriteLine($"{e.MemoryLocation+7} not valid");
            }

            if (e.SavedReading_InPigeonHole09.IndicatedDateTime == null || e.SavedReading_InPigeonHole09.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.Valid)
            {
                System.Diagnostics.Trace.WriteLine($"{e.MemoryLocation+8} not valid");
            }

            if (e.SavedReading_InPigeonHole10.IndicatedDateTime == null || e.SavedReading_InPigeonHole10.IndicatedDateTime.State != DateTimeOrNotSpecifiedState.Valid)
            {
                System.Diagnostics.Trace.WriteLine($"{e.MemoryLocation+9} not valid");
            }



            // Without a stored configuration packet, no readings are kept and the completion
            // trigger never fires, so the run can end only through a timeout or cancellation.
            if (this.ConfigurationInformation != null)
            {
                // A slot is kept only if its position lies inside the instrument's memory. For
                // example, with 25 readings a packet at MemoryLocation 20 passes slots 20 to 24
                // and drops the slots that would be 25 to 29.
                if (e.MemoryLocation < this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.AddIfValid(e.SavedReading_InPigeonHole01);
                if (e.MemoryLocation + 1 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.AddIfValid(e.SavedReading_InPigeonHole02);
                if (e.MemoryLocation + 2 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.AddIfValid(e.SavedReading_InPigeonHole03);
                if (e.MemoryLocation + 3 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.AddIfValid(e.SavedReading_InPigeonHole04);
                if (e.MemoryLocation + 4 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.AddIfValid(e.SavedReading_InPigeonHole05);
                if (e.MemoryLocation + 5 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.AddIfValid(e.SavedReading_InPigeonHole06);
                if (e.MemoryLocation + 6 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.AddIfValid(e.SavedReading_InPigeonHole07);
                if (e.MemoryLocation + 7 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.AddIfValid(e.SavedReading_InPigeonHole08);
                if (e.MemoryLocation + 8 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.AddIfValid(e.SavedReading_InPigeonHole09);
                if (e.MemoryLocation + 9 < this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.AddIfValid(e.SavedReading_InPigeonHole10);

                // Completion is based on position, not on how many readings were kept. In the
                // example above, 20 + 10 = 30 >= 25 fires PacketValidated and moves
                // RequestedPacket4 to DoneOK, while a packet at 10 gives 20 < 25 and the download
                // continues.
                if (e.MemoryLocation + 10 >= this.ConfigurationInformation.NumberOfReadingsInMemory)
                    this.machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketValidated);
            }
        }

        /// <summary>
        /// Keeps a reading only when both configuration bounds are valid and the reading's own date
        /// is valid and inside them. If either bound is invalid, no reading is added and the run
        /// can still reach DoneOK with an empty list.
        /// </summary>
        private void AddIfValid(SavedReading value)
        {
            if (this.ConfigurationInformation.FirstReading.State != DateTimeOrNotSpecifiedState.Valid)
                return;
            if (this.ConfigurationInformation.LastReading.State != DateTimeOrNotSpecifiedState.Valid)
                return;
            if (value.IndicatedDateTime==null)
                return;
            // Both ends are inclusive, so readings stamped exactly at FirstReading or LastReading
            // are kept.
            if (value.IndicatedDateTime.State == DateTimeOrNotSpecifiedState.Valid &&
                value.IndicatedDateTime.Value >= this.ConfigurationInformation.FirstReading.Value &&
                value.IndicatedDateTime.Value <= this.ConfigurationInformation.LastReading.Value)
            {
                this.Readings.Add(value);
            }

        }

        /// <summary>
        /// Replies to the sensor information request: PacketValidated moves RequestedPacket3 to
        /// ReadyToRequestPacket4, whose entry action starts the data download.
        /// </summary>
        private void ClOnInstrumentSensorInformationReceived(object sender, SensorInformationPacket e)
        {
            this.SensorInformation = e;
            this.bw?.ReportProgress(15);
            this.machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketValidated);
        }

        /// <summary>
        /// Replies to the first request: PacketValidated moves RequestedPacket1 to
        /// ReadyToRequestPacket2, which requests the configuration. PacketValidated is permitted
        /// only from Begin and the RequestedPacket states.
        /// </summary>
        private void ClOnInstrumentLoggerInformaionReceived(object sender, InstrumentLoggerInformationPacket e)
        {
            this.LoggerInformation = e;
            this.bw?.ReportProgress(10);
            this.machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketValidated);
        }

        /// <summary>
        /// Live packets are subscribed to but have no effect on the machine or on the stored data.
        /// </summary>
        private void ClOnInstrumentLiveInformationReceived(object sender, LiveTemperaturePacket e)
        {
        }

        /// <summary>
        /// A null packet is skipped and fires no trigger, so the machine stays in RequestedPacket2
        /// until the 30 s deadline.
        /// </summary>
        private void ClOnInstrumentConfigurationPacketReceived(object sender, InstrumentConfigurationPacket e)
        {
            if (e == null)
                return;

            // Stored before the state checks, so the download handler and AddIfValid can later use
            // its reading count and first and last reading dates.
            this.ConfigurationInformation = e;
            this.bw?.ReportProgress(5);

            // The logging status is checked before the reading count, so a logger that is still
            // logging or delayed reports the wrong state even if it holds no readings.
            if (e.LoggingStatus != InstrumentLoggingStatus.InstrumentIsNeitherLoggingNorDelayed)
            {
                this.machine.Fire(DownloadInstrumentSupportObjectTrigger.InstrumentIsIncorrectStateToDownload);
                return;
            }

            if (e.NumberOfReadingsInMemory == 0)
            {
                this.machine.Fire(DownloadInstrumentSupportObjectTrigger.InstrumentHasNoReadings);
                return;
            }

            // Moves RequestedPacket2 to ReadyToRequestPacket3, which requests the sensor
            // information.
            this.machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketValidated);
        }

        /// <summary>
        /// Entry action of ReadyToRequestPacket4: it asks the instrument for its stored data, then
        /// moves to RequestedPacket4, where the download packets are handled.
        /// </summary>
        private void RequestPacket4()
        {
            this.cl.RequestDownloadedDataFromInstrument();
            this.machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed);
        }

        private void RequestPacket3()
        {
            this.cl.RequestNewSensorInformationFromInstrument();
            this.machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// Entry action of ReadyToRequestPacket2: it sends the configuration request, then moves to
        /// RequestedPacket2 to wait for the reply.
        /// </summary>
        private void RequestPacket2()
        {
            this.cl.RequestNewConfigurationFromInstrument();
            this.machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed);
        }

        /// <summary>
        /// Sends nothing itself; it only moves the machine to RequestedPacket1, whose entry action
        /// sends the logger information request.
        /// </summary>
        private void RequestPacket1()
        {
            this.machine.Fire(DownloadInstrumentSupportObjectTrigger.PacketRequestSucceed);
        }
    }
}
