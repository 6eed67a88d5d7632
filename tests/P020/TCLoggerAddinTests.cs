/*
 * Drives the thermocouple logger add-in as the host would. Each test gets a new add-in,
 * initialised on a TCLoggerTestHost after a fresh simulated logger is plugged in, with the
 * add-in's private poll timer switched off through reflection. A button press is a call to
 * ButtonStateChangeOccured with the button's Guid, while a DialogAnswerer works through queued
 * answers for the dialogs that the press opens. Outcomes are checked by reading the logger's
 * configuration over a separate HID port, not through the add-in. The download test instead runs a
 * second add-in on the real studio Host and inspects the saved document.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using MSDataSource.AddInViews;
using TCLogger;
using TORLANOR.GALLAVIA;
using TORLANOR.ThermaDataLogger.Thermocouple;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P020
{
    /// <summary>
    /// The TC add-in's jobs, pressed as the host presses its buttons, on a fresh simulated logger
    /// (stopped, 300 readings on two inputs, named "SIMULATED TC").
    /// </summary>
    public class TCLoggerAddinTests : IDisposable
    {
        /// <summary>
        /// Guids the add-in gives its buttons. Passing one to ButtonStateChangeOccured is the
        /// host's click, and GetData and Start are also looked up in addin.Buttons to read their
        /// Enabled state.
        /// </summary>
        private static readonly Guid GetData = new Guid("{1F602350-FEAD-4155-AD38-7064FD15698C}");
        private static readonly Guid Start = new Guid("{D92962C4-9524-4852-8A8E-BF1A2361FD5B}");
        private static readonly Guid Stop = new Guid("{4D4693DE-CAA2-490B-8DC9-14552763DFFE}");
        private static readonly Guid Settings = new Guid("{35EFF16E-490E-40FD-92A9-8F8961BFA3D9}");
        private static readonly Guid Status = new Guid("{48F41209-5C85-4704-B777-EF91B78C423B}");
        private static readonly Guid UserDefaults = new Guid("{2904659E-277D-420D-BD73-1300A81CEDD2}");
        private static readonly Guid Trim = new Guid("{05EB1226-1927-4AB5-A207-AAD716966E19}");
        private static readonly Guid FactoryReset = new Guid("{BF7609F2-156D-4EF3-B218-FBA5F0B194D2}");
        private static readonly Guid Restart = new Guid("{40B82CBB-3754-408F-AC32-E5DE3E96C06D}");
        private static readonly Guid Defaults = new Guid("{DA191FF5-EBEA-474A-A98F-110DE2D7C00A}");

        /// <summary>
        /// These fields are created per test, since xUnit builds a new instance of the class for
        /// each test; Dispose releases the add-in afterwards.
        /// </summary>
        private readonly TCLoggerTestHost host = new TCLoggerTestHost();
        private readonly TCLoggerAddin addin = new TCLoggerAddin();

        public TCLoggerAddinTests()
        {
            // Plugged in before InitialiseDataSource, so each test starts from the same logger
            // state whatever an earlier test did to it.
            TCLoggerTestHost.PlugFreshLogger();
            Assert.True(addin.InitialiseDataSource(host, false, UnitsType.DegreesC));
            // the one-second poll talks to the logger too: only the test of it keeps it running
            Field<System.Timers.Timer>(addin, "theTimer").Enabled = false;
        }

        public void Dispose()
        {
            addin.Dispose();
        }

        /// <summary>
        /// Opens a port of its own on the single matching active device, so the check does not
        /// depend on the add-in's view of the logger. Single throws when no device or more than one
        /// matches, and the port is disposed before the packet is returned.
        /// </summary>
        private static ConfigPacket Config()
        {
            using (var port = new HIDPort(HIDPort.GetActiveDevices(0x483, 0xA07B).Single()))
            {
                return TCLoggerOperations.GetConfiguration(port);
            }
        }

        /// <summary>
        /// Each answer handles one dialog that the press opens. The count is asserted inside the
        /// using block, so a press that opens fewer dialogs than answers were given fails the test.
        /// </summary>
        private void Press(Guid button, params Action<Form>[] answers)
        {
            using (var answerer = new DialogAnswerer(answers))
            {
                addin.ButtonStateChangeOccured(button, true);
                Assert.Equal(0, answerer.Unanswered);
            }
        }

        /// <summary>
        /// GetField returns null for a name not declared on the runtime type, so a wrong field name
        /// ends in a NullReferenceException here rather than a clear message.
        /// </summary>
        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Shared answers that only close a dialog with the given result.
        /// </summary>
        private static readonly Action<Form> Yes = DialogAnswerer.Answer(DialogResult.Yes);
        private static readonly Action<Form> Ok = DialogAnswerer.Answer(DialogResult.OK);
        private static readonly Action<Form> Cancel = DialogAnswerer.Answer(DialogResult.Cancel);

        [Fact]
        public void FindsTheLoggerOnItsArrivalAndLightsTheButtonsEverySecond()
        {
            // WM_DEVICECHANGE / DBT_DEVICEARRIVAL for a device interface with the logger's path
            var broadcast = new NativeMethods.DEV_BROADCAST_DEVICEINTERFACE1 { dbcc_devicetype = NativeMethods.DBT_DEVTYP_DEVICEINTERFACE, dbcc_classguid = new byte[16], dbcc_name = new byte[255] };
            // The path is written as UTF-16 into the 255-byte name buffer: its 35 characters take
            // 70 bytes, and the bytes after them stay zero.
            System.Text.Encoding.Unicode.GetBytes(@"\\?\USB#VID_0483&PID_A07B#D12430001").CopyTo(broadcast.dbcc_name, 0);
            // The buffer is sized from the marshalled structure and freed in finally even if
            // DeviceChange throws.
            var message = Marshal.AllocHGlobal(Marshal.SizeOf(broadcast));
            try
            {
                // False because the block is fresh memory with no earlier structure to release
                // first.
                Marshal.StructureToPtr(broadcast, message, false);
                addin.DeviceChange(IntPtr.Zero, message, 0x219, NativeMethods.DBT_DEVICEARRIVAL);
            }
            finally
            {
                Marshal.FreeHGlobal(message);
            }

            // The serial in the display name is the last segment of the device path sent above.
            Assert.Equal("TC Logger #D12430001", addin.ConnectedLoggers.Single().DisplayName);
            // A stopped logger holding readings lights download, settings and factory reset, but
            // not Start.
            Assert.True(addin.LightUpButtons.LoggerSettings);
            Assert.True(addin.LightUpButtons.DownloadLogger);
            Assert.True(addin.LightUpButtons.FactoryReset);
            Assert.False(addin.LightUpButtons.Start);
            Assert.True(addin.Buttons.Single(b => b.Guid == GetData).Enabled);
            Assert.False(addin.Buttons.Single(b => b.Guid == Start).Enabled);

            // erased, the logger waits to be started: the next poll lights Start
            Field<System.Timers.Timer>(addin, "theTimer").Enabled = true;
            using (var port = new HIDPort(HIDPort.GetActiveDevices(0x483, 0xA07B).Single()))
            {
                // Erasing through a separate port changes the logger under the add-in, which
                // learns of it only from the re-enabled poll.
                TCLoggerOperations.Reset(port);
            }
            // System.Timers.Timer fires on a pool thread, so the flag is checked every 100 ms for
            // up to five seconds; if the deadline passes, the asserts below fail.
            var deadline = DateTime.Now.AddSeconds(5);
            while (!addin.LightUpButtons.Start && DateTime.Now < deadline)
            {
                Thread.Sleep(100);
            }
            Assert.True(addin.Buttons.Single(b => b.Guid == Start).Enabled);
            // With its readings erased, the logger has nothing to download.
            Assert.False(addin.LightUpButtons.DownloadLogger);
        }

        [Fact]
        public void DownloadPutsTheReadingsOfBothInputsInANewSavedDocument()
        {
            // The real studio host is used so the download goes through the Controller into a
            // document; the class's own add-in plays no part here.
            using (var studio = new Host())
            using (var downloader = new TCLoggerAddin())
            {
                studio.Start();
                Assert.True(downloader.InitialiseDataSource(new Controller.LegacyAddInHost(studio.Controller, Guid.NewGuid()), false, UnitsType.DegreesC));
                Field<System.Timers.Timer>(downloader, "theTimer").Enabled = false;
                downloader.ButtonStateChangeOccured(GetData, true);

                // The download is the only read-only document, beside the live one that Start
                // opened.
                var file = studio.Documents.Values.Single(d => d.IsReadOnly).FileName;
                // The file name begins with the logger's device name followed by an opening
                // bracket.
                Assert.StartsWith("SIMULATED TC(", Path.GetFileName(file));
                var probes = studio.Reopen(file);
                Assert.Equal(new[] { "D12430001:1", "D12430001:2" }, probes.Keys.OrderBy(k => k));
                Assert.All(probes.Values, p => Assert.Equal(300, p.Item2.Length));
                // On the simulated logger, input 2's first reading is input 1's plus 1.5.
                Assert.Equal(probes["D12430001:1"].Item2[0] + 1.5m, probes["D12430001:2"].Item2[0]);
            }
        }

        [Fact]
        public void InitialiseForRestartThenStartStatusAndStop()
        {
            // Answering Yes to Restart erases the readings and leaves the logger not logging, with
            // its name kept.
            Press(Restart, Yes);
            var config = Config();
            Assert.Equal(TCLoggerStatus.NotLogging, config.Status);
            Assert.Equal(0u, config.NumberOfReadingsValid);
            Assert.Equal("SIMULATED TC", config.DeviceName);

            Press(Start);
            Assert.Equal(TCLoggerStatus.Logging, Config().Status);

            string statusText = null;
            // The status dialog's text is captured before Cancel closes it.
            Press(Status, f => { statusText = ((LoggerStatus)f).StatusText; f.DialogResult = DialogResult.Cancel; });
            Assert.Contains("Serial number: D12430001", statusText);
            Assert.Contains("Status: Logging", statusText);

            Press(Stop, Yes);
            Assert.Equal(TCLoggerStatus.StoppedManually, Config().Status);
        }

        [Fact]
        public void LoggerSettingsSendsTheNewTitle()
        {
            Press(Settings,
                f =>
                {
                    ((ILoggerSettings)Field<SettingUpTCLogger>(f, "settingUpTCLogger1")).DeviceName = "COLD ROOM";
                    // BeginInvoke posts the click to the form's message loop, so it runs after
                    // this answer returns, and the two confirmations it raises are handled by the
                    // next queued answers.
                    f.BeginInvoke((Action)(() => Field<Button>(f, "SendSettingsButton").PerformClick()));
                },
                Ok,      // update the logger with these settings
                Ok,      // its readings will be erased
                Cancel); // close the settings

            Assert.Equal("COLD ROOM", Config().DeviceName);
            // Sending the new settings erased the readings too.
            Assert.Equal(0u, Config().NumberOfReadingsValid);
        }

        [Fact]
        public void ReadingTrimIsSetAndThenGuardedByItsPassword()
        {
            Press(Trim,
                Yes, // reset the logging logger
                f =>
                {
                    var trim = (ReadingTrim)f;
                    trim.Input1Trim.Value = 1.5m;
                    trim.Password.Text = "TRIM1";
                    // Posted like the settings click above, so SendTrims runs once the trim form
                    // is showing.
                    f.BeginInvoke((Action)trim.SendTrims);
                });
            var config = Config();
            Assert.Equal(1.5m, config.Input1Trim.Value);
            Assert.True(config.Input1Trim.IsValid);
            Assert.Equal("TRIM1", config.TrimPassword);

            // With a password now set, the press opens the password prompt first. A wrong password
            // brings an error box, and then the prompt is cancelled.
            Press(Trim,
                f => f.BeginInvoke((Action)(() => ((PromptForAndValidatePassword)f).CheckPassword("WRONG"))),
                Ok,      // the password is not correct
                Cancel); // give up: no trim form follows
        }

        [Fact]
        public void ACancelledTrimPasswordErasesNoReadings()
        {
            using (var port = new HIDPort(HIDPort.GetActiveDevices(0x483, 0xA07B).Single()))
            {
                var config = TCLoggerOperations.GetConfiguration(port);
                // The trim password is set directly over the port, so the add-in meets it only on
                // the press below.
                TCLoggerOperations.SendSettings(new ConfigPacketWrapper(config), port, false, config.Units, config.ClockFormat, config.DateFormat, new FactoryResetTrims(config.Units) { TrimPassword = "TRIM1" });
            }
            // No Unanswered check follows, so the test holds whether or not the reset offer
            // appears; what it asserts is that all 300 readings survive.
            using (new DialogAnswerer(Cancel, Yes)) // the password prompt cancelled; a reset offered after it taken
            {
                addin.ButtonStateChangeOccured(Trim, true);
            }
            Assert.Equal(300u, Config().NumberOfReadingsValid);
        }

        [Fact]
        public void FactoryResetClearsTheLoggerToItsTypesDefaults()
        {
            using (var answerer = new DialogAnswerer(Yes, Ok))
            {
                addin.ButtonStateChangeOccured(FactoryReset, true);
                // The confirmation and the message after it carry the same caption.
                Assert.Equal(new[] { "Factory Reset", "Factory Reset" }, answerer.Captions);
            }
            var config = Config();
            Assert.Equal("NO TITLE", config.DeviceName);
            // The asserted values are the logger type's factory settings, and the readings are
            // erased as well.
            Assert.Equal(6, config.LogIntervalInSeconds);
            Assert.Equal(0.0m, config.Input1Trim.Value);
            Assert.Equal(string.Empty, config.TrimPassword);
            Assert.Equal(0u, config.NumberOfReadingsValid);
        }

        [Fact]
        public void StoredDefaultsAreConfiguredAndSentToTheLogger()
        {
            // lower case: mono's registry gives key names back in lower case
            const string name = "p020 stored default";
            // Removes a setting left behind by an earlier run, such as one that failed in the
            // first press, which lies outside the try below.
            if (DefaultsManager.ContainsKey(name))
            {
                DefaultsManager.DeleteSetting(name);
            }
            // AddDefault stores the default even though the form is then closed with Cancel, as
            // the assert after it shows.
            Press(UserDefaults,
                f =>
                {
                    var form = (DefaultsDisplayForm)f;
                    ((ILoggerSettings)form.Editor).DeviceName = "FROM DEFAULT";
                    form.AddDefault(name);
                    f.DialogResult = DialogResult.Cancel;
                });
            Assert.True(DefaultsManager.ContainsKey(name));

            try
            {
                // The answers select the stored setting by name, confirm erasing the readings and
                // close the final message, whose caption is checked below.
                using (var answerer = new DialogAnswerer(
                    f => { var select = (SelectDefaultToUse)f; select.Defaults.SelectedItem = select.Defaults.Items.OfType<StoredLoggerSettings>().Single(s => s.SettingName == name); f.DialogResult = DialogResult.OK; },
                    Yes, // erase the readings
                    Ok))
                {
                    addin.ButtonStateChangeOccured(Defaults, true);
                    Assert.Equal("Initialised OK", answerer.Captions.Last());
                }
                Assert.Equal("FROM DEFAULT", Config().DeviceName);
            }
            finally
            {
                // Deleted in finally so the stored setting does not outlive the test.
                DefaultsManager.DeleteSetting(name);
            }
        }
    }
}
