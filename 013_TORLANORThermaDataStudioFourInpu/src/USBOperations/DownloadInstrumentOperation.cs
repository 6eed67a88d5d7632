/*
 * Downloads a four-channel logger's configuration, status, alarm settings, input names, trim
 * settings and stored readings over USB HID, running as a BackgroundWorker's DoWork. DoWork opens
 * a TORLANOR4ChannelLogger wrapper and subscribes a handler for each packet type. It then sends
 * requests one at a time and polls until the matching handler has stored the reply in a field,
 * reporting progress in steps of 10 up to 60. Saved readings arrive in chunks that their handler
 * appends to a shared list, with progress scaled from 60 to 100. The outcome of a completed or
 * timed-out download goes into e.Result as a DownloadInstrumentOperationResult, and the handlers
 * are detached in finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using HidLibrary;
using TORLANOR.ThermaDataStudio.Logging;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using System.Threading;


namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
    /// <summary>
    /// The packet fields below are written by the event handlers and read by the polling loops in
    /// DoWork, so one instance holds the results of one download.
    /// </summary>
    class DownloadInstrumentOperation : MustInitialize<IHidDevice>, ICommsStateMachine<DownloadInstrumentOperation.DownloadInstrumentOperationResult>
    {
        private TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.TrimSettingsPacket trimSettings;
        private TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InputNames12Packet inputNames12Packet;
        private TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InputNames34Packet inputNames34Packet;
        private readonly IDiagnosticsLogger logging;

        /// <summary>
        /// The device is passed to the MustInitialize base and also stored in the public Device
        /// property, which DoWork reads.
        /// </summary>
        public DownloadInstrumentOperation(IHidDevice instrument, IDiagnosticsLogger logging)
            : base(instrument)
        {
            Device = instrument;
            this.logging = logging;
        }

        public bool ShowCancelButton { get { return false; } }
        public string OverrideTitleAs { get { return "Download instrument"; } }

        public IHidDevice Device { get; set; }

        /// <summary>
        /// Holds the largest shortfall seen so far between the index a chunk ends at and the number
        /// of readings collected. It is used only to decide when to log the missed-readings
        /// warning.
        /// </summary>
        private int noMissedReadingsStartHere = 0;

        private InstrumentStatusPacket statusPacket;
        private InstrumentConfigurationPacket instrumentConfig;
        /// <summary>
        /// Readings are appended in arrival order by Logger_SavedReadingsPacketReceived. Its Count
        /// is what the final loop in DoWork compares against the total.
        /// </summary>
        private readonly List<TORLANOR.ThermaDataLogger.FourChannel.Protocol.SavedReading> savedReadings = new List<TORLANOR.ThermaDataLogger.FourChannel.Protocol.SavedReading>();
        private TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.AlarmSettingsPacket sensorPacket = null;

        /// <summary>
        /// Tells the caller which type DoWork places in e.Result.
        /// </summary>
        public Type returnType
        {
            get { return typeof(DownloadInstrumentOperationResult); }
        }

        public void Dispose()
        {            
        }

        public void DoWork(object sender, DoWorkEventArgs e)
        {
            // One 30-second deadline covers all six setup requests together, not each one
            // separately. It is replaced only when the saved-readings phase starts.
            var timer = DateTime.Now + TimeSpan.FromSeconds(30);
            // The finally block detaches every handler before the using block disposes the
            // wrapper.
            using (var instrument = new TORLANOR4ChannelLogger(Device))
            {
                // Handlers are attached before any request is sent, so a reply that comes back
                // quickly is still caught.
                instrument.InstrumentConfigurationPacketReceived += new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InstrumentConfigurationPacket>(Logger_InstrumentConfigurationPacketReceived);
                instrument.InstrumentStatusPacketReceived += new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InstrumentStatusPacket>(Logger_InstrumentStatusPacketReceived);
                instrument.AlarmSettingsPacketReceived += new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.AlarmSettingsPacket>(Logger_SensorConfigurationPacketReceived);
                instrument.SavedReadingsPacketReceived += new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.DataTransferPacket>(Logger_SavedReadingsPacketReceived);
                instrument.InputNames12PacketReceived += new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InputNames12Packet>(Logger_InputNames12PacketReceived);
                instrument.InputNames34PacketReceived += new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InputNames34Packet>(Logger_InputNames34PacketReceived);
                instrument.TrimSettingsPacketReceived += new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.TrimSettingsPacket>(Logger_TrimSettingsPacketReceived);

                try
                {
                    // If the device cannot be opened, DoWork returns without setting e.Result, so
                    // the worker ends with a null result rather than a failure object.
                    if (!instrument.TryOpenDevice())
                    {
                        return;
                    }

                    // Each phase sends one request, then sleeps 1 ms at a time until the handler
                    // has filled the field. The loop only checks whether the field is non-null.
                    instrument.RequestNewConfigurationFromInstrument();
                    while (instrumentConfig == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timer)
                        {
                            // A timeout result carries only the message; every packet argument is
                            // null.
                            e.Result = new DownloadInstrumentOperationResult(false, "Timed out getting instrument configuration packet", null, null, null, null, null, null, null);
                            return;
                        }
                    }
                    (sender as BackgroundWorker)?.ReportProgress(10);

                    instrument.RequestStatus();
                    while (statusPacket == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timer)
                        {
                            e.Result = new DownloadInstrumentOperationResult(false, "Timed out getting instrument status packet", null, null, null, null, null, null, null);
                            return;
                        }
                    }
                    (sender as BackgroundWorker)?.ReportProgress(20);

                    // The alarm settings reply is handled by
                    // Logger_SensorConfigurationPacketReceived, which fills sensorPacket.
                    instrument.RequestSensorConfig();
                    while (sensorPacket == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timer)
                        {
                            e.Result = new DownloadInstrumentOperationResult(false, "Timed out getting sensor configuration packet", null, null, null, null, null, null, null);
                            return;
                        }
                    }
                    (sender as BackgroundWorker)?.ReportProgress(30);

                    // Input names come in two packets, first for channels 1 and 2, then for
                    // channels 3 and 4.
                    instrument.RequestInput12Names();
                    while (inputNames12Packet == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timer)
                        {
                            e.Result = new DownloadInstrumentOperationResult(false, "Timed out getting input names packet", null, null, null, null, null, null, null);
                            return;
                        }
                    }
                    (sender as BackgroundWorker)?.ReportProgress(40);

                    instrument.RequestInput34Names();
                    while (inputNames34Packet == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timer)
                        {
                            e.Result = new DownloadInstrumentOperationResult(false, "Timed out getting input names34 packet", null, null, null, null, null, null, null);
                            return;
                        }
                    }
                    (sender as BackgroundWorker)?.ReportProgress(50);

                    instrument.RequestTrimSettingsPacket();
                    while (trimSettings == null)
                    {
                        Thread.Sleep(1);
                        if (DateTime.Now > timer)
                        {
                            e.Result = new DownloadInstrumentOperationResult(false, "Timed out getting trim settings packet", null, null, null, null, null, null, null);
                            return;
                        }
                    }
                    (sender as BackgroundWorker)?.ReportProgress(60);

                    // Readings are requested only after statusPacket is stored. The reading
                    // handler discards chunks while it is null, and the loop below needs its
                    // TotalLogReadings.
                    instrument.RequestSavedReadings();
                    var percentageDone = 60;
                    // The saved-readings phase gets its own 10-second window. The window is
                    // extended whenever the percentage rises, so a long download fails only when
                    // progress stalls for 10 seconds.
                    timer = DateTime.Now + TimeSpan.FromSeconds(10);
                    // If TotalLogReadings is 0, the loop is skipped and the download succeeds with
                    // an empty list.
                    while (savedReadings.Count < statusPacket.TotalLogReadings)
                    {
                        Thread.Sleep(1);
                        // For example, 4000 of 16000 readings gives 60 + 0.25 × 40 = 70. The
                        // decimal cast keeps the fraction, so the percentage rises steadily
                        // instead of staying at 60 until the end.
                        var thisPercentageDone = (int)(60.0M + (decimal)savedReadings.Count / statusPacket.TotalLogReadings * 40.0M);
                        // Only a rise of at least one whole point resets the deadline. With 16000
                        // readings, one point is 400 readings, so each block of 400 must arrive
                        // within 10 seconds.
                        if (thisPercentageDone > percentageDone)
                        {
                            timer = DateTime.Now + TimeSpan.FromSeconds(10);
                            percentageDone = thisPercentageDone;
                            (sender as BackgroundWorker)?.ReportProgress(thisPercentageDone);
                        }
                        if (DateTime.Now > timer)
                        {
                            // With a debugger attached and fewer than 20 readings missing, the
                            // loop ends and the download reports success with a partial list
                            // instead of a timeout.
                            if (System.Diagnostics.Debugger.IsAttached && (statusPacket.TotalLogReadings - savedReadings.Count) < 20)
                            {
                                break; // If debugging and so missed some saved readingsh, don't worry
                            }
                            logging?.Info("Timed out getting saved readings");
                            e.Result = new DownloadInstrumentOperationResult(false, "Timed out getting saved readings", null, null, null, null, null, null, null);
                            return;
                        }
                    }
                    (sender as BackgroundWorker)?.ReportProgress(100);
                    logging?.Info("Download complete - 100%");
                    // The result receives the savedReadings list itself, not a copy.
                    e.Result = new DownloadInstrumentOperationResult(true, null, instrumentConfig, statusPacket, sensorPacket, inputNames12Packet, inputNames34Packet, savedReadings, trimSettings);
                }
                finally
                {
                    // Removing a newly created delegate works because delegate removal matches by
                    // target and method, so each handler added above is detached here.
                    instrument.TrimSettingsPacketReceived -= new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.TrimSettingsPacket>(Logger_TrimSettingsPacketReceived);
                    instrument.SavedReadingsPacketReceived -= new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.DataTransferPacket>(Logger_SavedReadingsPacketReceived);
                    instrument.InstrumentConfigurationPacketReceived -= new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InstrumentConfigurationPacket>(Logger_InstrumentConfigurationPacketReceived);
                    instrument.InstrumentStatusPacketReceived -= new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InstrumentStatusPacket>(Logger_InstrumentStatusPacketReceived);
                    instrument.AlarmSettingsPacketReceived -= new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.AlarmSettingsPacket>(Logger_SensorConfigurationPacketReceived);
                    instrument.InputNames12PacketReceived -= new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InputNames12Packet>(Logger_InputNames12PacketReceived);
                    instrument.InputNames34PacketReceived -= new EventHandler<TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InputNames34Packet>(Logger_InputNames34PacketReceived);
                }
            }
        }

        private void Logger_TrimSettingsPacketReceived(object sender, TrimSettingsPacket e)
        {
            this.trimSettings = e;
            logging?.Info("Received trimsettings packet");
        }

        private void Logger_InputNames12PacketReceived(object sender, TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InputNames12Packet e)
        {
            inputNames12Packet = e;
            logging?.Info("Received input12 names packet");
        }

        private void Logger_InputNames34PacketReceived(object sender, TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InputNames34Packet e)
        {
            inputNames34Packet = e;
            logging?.Info("Received input34 names packet");
        }

        /// <summary>
        /// Appends each chunk in arrival order. IndexOfFirstReading is used only for logging and
        /// for detecting gaps, not for placing readings in the list.
        /// </summary>
        private void Logger_SavedReadingsPacketReceived(object sender, TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.DataTransferPacket e)
        {
            // Chunks that arrive before the status packet has been stored are discarded.
            if (statusPacket == null)
            {
                logging?.Warn("Received saved readings while status packet was null");
                return;
            }

            if (e == null)
            {
                logging?.Warn("Received null DataTransferPacket");
                return;
            }

            foreach (var reading in e.Readings)
            {
                this.savedReadings.Add(reading);
            }

            logging?.Info("Received readings " + e.IndexOfFirstReading.ToString() + " - " + (e.IndexOfFirstReading + e.Readings.Count).ToString()
                + ". Total received " + savedReadings.Count.ToString() + ".   ");

            // When chunks arrive in order and none is lost, the first index plus the chunk size
            // equals the list count. For example, a chunk starting at 100 with 50 readings, after
            // 100 earlier readings, gives 150 on both sides. Any difference means readings were
            // skipped or came out of order.
            if (e.IndexOfFirstReading + e.Readings.Count != savedReadings.Count)
            {
                // missedNow is the total shortfall so far, for example 150 − 140 = 10. The warning
                // is logged only when the shortfall exceeds the largest one seen, so a steady gap
                // is reported once. A zero or negative value is never logged, since the stored
                // maximum starts at 0.
                var missedNow = e.IndexOfFirstReading + e.Readings.Count - savedReadings.Count;
                if (missedNow > noMissedReadingsStartHere)
                {
                    noMissedReadingsStartHere = missedNow;
                    logging?.Info("!---- MISSED READINGS ----!");
                }
            }
        }

        private void Logger_SensorConfigurationPacketReceived(object sender, TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.AlarmSettingsPacket e)
        {
            this.sensorPacket = e;
            logging?.Info("Received sensor configuration Packet");
        }

        private void Logger_InstrumentStatusPacketReceived(object sender, TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InstrumentStatusPacket e)
        {
            this.statusPacket = e;
            logging?.Info("Received Status Packet");
        }

        private void Logger_InstrumentConfigurationPacketReceived(object sender, TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets.InstrumentConfigurationPacket e)
        {
            this.instrumentConfig = e;
            logging?.Info("Received instrument configuration Packet");
        }

        /// <summary>
        /// Every property is set once in the constructor. On failure only Successed and Error carry
        /// information, because every packet and the readings list are null.
        /// </summary>
        internal class DownloadInstrumentOperationResult
        {
            private bool succeeded;
            private string error;

            public DownloadInstrumentOperationResult(bool Succeeded, string error, InstrumentConfigurationPacket instrumentConfig, InstrumentStatusPacket statusPacket, AlarmSettingsPacket sensorPacket, 
                        InputNames12Packet namesPacket, InputNames34Packet namesPacket34, List<TORLANOR.ThermaDataLogger.FourChannel.Protocol.SavedReading> savedReadings, TrimSettingsPacket trims)
            {
                this.succeeded = Succeeded;
                this.error = error;

                this.InstrumentConfig = instrumentConfig;
                this.StatusPacket = statusPacket;
                this.SensorPacket = sensorPacket;
                this.SavedReadings = savedReadings;
                this.InputNames12 = namesPacket;
                this.InputNames34 = namesPacket34;
                this.TrimSettings = trims;
            }

            /// <summary>
            /// Returns the Succeeded argument given to the constructor.
            /// </summary>
            public bool Successed { get { return succeeded; } }
            public string Error { get { return error; } }
            public List<TORLANOR.ThermaDataLogger.FourChannel.Protocol.SavedReading> SavedReadings { get; private set; }
            public AlarmSettingsPacket SensorPacket { get; private set; }
            public InstrumentStatusPacket StatusPacket { get; private set; }
            public InstrumentConfigurationPacket InstrumentConfig { get; private set; }
            public InputNames12Packet InputNames12 { get; private set; }
            public InputNames34Packet InputNames34 { get; private set; }
            public TrimSettingsPacket TrimSettings { get; private set; }
        }
    }
}
