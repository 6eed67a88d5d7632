/*
 * Runs the studio's jobs on a Host that starts the real Controller and main window, with
 * host.Forms standing in for the dialogs. Its SaveAnswer, LegacyAnswer and TaskDialogAnswer
 * settings choose the answers, and Asked records what was asked. Tests press commands with
 * host.Click or call the Controller directly, then inspect host.Documents, the files written under
 * host.File, and probes read back with host.Reopen. PlugInUsbProbes and Autosave reach private
 * members by reflection to load the USB probe add-in and to force an autosave. The nested Reading,
 * DownloadedReading and Sensor classes supply readings and sensor settings in the forms the
 * Controller's methods take.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Standard;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P031
{
    /// <summary>
    /// The program's jobs, run through the real Controller, Document and main window.
    /// </summary>
    public class ControllerJobsTests
    {
        /// <summary>
        /// A save-as answer that saves every reading to the given file, as opposed to a chosen time
        /// range.
        /// </summary>
        static SaveAsOptionsPageResult Answer(string fileName) => new SaveAsOptionsPageResult2(fileName) { SaveAll = true };

        [Fact]
        public void Start_opens_window_with_new_live_document()
        {
            using (var host = new Host())
            {
                host.Start();
                // Start alone creates exactly one document, live rather than read-only, and makes
                // it active.
                var document = Assert.Single(host.Documents.Values);
                Assert.False(document.IsReadOnly);
                Assert.Equal(document.DocumentGuid, host.MainForm.ActiveDocument);
            }
        }

        [Fact]
        public void New_is_offered_only_while_no_live_document_is_open()
        {
            using (var host = new Host())
            {
                host.Start();
                // Neither the Controller's request nor the New command adds a document while the
                // live one is open.
                host.Controller.RequestNewDocument();
                host.Click("New");
                Assert.Single(host.Documents);

                // Close on the clean new document asks nothing, after which New makes a live
                // document again.
                host.Click("Close");
                host.Click("New");
                Assert.False(Assert.Single(host.Documents.Values).IsReadOnly);
            }
        }

        [Fact]
        public void Save_as_writes_the_msdb_tables_and_save_reuses_the_file()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN1", 20.5m, 21.5m);
                var file = host.File("saved.msdb");
                // Forms calls this when the save-as options are asked for.
                host.Forms.SaveAnswer = d => Answer(file);
                host.Click("SaveAs");

                Assert.False(host.Active.IsDirty);
                Assert.Equal(file, host.Active.FileName);
                // The saved file is a SQLite database, read here without the studio.
                using (var connection = new SQLiteConnection("Data Source=" + file))
                {
                    connection.Open();
                    var command = connection.CreateCommand();
                    command.CommandText = "SELECT name FROM sqlite_master WHERE type='table'";
                    var tables = new List<string>();
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            tables.Add(reader.GetString(0));
                    // Subset takes the superset first: all five tables must be present, and other
                    // tables may exist too.
                    Assert.Subset(new HashSet<string>(tables), new HashSet<string> { "databaseInfo", "probeTypes", "probes", "addInSettings", "readings" });
                }

                // A new reading dirties the document again. Save then writes to the same file
                // without asking, so SaveAs stays asked once.
                host.Controller.SignalNewReading(22m, new DateTime(2024, 5, 1, 12, 5, 0), 0);
                host.Click("Save");
                Assert.Equal(1, host.Forms.Asked.Count(a => a == "SaveAs"));
                Assert.False(host.Active.IsDirty);
            }
        }

        [Fact]
        public void Save_as_options_keep_the_chosen_time_range()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN1", 20m, 21m, 22m, 23m);
                var file = host.File("part.msdb");
                // With SaveAll off, only the readings between the start and end times are written.
                host.Forms.SaveAnswer = d => new SaveAsOptionsPageResult2(file)
                {
                    SaveAll = false,
                    StartTime = new DateTime(2024, 5, 1, 12, 1, 0),
                    EndTime = new DateTime(2024, 5, 1, 12, 2, 0)
                };
                host.Click("SaveAs");

                // Opened as a separate document, so the check reads the file and not the live
                // document.
                host.Controller.OpenFile(file, false);
                var opened = host.Documents.Values.Single(d => d.FileName == file);
                // Of the four readings, only the middle two fall inside the chosen range.
                Assert.Equal(new[] { 21m, 22m }, opened.GetAllReadings().Select(r => r.Reading).ToArray());
            }
        }

        [Fact]
        public void Imported_readings_are_saved_in_the_default_folder_then_the_legacy_prompt_offers_to_change_it()
        {
            using (var host = new Host())
            {
                host.Start();
                // The legacy prompt will be answered with changing the default folder, which Forms
                // records as asked.
                host.Forms.LegacyAnswer = LegacySaveAsDialogResult.ChangeDefaultDirectory;
                // Even with no readings and no sensors, the import creates and saves a new
                // document.
                host.Controller.MassAddHistoricDataNewFileFromNewStyleImport(new List<HistoricReading>(), new Dictionary<Extension.SerialKey, Extension.Interfaces.Logger.ISensorSettings>());

                var saved = host.Documents.Values.Single(d => d.IsReadOnly);
                Assert.Equal(host.Folder, Path.GetDirectoryName(saved.FileName));
                Assert.True(File.Exists(saved.FileName));
                // The legacy prompt is asked about the saved file's path.
                Assert.Contains("Legacy " + saved.FileName, host.Forms.Asked);
                Assert.Contains("ChangeDefaultDirectory", host.Forms.Asked);
            }
        }

        [Fact]
        public void Open_shows_the_saved_document_read_only_and_adds_it_to_recent_files()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN7", 18m, 19m);
                var file = host.File("open.msdb");
                // Saved straight from the document, so the file exists before OpenFile without any
                // dialog.
                host.Active.Save(file, false);

                // Opening adds a second, read-only document beside the live one.
                host.Controller.OpenFile(file, false);

                var opened = host.Documents.Values.Single(d => d.FileName == file);
                Assert.True(opened.IsReadOnly);
                Assert.Equal("SN7", Assert.Single(opened.RequestListOfProbes()).SerialNumber);
                Assert.Contains(file, host.Controller.RecentSupportObject.RecentFiles);
            }
        }

        [Fact]
        public void Close_asks_to_save_a_dirty_document_and_close_all_closes_the_rest()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN1", 20m);
                // Closing the dirty document shows a task dialog, which Forms records with a "Task
                // " prefix.
                host.Forms.TaskDialogAnswer = 1; // Don't Save
                host.Click("Close");
                Assert.Empty(host.Documents);
                Assert.Contains(host.Forms.Asked, a => a.StartsWith("Task "));

                host.Click("New");
                // CloseAll with the one new document also leaves no documents.
                host.Click("CloseAll");
                Assert.Empty(host.Documents);
            }
        }

        [Fact]
        public void Close_saves_a_dirty_document_when_asked_and_then_closes_it()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN1", 20m);
                host.Forms.TaskDialogAnswer = 0; // Save
                // A save that fails keeps the document open and unsaved.
                host.Forms.SaveAnswer = d => Answer(host.File(Path.Combine("missing", "closed.msdb")));
                host.Click("Close");
                Assert.True(Assert.Single(host.Documents.Values).IsDirty);

                var file = host.File("closed.msdb");
                host.Forms.SaveAnswer = d => Answer(file);
                host.Click("Close");
                // The second Close saves to the given file and then removes the document.
                Assert.True(File.Exists(file));
                Assert.Empty(host.Documents);
            }
        }

        /// <summary>015's add-in on the host, as the program loads it, with both simulated USB probes plugged in (their probes only, no readings).</summary>
        static IDisposable PlugInUsbProbes(Host host)
        {
            // The environment variable is process-wide, so it stays set for later tests in the
            // same process.
            Environment.SetEnvironmentVariable("THERMADATA_USB_TRANSPORT", "Simulation");
            SimulatedUsbProbe.SimulatedUsbProbeList.Probes[0].PluggedIn = SimulatedUsbProbe.SimulatedUsbProbeList.Probes[1].PluggedIn = true;
            // InhibitReadings keeps the add-in from sending readings, so only its probes reach the
            // Controller.
            var addIn = new LowCostUSBProbe.LowCostUSBProbeAddIn { InhibitReadings = true };
            addIn.InitialiseDataSource(new Controller.LegacyAddInHost(host.Controller, Guid.NewGuid()), true, MSDataSource.AddInViews.UnitsType.DegreesC);
            // The private probes collection is read by reflection and waited on until both
            // simulated probes are listed; the test fails if WaitFor gives up.
            var probes = (System.Collections.ICollection)addIn.GetType().GetField("probes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(addIn);
            Assert.True(P006.ProbeTestHost.WaitFor(() => probes.Count == 2));
            // Returned as IDisposable so that a using block unloads the add-in after the autosave.
            return addIn;
        }

        static void Autosave(Host host, string file)
        {
            // Deleting first makes the file's presence below proof of this autosave and not of an
            // earlier one.
            File.Delete(file);
            // AutosaveNow is private, so it is invoked by reflection instead of waiting for the
            // Controller to autosave on its own.
            typeof(Controller).GetMethod("AutosaveNow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(host.Controller, null);
            // Checks up to 50 times at 100 ms intervals, about five seconds, for the file to
            // appear.
            for (int i = 0; i < 50 && !File.Exists(file); i++)
                System.Threading.Thread.Sleep(100);
            // A further 300 ms pass after the file appears, before it is asserted and later read
            // by the next host.
            System.Threading.Thread.Sleep(300);
            Assert.True(File.Exists(file));
        }

        [Fact]
        public void Autosave_writes_live_documents_and_the_next_start_restores_them()
        {
            // A fresh folder per run, so no autosave from another run is restored.
            var autosave = Path.Combine(Path.GetTempPath(), "tds-autosave-" + Guid.NewGuid().ToString("N"));
            string file;
            using (var host = new Host(autosave))
            {
                host.Start();
                host.AddProbeWithReadings("SN1", 20m, 21m);
                // A document's autosave is named from its DocumentGuid in N format, without braces
                // or hyphens.
                file = Path.Combine(autosave, host.Active.DocumentGuid.ToString("N") + ".msdb");
                // The USB probes are live while autosaving, so their probes go into the autosave
                // along with SN1.
                using (PlugInUsbProbes(host))
                    Autosave(host, file);
            }

            using (var next = new Host(autosave))
            {
                next.Forms.TaskDialogAnswer = 0; // Restore
                next.Start();
                var restored = Assert.Single(next.Documents.Values);
                // The restored document is live and still dirty, holding SN1's two readings.
                Assert.True(restored.IsDirty);
                Assert.False(restored.IsReadOnly);
                Assert.Equal(2, restored.NumberOfReadings);
                // The restored document is live: New makes no second one.
                next.Click("New");
                Assert.Single(next.Documents);

                // The data source registers its probe type again: the restored one is reused.
                next.AddProbeWithReadings("SN1", 22m);
                // Exactly one TEST PROBE type remains after the probe is added again.
                Assert.Single(restored.GetListOfProbeTypes(false), t => t.TypeName == "TEST PROBE");
                using (PlugInUsbProbes(next))
                    Autosave(next, file);
            }

            // Restored a second time, the live USB probes are still matched: one probe each.
            using (var last = new Host(autosave))
            {
                last.Forms.TaskDialogAnswer = 0; // Restore
                last.Start();
                using (PlugInUsbProbes(last))
                    Assert.Equal(3, last.Active.RequestListOfProbes().Count);
            }
            // The temporary autosave folder and its files are removed.
            Directory.Delete(autosave, true);
        }

        [Fact]
        public void Search_hints_find_studio_places_and_run_their_action()
        {
            using (var host = new Host())
            {
                host.Start();
                // Searching for "fahrenheit" gives a single hint, the display units one.
                var hint = host.Controller.SearchStudioHints("fahrenheit").Single();
                Assert.Equal("Display Units", hint.DisplayLine1);
                // Executing the hint opens the options page, whose ID Forms records.
                host.Controller.ExecuteHint(hint, "fahrenheit");
                Assert.Equal(Controller.UnitsPageID, host.Forms.OptionsPageAsked);
            }
        }

        [Fact]
        public void Live_calls_of_data_sources_fill_the_active_document_and_reach_the_viewers()
        {
            using (var host = new Host())
            {
                host.Start();
                // The data viewer extension host raises NewDataForDocument with the readings it
                // passes on to viewers.
                var viewerHost = (DataViewerExtensionHost)host.Controller.GetExtensionHosts()[Extension.Utils.Assembly.ThermaDataStudioExtensionType.DataView];
                var seen = new List<HistoricReading>();
                viewerHost.NewDataForDocument += (s, e) => seen.AddRange(e.Readings);

                // AddProbeWithReadings returns the new probe's ID, which the Controller calls
                // below take.
                int probe = host.AddProbeWithReadings("SN9", 20m, 21m);
                host.Controller.UpdateBatteryLevel(probe, 80);
                host.Controller.UpdateSignalStrength(probe, 3);
                host.Controller.UpdateProbeInformation(probe, 30m, 5m, 0.5m, DateTime.Now, false, false);
                // A historic reading added in bulk goes into the document too.
                host.Controller.MassAddHistoricData(new List<MSDataSource.AddInViews.Standard.IHistoricReading> { new Reading(probe, 19m, new DateTime(2024, 5, 1, 11, 0, 0)) });

                var information = (IProbeInformation2)host.Active.RequestListOfProbes().Single();
                Assert.Equal(3, host.Active.NumberOfReadings);
                // The document holds three readings, while the viewers' event delivered two of
                // them.
                Assert.Equal(2, seen.Count);
                Assert.Equal(80, information.BatteryLevel);
                Assert.Equal(3, information.SignalStrength);
                Assert.Equal(30m, information.HighLimit);
                // Removal is acknowledged, and the probe stays in the map, marked disconnected,
                // rather than being dropped.
                Assert.True(host.Controller.SignalProbeRemoval(probe));
                Assert.False(host.Controller.MapProbeIdToDetails[probe].IsConnected);
            }
        }

        [Fact]
        public void A_download_becomes_a_saved_document_of_the_sources_own_live_probes_and_of_inputs_made_probes_from_its_log_information()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN5", 20m);
                var live = host.Active;
                var time = new DateTime(2024, 5, 2, 8, 0, 0);

                // A source that registered its input as a live probe (as the TC logger does): the probe is kept.
                var tc = new Controller.LegacyAddInHost(host.Controller, Guid.NewGuid());
                // Registers a probe type, then a live probe on it with serial D9:1, whose ID the
                // downloaded readings use.
                int own = tc.SignalProbeAddition(tc.SignalNewProbeType("TC input", new MemoryStream(), 1, false, false, false, false, 1372m, -100m), "D9:1", DateTime.MinValue, 4);
                var readings = new List<MSDataSource.AddInViews.IHistoricReading> { new DownloadedReading(own, 4m, time), new DownloadedReading(own, 5m, time.AddMinutes(10)) };
                // The ranges are keyed by input number; this one spans the two readings' times.
                tc.MassAddHistoricDataFromMultiLogForNewFile(readings, "TC D9", "<info/>", new Dictionary<int, Tuple<DateTime, DateTime>> { { 1, Tuple.Create(time, time.AddMinutes(10)) } });

                // The download becomes the active document, a new one beside the live document.
                var download = host.Active;
                Assert.NotSame(live, download);
                // Named after the given title, in the host's folder, and opened read-only.
                Assert.Equal(host.File("TC D9.msdb"), download.FileName);
                Assert.True(download.IsReadOnly);
                // The information string is stored verbatim as an add-in setting under its special
                // Guid.
                Assert.Equal("<info/>", download.GetAddInSettings(SpecialGuids.LogAdditionalInformation));
                // The range is stored with its end time in ISO form.
                Assert.Contains("2024-05-02T08:10:00", download.GetAddInSettings(SpecialGuids.LogRangesAdditionalInformation));
                // Read back, the file holds the one probe with both readings.
                Assert.Equal(new[] { 4m, 5m }, Assert.Single(host.Reopen(download.FileName)).Value.Item2);

                // A source that registered no live probe: its input IDs (0 is also the other add-in's
                // live probe SN5) become probes named in input-number order, with limits and trims by ID;
                // the readings stay as the logger trimmed them.
                var information = new LogAdditionalInformation3 { LoggerSerialNumber = "D7", LoggerType = "4 Channel" };
                // The names at indexes 1 and 3 end up on the probes of IDs 0 and 1, as the
                // assertions below show.
                information.InputNames[1] = "Walk-in";
                information.InputNames[3] = "Freezer";
                information.HighLimits[0] = 8m;
                information.LowLimits[0] = 2m;
                information.HighLimits[1] = -6666.6m;
                information.LowLimits[1] = -25m;
                information.LowAlarmDisabled[1] = true;
                // The trim of ID 0 becomes that probe's offset.
                information.readingTrims[0] = 0.2m;
                readings = new List<MSDataSource.AddInViews.IHistoricReading> { new DownloadedReading(0, 3m, time), new DownloadedReading(1, -19.2m, time), new DownloadedReading(1, -19m, time.AddMinutes(10)) };
                // No probe was registered through this host, so the readings' IDs become probes
                // only from the log information.
                new Controller.LegacyAddInHost(host.Controller, Guid.NewGuid()).MassAddHistoricDataNewFile(readings, "Logger D7", information.Serialize());

                var probes = host.Reopen(host.File("Logger D7.msdb"));
                // Probe serials join the logger serial and the input ID.
                Assert.Equal(new[] { "D7:0", "D7:1" }, probes.Keys.OrderBy(k => k));
                var walkIn = probes["D7:0"].Item1;
                // The name is upper-cased, and the limits and offset come from index 0 of the
                // information.
                Assert.Equal(("WALK-IN", 8m, 2m, false, false, 0.2m), (walkIn.Name, walkIn.HighLimit, walkIn.LowLimit, walkIn.HighLimitDisabled, walkIn.LowLimitDisabled, walkIn.Offset));
                // The reading stays 3, with the 0.2 trim recorded only as an offset.
                Assert.Equal(new[] { 3m }, probes["D7:0"].Item2);
                var freezer = probes["D7:1"].Item1;
                // Input 1 has both limits disabled and no offset.
                Assert.Equal(("FREEZER", true, true, 0m), (freezer.Name, freezer.HighLimitDisabled, freezer.LowLimitDisabled, freezer.Offset));
                Assert.Equal(new[] { -19.2m, -19.0m }, probes["D7:1"].Item2);
                // The live document keeps its single reading, even though SN5's probe also has ID
                // 0.
                Assert.Equal(1, live.NumberOfReadings);
            }
        }

        /// <summary>
        /// Reuses Reading's properties to satisfy the IHistoricReading that the legacy host's
        /// download methods take.
        /// </summary>
        class DownloadedReading : Reading, MSDataSource.AddInViews.IHistoricReading
        {
            public DownloadedReading(int probe, decimal value, DateTime time) : base(probe, value, time) { }
        }

        [Fact]
        public void Auto_archive_readings_become_a_saved_read_only_document_file()
        {
            using (var host = new Host())
            {
                host.Start();
                var file = host.File("archive.msdb");
                var readings = new List<MSDataSource.AddInViews.Standard.IHistoricReading>
                {
                    new Reading(0x0102, 20m, new DateTime(2024, 5, 1, 12, 0, 0)),
                    new Reading(0x0102, 21m, new DateTime(2024, 5, 1, 12, 1, 0))
                };
                // Each sensor's settings are paired with the probe ID its readings use.
                var sensors = new List<Tuple<int, Extension.Interfaces.Logger.ISensorSettings>> { Tuple.Create(0x0102, (Extension.Interfaces.Logger.ISensorSettings)new Sensor()) };
                // The archive file is written directly, and true reports that it was created.
                Assert.True(host.Controller.CreateFileFromAutoArchive(file, readings, sensors));

                host.Controller.OpenFile(file, false);
                var opened = host.Documents.Values.Single(d => d.FileName == file);
                // The probe is named from the sensor, upper-cased, and both readings are kept.
                Assert.Equal("FREEZER", Assert.Single(opened.RequestListOfProbes()).Name);
                Assert.Equal(2, opened.NumberOfReadings);
            }
        }

        /// <summary>One sensor archived as the WiFi auto-archive does, then opened again.</summary>
        static ProbeInformation Archived(Host host, Sensor sensor)
        {
            var file = host.File("one.msdb");
            host.Controller.CreateFileFromAutoArchive(file, new List<MSDataSource.AddInViews.Standard.IHistoricReading> { new Reading(1, 20m, new DateTime(2024, 5, 1)) },
                new List<Tuple<int, Extension.Interfaces.Logger.ISensorSettings>> { Tuple.Create(1, (Extension.Interfaces.Logger.ISensorSettings)sensor) });
            return host.Reopen(file).Values.Single().Item1;
        }

        [Fact]
        public void Auto_archive_keeps_a_temperature_sensor_a_temperature_probe()
        {
            using (var host = new Host())
            {
                host.Start();
                // A sensor that reads temperature gives a temperature probe type.
                Assert.Equal(MSDataSource.AddInViews.Standard.ProbeTypeClass.Temperature, Archived(host, new Sensor()).NativeClass);
            }
        }

        [Fact]
        public void Auto_archive_converts_Fahrenheit_limits_to_Celsius()
        {
            using (var host = new Host())
            {
                host.Start();
                // Limits are converted as (F − 32) × 5 / 9: 46.4 gives 14.4 × 5 / 9 = 8, and −22
                // gives −54 × 5 / 9 = −30.
                var probe = Archived(host, new Sensor { Units = Extension.ReadingHandler.ReadingType.Fahrenheit, High = 46.4m, Low = -22m });
                Assert.Equal((8m, -30m), (probe.HighLimit, probe.LowLimit));
            }
        }

        /// <summary>
        /// Sensor settings with fixed answers except units and limits, which tests set. The high
        /// alarm is enabled and the low one is not, and PropertyChanged is never raised.
        /// </summary>
        class Sensor : Extension.Interfaces.Logger.ISensorSettings
        {
            public Extension.ReadingHandler.ReadingType Units = Extension.ReadingHandler.ReadingType.Celsius;
            public decimal High = 8m, Low = -30m;
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            public bool AlarmIsLatching => false;
            public bool HighAlarmEnabled => true;
            public Extension.ReadingHandler.Reading HighLimit => new Extension.ReadingHandler.Reading(High, Units);
            public bool InputEnabled => true;
            public bool LowAlarmEnabled => false;
            public Extension.ReadingHandler.Reading LowLimit => new Extension.ReadingHandler.Reading(Low, Units);
            public string SensorName => "Freezer";
            public TimeSpan ThisLogAlarmDelay => TimeSpan.Zero;
            public TimeSpan ThisTimeAlarmDelay => TimeSpan.Zero;
            public Extension.Utils.Logger.SensorReadsType SensorReadsIn => Extension.Utils.Logger.SensorReadsType.Temperature;
        }

        /// <summary>
        /// The interface's properties are lower-case, so these names follow it.
        /// </summary>
        class Reading : MSDataSource.AddInViews.Standard.IHistoricReading
        {
            public Reading(int probe, decimal value, DateTime time)
            {
                probeID = probe;
                reading = value;
                timeOfReading = time;
            }

            public int probeID { get; set; }
            public decimal reading { get; set; }
            public DateTime timeOfReading { get; set; }
        }
    }
}
