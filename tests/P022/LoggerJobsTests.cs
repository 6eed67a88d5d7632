/*
 * Drives the Mk1/Mk2 add-in's tasks against simulated loggers and checks what the simulator and
 * the decoded info end up holding. Run executes tasks in order on one LoggerBase and fails the
 * test at the first task whose DoWork returns false. Open gets its logger type through
 * OpenPortTask, while Mk2 presets it. Job 5 also drives the host's WinForms dialogs: Answer arms a
 * timer before a menu click opens a modal dialog, and each tick acts on the next expected dialog.
 * The Job 9 tests write user defaults under the current user's registry and delete the key
 * afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using SimulatedThermaDataLogger;
using ThermaDataLoggerAddIn;
using TORLANOR.ThermaDataLogger.MK1_MK2;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P022
{
    /// <summary>
    /// Jobs 1-9 of the Mk1/Mk2 add-in, run through the tasks its dialogs start, on simulated loggers in their cradle.
    /// </summary>
    public class LoggerJobsTests
    {
        /// <summary>The host's display format: °C, one decimal place.</summary>
        private class CelsiusFormat : IMSReadingFormat2
        {
            public int NumberOfDecimalPlaces => 1;
            public string Units => "°C";
            public UnitsType UnitsAsEnum => UnitsType.DegreesC;
            /// <summary>
            /// Every conversion returns the reading unchanged, so the values asserted in the jobs
            /// are the decoded readings with no unit change.
            /// </summary>
            public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits) => reading;
            public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits, bool isOffset) => reading;
            public string FormatForDisplay(int probeID, decimal reading, bool convert) => reading.ToString();
            public string FormatForDisplay(string serialNo, decimal reading, bool convert, bool isOffset) => reading.ToString();
            public string FormatForDisplay(int probeID, decimal reading, bool convert, bool isOffset) => reading.ToString();
        }

        /// <summary>
        /// One format instance is shared by every connection in this class and in LoggerRulesTests.
        /// </summary>
        internal static readonly ReadingFormat Format = new ReadingFormat(new CelsiusFormat());

        internal static string NewSerial()
        {
            // The serial is 'S' plus the first 8 hex digits of a new Guid, upper-cased: 9
            // characters, different for each simulated logger.
            return "S" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        }

        internal static ILogger Run(LoggerBase connection, params Task[] tasks)
        {
            // Tasks run in the order given on the same connection, so each later task sees the
            // state the earlier ones left, such as an open port or a detected logger.
            foreach (var task in tasks)
            {
                // The task's type name is the assertion message, so a failure names the task that
                // returned false, and the tasks after it are not run.
                Assert.True(task.DoWork(connection, IntPtr.Zero), task.GetType().Name);
            }
            // Logger is read after the tasks, because OpenPortTask sets it to the detected Mk1 or
            // Mk2 object, as Job 1 checks.
            return connection.Logger;
        }

        /// <summary>OpenPortTask as the dialogs run it (Mk1 probed first).</summary>
        private static LoggerBase Open(SimulatedCradle logger)
        {
            var connection = new LoggerBase(logger.PortName, Format);
            Run(connection, new OpenPortTask());
            return connection;
        }

        /// <summary>A Mk2 connection without OpenPortTask's ten-second Mk1 probe.</summary>
        internal static LoggerBase Mk2(SimulatedLoggerMk2 logger)
        {
            // Presetting Logger to a LoggerMk2 on the same port and format is what lets tests skip
            // OpenPortTask.
            return new LoggerBase(logger.PortName, Format) { Logger = new LoggerMk2(logger.PortName, Format) };
        }

        [Fact]
        public void Job1_OpenPortTaskFindsAMk1ThenAMk2()
        {
            using (var mk1 = new SimulatedLoggerMk1(NewSerial()))
            using (var mk2 = new SimulatedLoggerMk2(NewSerial(), 0x12))
            {
                var connection = Open(mk1);
                Assert.IsType<LoggerMk1>(connection.Logger);
                Run(connection, new ClosePortTask());
                // The same task on a Mk2 cradle must yield a LoggerMk2 once the Mk1 probe finds
                // nothing.
                Assert.IsType<LoggerMk2>(Open(mk2).Logger);
            }
        }

        [Fact]
        public void Job2_GetStatusTaskDecodesTheMk2Status()
        {
            // The simulator starts in its logging status code, so the decoded Status must come out
            // as Logging.
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12) { Status = SimulatedLoggerMk2.StatusLogging })
            {
                var connection = Mk2(logger);
                Run(connection, new GetStatusTask("Getting logger status", true));
                var info = connection.Logger.Info;
                Assert.Equal(LoggerStatus.Logging, info.Status);
                Assert.Equal(logger.SerialNumber, info.SerialNumber);
                Assert.Equal("SIM MK2", info.Title);
                Assert.Equal(3.5, info.BatteryLevel);
                Assert.Equal(21.5m, info.CurrentReading1.GetValueAs(TemperatureIsIn.DegreesC));
                Assert.Equal(4.0m, info.CurrentReading2.GetValueAs(TemperatureIsIn.DegreesC));
                Assert.Equal("TB1F/TB1C", info.Type.Model);
            }
        }

        [Fact]
        public void Job3_GetSettingsTaskReadsAStoppedMk1()
        {
            using (var logger = new SimulatedLoggerMk1(NewSerial()))
            {
                var connection = Open(logger);
                // Settings are read from the opened Mk1 before its port is closed, and the info
                // must then be marked as filled.
                Run(connection, new GetSettingsTask(), new ClosePortTask());
                var info = connection.Logger.Info;
                Assert.True(info.IsFilled);
                Assert.Equal("SIM MK1", info.Title);
                Assert.Equal(600, info.LogIntervalInSeconds);
                Assert.Equal(LoggerStatus.Stopped, info.Status);
                Assert.Equal(85m, info.InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC));
            }
        }

        [Fact]
        public void Job4_SettingsAreSentThenTheLoggerStartsAndStops()
        {
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12))
            {
                var connection = Mk2(logger);
                // These are factory defaults for type 0x12 with three fields changed, and the RTC
                // is set to the PC clock.
                var settings = LoggerSettings.GetFactoryDefaults(0x12);
                settings.Title = "FRIDGE 2";
                settings.LogIntervalInSeconds = 300;
                settings.RTC = DateTime.Now;
                // Status is read first, then the logger is reset, sent the settings and started.
                // The checks read the simulator directly rather than the decoded info.
                Run(connection, new GetStatusTask(false), new ResetLoggerTask(), new SendSettingsTask(settings), new StartLoggerTask());
                Assert.Equal("FRIDGE 2", logger.Title);
                Assert.Equal(SimulatedLoggerMk2.StatusLogging, logger.Status);
                // After StopLoggerTask, a fresh status read shows Stopped and the 300 s interval
                // kept from the settings sent above.
                Run(connection, new StopLoggerTask(), new GetStatusTask(false));
                Assert.Equal(LoggerStatus.Stopped, connection.Logger.Info.Status);
                Assert.Equal(300, connection.Logger.Info.LogIntervalInSeconds);

                // SendUserDefaultsTask overwrites the title with the padded "NO TITLE ", the same
                // title SendFactorySettingsTask writes in Job 6.
                Run(connection, new SendUserDefaultsTask());
                Assert.Equal("NO TITLE ", logger.Title);
            }
        }

        /// <summary>
        /// Answers the dialogs the program shows next, in turn, as a user does: each step waits for
        /// its dialog to be the topmost one shown, then acts on it.
        /// </summary>
        private static void Answer(params (Func<Form, bool> Shown, Action<Form> Act)[] steps)
        {
            // Index of the next step; it moves forward only once that step's dialog has been seen.
            int next = 0;
            // A Forms timer ticks on the UI thread, so its ticks keep arriving while a modal
            // dialog runs its own message loop.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The last open form that is visible and modal is taken as the topmost dialog. A
                // tick that finds no such form, or a form the current step does not expect, does
                // nothing and waits 200 ms for the next tick.
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (form == null || !steps[next].Shown(form))
                    return;
                var act = steps[next++].Act;
                // After the last step the timer is disposed, so no later tick reads past the end
                // of steps.
                if (next == steps.Length)
                    timer.Dispose();
                // The action is queued with BeginInvoke rather than called, so the tick returns
                // before a click that may open the next modal dialog.
                form.BeginInvoke(act, form);
            };
            timer.Start();
        }

        /// <summary>
        /// Ampersands are stripped, so "&amp;Save" matches "Save". Only visible buttons count, the
        /// first match is returned, and the result is null if none matches.
        /// </summary>
        private static Button ButtonOn(Form form, string text) => P032.MergeFilesTests.All(form).OfType<Button>().FirstOrDefault(b => b.Visible && b.Text.Replace("&", "") == text);

        /// <summary>Types the name into a file dialog (the system's or the Save As one) and presses its button.</summary>
        private static (Func<Form, bool>, Action<Form>) FileDialog(string button, string name) => (f => ButtonOn(f, button) != null && !(f is MergeFilesForm), f =>
        {
            // The name box is the first control, in the order All lists them, that is named
            // FileName or is an editable drop-down combo box.
            P032.MergeFilesTests.All(f).First(c => c.Name == "FileName" || c is ComboBox combo && combo.DropDownStyle == ComboBoxStyle.DropDown).Text = name;
            ButtonOn(f, button).PerformClick();
        });

        /// <summary>
        /// Press acts only on a MergeFilesForm and clicks its one control with that name; Single
        /// throws if the name is missing or repeated.
        /// </summary>
        private static (Func<Form, bool>, Action<Form>) Press(string button) => (f => f is MergeFilesForm, f => ((Button)f.Controls.Find(button, true).Single()).PerformClick());

        /// <summary>
        /// The protected OnClick is invoked through reflection so the box toggles and its Click
        /// handlers run as for a mouse click; setting Checked alone would not raise Click.
        /// </summary>
        private static void Click(CheckBox box) => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });

        /// <summary>File > Save As > Options: Export all unticked, the group ticked with the item chosen, Ok, saved under the name.</summary>
        private static void SaveAsWithOptions(Host studio, string group, string list, Predicate<string> item, string name)
        {
            // The answers are armed before studio.Click, which blocks while the modal Save As
            // dialog is open. The steps are: press Options in the Save As dialog, fill in the
            // options form, then name the file.
            Answer((f => ButtonOn(f, "Options") != null, f => ButtonOn(f, "Options").PerformClick()),
                (f => f is SaveAsOptions, f =>
                {
                    // Clicking toggles the box, so this leaves Export all unticked only if it
                    // starts ticked.
                    Click((CheckBox)f.Controls.Find("chkExportAll", true).Single());
                    Click((CheckBox)f.Controls.Find(group, true).Single());
                    var items = (CheckedListBox)f.Controls.Find(list, true).Single();
                    // FindIndex gives -1 when no item matches the predicate, and SetItemChecked
                    // then throws, which fails the test.
                    items.SetItemChecked(items.Items.Cast<string>().ToList().FindIndex(item), true);
                    ((Button)f.Controls.Find("btnOK", true).Single()).PerformClick();
                }),
                FileDialog("Save", studio.File(name)));
            studio.Click("SaveAs");
        }

        [Fact]
        public void Job5_GetDataBecomesASavedDocumentWithEachInputAsAProbeThatSaveAsWithOptionsCopies()
        {
            using (var studio = new Host())
            using (var mk2 = new SimulatedLoggerMk2(NewSerial(), 0x12))
            using (var mk1 = new SimulatedLoggerMk1(NewSerial()))
            {
                studio.Start();
                var source = new ThermaDataLoggerDataSource();
                // The data source is initialised against the running host through a legacy add-in
                // host with a fresh Guid, in °C.
                Assert.True(source.InitialiseDataSource(new Controller.LegacyAddInHost(studio.Controller, Guid.NewGuid()), false, UnitsType.DegreesC));
                // what the "New Document" button does once its CommunicationDialog (WPF) has run the tasks
                Action<ILogger> newDocument = logger => typeof(ThermaDataLoggerDataSource).GetMethod("NewDocument", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(source, new object[] { logger });

                // Input 1 gets the tenths as given and input 2 a fifth of them by integer
                // division. So 215, -200 and 300 become 43, -40 and 60 for input 2, which read
                // back as 4.3, -4.0 and 6.0 °C.
                foreach (short tenths in new short[] { 215, -200, 300 })
                {
                    mk2.Readings(1).Add(tenths);
                    mk2.Readings(2).Add((short)(tenths / 5));
                }
                // GetSettingsTask runs before GetDataTask. The document NewDocument makes becomes
                // studio.Active, and its file name is kept for the merge below.
                newDocument(Run(Mk2(mk2), new GetSettingsTask(), new GetDataTask()));
                var mk2File = studio.Active.FileName;
                // Save As > Options > Instruments with the entry of the Mk2's first input (the key the document gives it)
                studio.Forms.SaveAnswer = null;
                var mk2Entry = studio.Active.GetSensorInformation().Single(i => i.Value.SensorName == mk2.SerialNumber + ":0").Key.ToSerialNumberString();
                SaveAsWithOptions(studio, "chkInstruments", "instrumentsListBox", i => i == mk2Entry, "mk2");
                // Saving only that instrument gives a file with a single probe holding input 1's
                // three readings.
                Assert.Equal(new[] { 21.5m, -20.0m, 30.0m }, Assert.Single(studio.Reopen(studio.File("mk2.msdb"))).Value.Item2);
                // The file NewDocument saved still holds both inputs, keyed serial + ":0" and
                // serial + ":1".
                var probes = studio.Reopen(mk2File);
                Assert.Equal(2, probes.Count);
                // the inputs are named by their serials
                var input1 = probes[mk2.SerialNumber + ":0"];
                Assert.Equal(mk2.SerialNumber + ":0", input1.Item1.Name);
                Assert.Equal((85m, -40m), (input1.Item1.HighLimit, input1.Item1.LowLimit));
                Assert.Equal(new[] { 21.5m, -20.0m, 30.0m }, input1.Item2);
                var input2 = probes[mk2.SerialNumber + ":1"];
                Assert.Equal((125m, -40m), (input2.Item1.HighLimit, input2.Item1.LowLimit));
                Assert.Equal(new[] { 4.3m, -4.0m, 6.0m }, input2.Item2);

                // a Mk1 has no serial number: "n/a"
                mk1.Log(20m, 21m, 22m);
                newDocument(Run(Open(mk1), new GetSettingsTask(), new GetDataTask(), new ClosePortTask()));
                // The file name has "n-a" where the sensor name has "n/a", since '/' cannot appear
                // in a Windows file name.
                Assert.StartsWith("ThermaDataLogger n-a ", Path.GetFileName(studio.Active.FileName));
                var mk1File = studio.Active.FileName;
                Assert.Equal(new[] { 20m, 21m, 22m }, Assert.Single(studio.Reopen(mk1File)).Value.Item2);

                // Both downloads merged (File > Merge), then Save As > Options > Sensors with the Mk1's input chosen.
                Answer(Press("buttonAdd"), FileDialog("Open", mk2File), Press("buttonAdd"), FileDialog("Open", mk1File), Press("buttonMerge"), FileDialog("Save", studio.File("both.msdb")));
                studio.Click("Merge");
                // The Mk1's input is listed as "n/a:0", and the match ignores case.
                SaveAsWithOptions(studio, "chkSensors", "sensorListBox", i => i.Equals("n/a:0", StringComparison.OrdinalIgnoreCase), "mk1");
                Assert.Equal(new[] { 20m, 21m, 22m }, Assert.Single(studio.Reopen(studio.File("mk1.msdb"))).Value.Item2);
                // the Save As after the Instruments one still writes the settings (its recent file): no error box
                Assert.DoesNotContain(studio.Forms.Asked, a => a.StartsWith("Message"));
            }
        }

        [Fact]
        public void Job6_EraseAndFactorySettingsKeepTrimsButFactoryResetClearsThem()
        {
            using (var mk1 = new SimulatedLoggerMk1(NewSerial()))
            {
                // Three readings are logged first, so the reset has something to erase.
                mk1.Log(20m, 21m, 22m);
                var connection = Open(mk1);
                Run(connection, new GetStatusTask(false), new ResetLoggerTask(), new ClosePortTask());
                // ResetLoggerTask empties the Mk1's memory yet leaves the logger running.
                Assert.Equal(0, mk1.ReadingCount);
                Assert.True(mk1.Running);
            }
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12))
            {
                // Byte 45 of the Mk2 settings holds input 1's trim, as the comments in
                // LoggerRulesTests show; it is set to 5 here.
                logger.Settings[45] = 5;
                var connection = Mk2(logger);
                Run(connection, new GetStatusTask(false), new SendFactorySettingsTask());
                Assert.Equal("NO TITLE ", logger.Title);
                // Factory settings leave the trim byte alone; only FactoryResetTask clears it to
                // 0.
                Assert.Equal(5, logger.Settings[45]);
                Run(connection, new GetStatusTask(true), new FactoryResetTask());
                Assert.Equal(0, logger.Settings[45]);
            }
        }

        [Fact]
        public void Job7_SendInformationTaskResynchronisesTheClock()
        {
            // The simulated clock starts three hours behind the PC.
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12) { Clock = DateTime.Now.AddHours(-3) })
            {
                var connection = Mk2(logger);
                Run(connection, new GetStatusTask(false));
                var info = connection.Logger.Info;
                // The band of 2.9 to 3.1 hours allows for the time the test itself takes.
                Assert.InRange((DateTime.Now - info.RTC).TotalHours, 2.9, 3.1);
                info.RTC = DateTime.Now;
                // After the corrected RTC is sent, the reread clock must be within 5 s of now, and
                // the title read earlier must be unchanged.
                Run(connection, new SendInformationTask(info), new GetStatusTask(false));
                Assert.InRange((DateTime.Now - connection.Logger.Info.RTC).TotalSeconds, -5, 5);
                Assert.Equal("SIM MK2", connection.Logger.Info.Title);
            }
        }

        [Fact]
        public void Job8_TheReadingTrimIsStoredWithThePassword()
        {
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12))
            {
                var connection = Mk2(logger);
                Run(connection, new GetStatusTask("Getting Logger Settings", true));
                var info = connection.Logger.Info;
                info.InternalTrim = new ThermaDataLoggerOffset(-0.5m, TemperatureIsIn.DegreesC);
                info.CalPassword = "secret";
                // The reset with the serial number comes before the information is sent. The
                // reread info must then hold both the -0.5 °C trim and the password.
                Run(connection, new ResetLoggerTask(logger.SerialNumber), new SendInformationTask(info), new GetStatusTask(false));
                Assert.Equal(-0.5m, connection.Logger.Info.InternalTrim.GetValueAs(TemperatureIsIn.DegreesC));
                Assert.Equal("secret", connection.Logger.Info.CalPassword);
            }
        }

        [Fact]
        public void Job9_UserDefaultsSavedByTheDefaultsPageAreSentToTheLogger()
        {
            // The values the defaults page saves for a logger type (DefaultSettings.SaveButton_Click).
            using (var key = Registry.CurrentUser.CreateSubKey(@"Logger\18"))
            {
                // The key name 18 is the decimal form of the 0x12 type code used below, and every
                // value is stored as a string.
                key.SetValue("Title", "COLD ROOM");
                key.SetValue("TypeCode", "18");
                key.SetValue("Input1Type", "Temperature");
                key.SetValue("LogIntervalInSeconds", "120");
            }
            try
            {
                // GetUserDefaults must read the stored title back before any logger is involved.
                Assert.Equal("COLD ROOM", LoggerSettings.GetUserDefaults(0x12).Title);
                using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12))
                {
                    var connection = Mk2(logger);
                    // Status is read after sending, so the interval check uses the value the
                    // logger itself reports.
                    Run(connection, new GetStatusTask(false), new SendUserDefaultsTask(), new GetStatusTask(false));
                    Assert.Equal("COLD ROOM", logger.Title);
                    Assert.Equal(120, connection.Logger.Info.LogIntervalInSeconds);
                }
            }
            finally
            {
                // Deleting the key in finally keeps these defaults from reaching other tests that
                // send user defaults.
                Registry.CurrentUser.DeleteSubKeyTree(@"Logger\18");
            }
        }

        [Fact]
        public void Job9_AUserDefaultLimitSavedWithAPointReadsBackOnACommaDecimalMachine()
        {
            // The defaults page saves limits in the invariant culture; a German user reads them back.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            using (var key = Registry.CurrentUser.CreateSubKey(@"Logger\18"))
            {
                key.SetValue("TypeCode", "18");
                key.SetValue("Input1Type", "Temperature");
                key.SetValue("InternalAlarmHighLimit", "20.5");
            }
            try
            {
                // Under de-DE, a culture-sensitive parse would read the point as a group separator
                // and give 205, so getting 20.5 shows the value is parsed invariantly.
                System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(20.5m, LoggerSettings.GetUserDefaults(0x12).InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC));
            }
            finally
            {
                // The thread culture is restored, and the key deleted, whatever the assertion did.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                Registry.CurrentUser.DeleteSubKeyTree(@"Logger\18");
            }
        }
    }
}
