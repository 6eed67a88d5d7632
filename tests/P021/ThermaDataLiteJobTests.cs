/*
 * Runs each Lite add-in job from its ribbon button on a LiteRig and checks the effect on the
 * simulated logger or on the host. Jobs that open dialogs are driven through the rig's Answer
 * callback, which fills in fields reached by reflection and presses buttons through Click. Every
 * other dialog gets the rig's default reply. The download test uses a full studio host so the
 * saved document can be reopened. SaveDefault stands in for the Defaults options page in tests
 * that need stored defaults.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORLANOR.ThermaDataLite;
using TORLANOR.ThermaDataLite.ProductVariants;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P021
{
    /// <summary>Each job of the 'Lite' add-in from its ribbon button, on the simulated logger.</summary>
    public class ThermaDataLiteJobTests
    {
        /// <summary>
        /// Logs count readings, the first a day ago and each one 10 minutes after the last, with
        /// values cycling 3, 4, 5, 6, 7; e.g. the seventh (i = 6) is 3 + 6 % 5 = 4.
        /// </summary>
        private static void LogReadings(LiteRig rig, int count)
        {
            var start = DateTime.Now.AddDays(-1);
            for (int i = 0; i < count; i++)
                rig.Sim.LogReading(start.AddMinutes(10 * i), 3m + i % 5);
        }

        [Fact]
        public void StatusShowsTheLoggersReadings()
        {
            using (var rig = new LiteRig())
            {
                LogReadings(rig, 3);
                string shown = null;
                rig.Answer = f =>
                {
                    if (!(f is StatusDialog)) return false;
                    // The text is captured before Close, while the dialog's control still holds
                    // it.
                    shown = LiteRig.Field<Control>(f, "statusText").Text;
                    f.Close();
                    // True tells the rig this form has been handled, so it adds no default reply.
                    return true;
                };
                rig.Press("St&atus");
                // D24150007 is the simulator's serial; three readings were logged above.
                Assert.Contains("Instrument Serial:\t\tD24150007", shown);
                Assert.Contains("Readings:\t\t3", shown);
            }
        }

        [Fact]
        public void DownloadSavesANewDocumentWithTheLoggersProbeAndEveryReading()
        {
            using (var studio = new Host())
            {
                studio.Start();
                // The rig runs on a LegacyAddInHost of the started studio instead of LiteTestHost,
                // so the download reaches a real document.
                using (var rig = new LiteRig(new Controller.LegacyAddInHost(studio.Controller, Guid.NewGuid())))
                {
                    // Names the instrument "Fridge" so the saved file name and the probe name can
                    // be checked.
                    rig.Connection.WritePacket(new InstrumentConfigurationPacket(0, UtcDateTimeOrNotSpecified.NotSpecified, "Fridge"));
                    LogReadings(rig, 25);
                    rig.Press("&Download");
                }
                // Checked after the rig is disposed, on the document the download made active.
                Assert.StartsWith("Fridge(", Path.GetFileName(studio.Active.FileName));
                var probe = Assert.Single(studio.Reopen(studio.Active.FileName)).Value;
                // The probe name reads back in capitals, "FRIDGE", although "Fridge" was written.
                Assert.Equal("FRIDGE", probe.Item1.Name);
                Assert.Equal((85m, -40m), (probe.Item1.HighLimit, probe.Item1.LowLimit));
                // Reopening gives all 25 values in logging order: 3, 4, 5, 6, 7, 3 and so on.
                Assert.Equal(Enumerable.Range(0, 25).Select(i => 3m + i % 5), probe.Item2);
            }
        }

        [Fact]
        public void LoggerSettingsAreReadEditedAndWrittenBack()
        {
            using (var rig = new LiteRig())
            {
                rig.Answer = f =>
                {
                    if (!(f is SettingsDialog)) return false;
                    // Fields are reached by their private names, so renaming a designer field
                    // breaks this test.
                    var settings = LiteRig.Field<ConfigureInstrumentUserControl>(f, "configureInstrumentUserControl1");
                    LiteRig.Field<Control>(settings, "textBox1").Text = "Walk-in 2";
                    // The over alarm typed as 7.0 and left (Tab), then corrected: select all, 9.
                    var high = LiteRig.Field<Control>(settings, "DisplayInput1High").Controls.OfType<NumericUpDown>().Single().Controls[1];
                    high.Focus();
                    high.Text = "7.0";
                    // Moving focus on commits 7.0 before it is replaced; the test then requires
                    // the later 9 to be the value written.
                    f.SelectNextControl(high, true, true, true, true);
                    high.Focus();
                    high.Text = "9";
                    // Click returns true, so this answer also tells the rig the dialog is handled.
                    return Click(LiteRig.Field<Button>(f, "okButton"));
                };
                LogReadings(rig, 3);
                rig.Press("&Logger Settings");
                // Confirms the settings dialog was actually shown.
                Assert.Contains(rig.Shown, s => s.StartsWith("SettingsDialog"));
                Assert.Equal("Walk-in 2", rig.Sim.InstrumentName);
                Assert.Equal(9m, rig.Sim.HighLimit);
                // Writing settings leaves the simulator with no readings, though three were logged
                // first.
                Assert.Empty(rig.Sim.Readings);
            }
        }

        [Fact]
        public void SettingsSentUnchangedKeepTheStartDelayOfATargetTemperatureStart()
        {
            using (var rig = new LiteRig())
            {
                // Sets a rising-temperature start with a two-hour delay directly on the logger
                // before the settings job runs.
                rig.Connection.WritePacket(new InstrumentLoggerInformationPacket(TimeSpan.FromMinutes(5)) { Start_Mode = StartModeEnum.StartAtTempRising, Delay = TimeSpan.FromHours(2), StartThreshold = new Temperature() });
                // OK is pressed with nothing changed.
                rig.Answer = f => f is SettingsDialog && Click(LiteRig.Field<Button>(f, "okButton"));
                rig.Press("&Logger Settings");
                InstrumentLoggerInformationPacket sent = null;
                // The handler is attached before the request, so the reply can't be missed.
                rig.Connection.InstrumentLoggerInformaionReceived += (s, p) => sent = p;
                rig.Connection.RequestNewLoggerInformationFromInstrument();
                // Waits up to 2 seconds, checking every 10 ms, for the logger's information to
                // arrive.
                for (var until = DateTime.Now.AddSeconds(2); sent == null && DateTime.Now < until; )
                    System.Threading.Thread.Sleep(10);
                Assert.Equal(TimeSpan.FromHours(2), sent.Delay);
            }
        }

        [Fact]
        public void InitialiseExistingWritesTheSettingsBackWithTheClockSet()
        {
            using (var rig = new LiteRig())
            {
                rig.Connection.WritePacket(new InstrumentConfigurationPacket(0, UtcDateTimeOrNotSpecified.NotSpecified, "Chiller"));
                // The logger's clock is set to a past date so that resetting it can be seen.
                rig.Connection.WritePacket(new InstrumentLoggerInformationPacket(TimeSpan.FromMinutes(15)) { StartThreshold = new Temperature(), RealTimeClock = new UtcDateTimeOrNotSpecified { State = DateTimeOrNotSpecifiedState.ValidDateTime, Value = new DateTime(2020, 1, 1) } });
                rig.Press("&Initialise Existing Settings");
                Assert.Equal("Chiller", rig.Sim.InstrumentName);
                Assert.Equal(TimeSpan.FromMinutes(15), rig.Sim.RecordingInterval);
                // After the job the simulator's clock is within a minute of the PC's.
                Assert.InRange(rig.Sim.Now, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void InitialiseWithDefaultsWritesTheDefaultChosen()
        {
            using (var rig = new LiteRig())
            {
                // Saved before the button is pressed, so the chooser lists this entry.
                SaveDefault("P021 Cold room", TimeSpan.FromMinutes(5));
                rig.Answer = f =>
                {
                    if (!(f is ChooseDefaultToUseDialog d)) return false;
                    // Entries are matched by their displayed text.
                    d.DefaultsList.SelectedItem = d.DefaultsList.Items.Cast<object>().First(i => i.ToString() == "P021 Cold room");
                    return Click((Button)d.AcceptButton);
                };
                rig.Press("&Initialse Default Settings");
                // The chosen default's name and 5-minute interval end up on the logger.
                Assert.Equal("P021 Cold room", rig.Sim.InstrumentName);
                Assert.Equal(TimeSpan.FromMinutes(5), rig.Sim.RecordingInterval);
            }
        }

        [Fact]
        public void ReadingTrimAsksForTheOldPasswordAndWritesTheNewTrim()
        {
            using (var rig = new LiteRig())
            {
                // Stores "1234" as the trim password, so the job asks for it first.
                rig.Connection.WritePacket(new InstrumentCalibrationPacket { TrimPassword = "1234" });
                rig.Answer = f =>
                {
                    // The old-password dialog comes first; the trim dialog opens after it is
                    // accepted.
                    if (f is ReadingTrimEnterOldPasswordDialog p)
                    {
                        p.PasswordBox.Text = "1234";
                        return Click(p.OkButton);
                    }
                    if (f is ReadingTrimDialog t)
                    {
                        t.TrimBox.Value = 1.5m;
                        return Click((Button)t.AcceptButton);
                    }
                    return false;
                };
                LogReadings(rig, 3);
                rig.Press("&Reading    Trim");
                Assert.Equal(1.5m, rig.Sim.Trim);
                // The old password is kept, since no new one is entered.
                Assert.Equal("1234", rig.Sim.TrimPassword);
                // Writing the trim leaves no readings, just as writing settings does.
                Assert.Empty(rig.Sim.Readings);
            }
        }

        [Fact]
        public void FactoryResetErasesTheLogger()
        {
            using (var rig = new LiteRig())
            {
                LogReadings(rig, 4);
                rig.Press("&Factory Reset");
                Assert.Empty(rig.Sim.Readings);
                // The reset shows a message box, which gets the rig's default Yes/OK reply.
                Assert.Contains(rig.Shown, s => s.StartsWith("MessageBoxForm"));
            }
        }

        [Fact]
        public void DefaultsSavedByTheOptionsPageAreReadBack()
        {
            SaveDefault("P021 Freezer", TimeSpan.FromMinutes(2));
            var saved = DefaultsManager.Items.Single(d => d.InstrumentName == "P021 Freezer");
            Assert.Equal(TimeSpan.FromMinutes(2), saved.IntervalBetweenReadings);
            // 8 is the high limit SaveDefault writes into the first sensor.
            Assert.Equal(8m, saved.Sensors[0].HighLimit.Reading);
        }

        [Fact]
        public void HelpIsAPdf()
        {
            var pdf = new ThermaDataLiteDataSource().GetHelpPDF(TargetAudience.TORLANOR);
            // A PDF begins with the ASCII bytes "%PDF".
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
        }

        /// <summary>What the Defaults options page does: a new named default, then Save of the settings shown.</summary>
        internal static void SaveDefault(string name, TimeSpan interval)
        {
            // CreateSubKey opens the Defaults key or creates it if it is missing, and the returned
            // handle is closed at once.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\ThermaData Lite\Defaults").Dispose();
            // Items.Add takes only a name; the new entry is then found by InstrumentName, and
            // Single requires exactly one entry with that name.
            DefaultsManager.Items.Add(name);
            var settings = DefaultsManager.Items.Single(d => d.InstrumentName == name);
            settings.IntervalBetweenReadings = interval;
            ((TORLANOR.ThermaDataStudio.CommonInterfaces2.IWriteableSensorSettings)settings.Sensors[0]).HighLimit = TORLANOR.ThermaDataStudio.CommonInterfaces2.ReadingValue.DegC(8m);
            // UpdateItem stores the edited entry, as the page's Save does.
            DefaultsManager.UpdateItem(settings);
        }

        private static bool Click(Button button)
        {
            button.PerformClick();
            // Returning true lets Answer callbacks end with Click(...) to mark the form as
            // handled.
            return true;
        }
    }
}
