/*
 * Drives each job of the logger add-in through its ribbon buttons, against the simulated logger
 * that SspRig sets up. Each test presets the simulator or writes packets over the rig's
 * connection. It then sets rig.Answer to handle the dialog the job opens, returning false for any
 * other form. Finally it presses the button and checks the simulator's state, or the document
 * saved into a started test host. Dialogs that read the logger status about once a second are
 * checked from WinForms timers, or after pumping messages, so the checks run while the dialog is
 * still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SimulatedUsbLoggers;
using TORLANOR.StainlessSteelPro;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Tests.P021;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P019
{
    /// <summary>Each job of the 'Stainless Steel Pro' add-in from its ribbon button, on the simulated logger.</summary>
    public class StainlessSteelProJobTests
    {
        [Fact]
        public void StartingTheAddInFindsTheSimulatedLoggerAndTurnsItsButtonsOn()
        {
            using (var rig = new SspRig())
            {
                // The rig's connection is the simulator at its default device path, and with it
                // present every button starts enabled.
                Assert.Equal(SimulatedStainlessSteelProLogger.DefaultDevicePath, rig.Connection.ConnectionID);
                Assert.All(rig.AddIn.Buttons, b => Assert.True(b.Enabled));
            }
        }

        [Fact]
        public void NoLoggerIsListedWhileNoneIsPluggedInButOneWithTheFactorySerial()
        {
            // A second simulator, at a path marked "#factory#", carries a factory serial. The
            // shared discovery check expects no logger to be listed for it, nor when none is
            // plugged in.
            ThermaDataLiteDiscoveryTests.ListsNoneWithOnlyTheFactorySerialPluggedIn<StainlessSteelProDataSource>(SimulatedUsbLoggerList.StainlessSteelPro,
                new SimulatedStainlessSteelProLogger(SimulatedStainlessSteelProLogger.DefaultDevicePath.Replace("#sim#", "#factory#"), "D01010101"));
        }

        [Fact]
        public void StatusShowsTheAlarmCountAndAverageOfTheStoredReadings()
        {
            using (var rig = new SspRig())
            {
                foreach (var degrees in new[] { 80m, 90m, 95m, 3m })
                    rig.Sim.LogReading(DateTime.Now.AddMinutes(-10), degrees);
                rig.Sim.Status = SimulatedStainlessSteelProLogger.Stopped;
                string shown = null;
                rig.Answer = f =>
                {
                    // Returning false leaves other forms to the rig. This handler copies the
                    // status text and closes the dialog.
                    if (!(f is StatusDialog)) return false;
                    shown = SspRig.Field<Control>(f, "statusText").Text;
                    f.Close();
                    return true;
                };
                rig.Press("St&atus");
                Assert.Contains("Readings In Alarm:\t\t2", shown);
                Assert.Contains("Average Temperature:\t67.0 °C", shown);
            }
        }

        [Fact]
        public void LoggerSettingsAreReadEditedAndWrittenBackAndTheLoggerCanThenBeStarted()
        {
            using (var rig = new SspRig())
            {
                var startShownAs = new List<string>();
                rig.Answer = f =>
                {
                    if (!(f is SettingsDialog)) return false;
                    var button = SspRig.Field<Control>(f, "StartStopButton");
                    // Only the first opening makes edits. The second press reuses this handler,
                    // with startShownAs then holding one entry.
                    if (startShownAs.Count == 0)
                    {
                        var settings = SspRig.Field<ConfigureInstrumentUserControl>(f, "configureInstrumentUserControl1");
                        SspRig.Field<Control>(settings, "textBox1").Text = "Walk-in 2";
                        // The over alarm off and the (disabled) under alarm on: the under box typed as 4.5 and, each time
                        // the status has been read (each second), corrected: select all, 1, then 2 after the next read.
                        SspRig.Field<CheckBox>(settings, "OverAlarmEnabled").Checked = false;
                        SspRig.Field<CheckBox>(settings, "UnderAlarmEnabled").Checked = true;
                        // Controls[1] is the NumericUpDown's inner text box. Typing into it
                        // changes the text rather than setting Value directly.
                        var low = (TextBoxBase)SspRig.Field<Control>(settings, "DisplayInput1Low").Controls.OfType<NumericUpDown>().Single().Controls[1];
                        foreach (var typed in new[] { "4.5", "1", "2" })
                        {
                            // The final "2" goes in without selecting all, so it lands after the
                            // "1" and the box reads 12.
                            if (typed != "2")
                                low.SelectAll();
                            low.SelectedText = typed;
                            // Each 1.5 s pause pumps messages, so a status read falls between
                            // keystrokes.
                            for (var pause = DateTime.Now.AddSeconds(1.5); DateTime.Now < pause; )
                                Application.DoEvents();
                        }
                        SspRig.Click(SspRig.Field<Control>(f, "okButton"));
                    }
                    // Start shows once the logger's status is read; it stays disabled while unsent edits are held.
                    var timer = new Timer { Interval = 100 };
                    var until = DateTime.Now.AddSeconds(10);
                    timer.Tick += (s, e) =>
                    {
                        // Waits until Start shows enabled, or until 10 s have passed. The state
                        // recorded at that point is what the final assert compares.
                        if (!(button.Enabled && button.Text == "Start") && DateTime.Now < until) return;
                        timer.Dispose();
                        startShownAs.Add(button.Enabled + " " + button.Text);
                        f.Close();
                    };
                    timer.Start();
                    return true;
                };
                rig.Press("&Logger Settings");
                Assert.Equal("Walk-in 2", rig.Sim.InstrumentName);
                // The low limit ends as 12, which the logger holds raw as (12 + 45) × 100 = 5700.
                Assert.Equal((12 + 45) * 100, rig.Sim.RawLowLimit);
                // Reopened untouched, the dialog leaves Start enabled.
                rig.Press("&Logger Settings");
                // Both openings, the edited one and the untouched one, must reach an enabled
                // Start.
                Assert.Equal(new[] { "True Start", "True Start" }, startShownAs);
            }
        }

        [Fact]
        public void SettingsSentUnchangedKeepTheStartDelayOfATemperatureStart()
        {
            using (var rig = new SspRig())
            {
                // This sets a temperature-rising start with a two-hour delay. The dialog's OK then
                // sends the settings back without edits.
                rig.Connection.WritePacket(new InstrumentLoggerInformationPacket(TimeSpan.FromMinutes(5)) { Start_Mode = StartModeEnum.StartAtTempRisingOrTimeout, Delay = TimeSpan.FromHours(2), StartThreshold = new Temperature() });
                rig.Sim.Status = SimulatedStainlessSteelProLogger.Stopped;
                rig.Answer = f =>
                {
                    if (!(f is SettingsDialog)) return false;
                    SspRig.Click(SspRig.Field<Control>(f, "okButton"));
                    f.Close();
                    return true;
                };
                rig.Press("&Logger Settings");
                InstrumentLoggerInformationPacket sent = null;
                // The handler is attached after the dialog has closed, so it catches the packet
                // that answers the request below.
                rig.Connection.InstrumentLoggerInformaionReceived += (s, p) => sent = p;
                rig.Connection.RequestNewLoggerInformationFromInstrument();
                // Waits up to 2 s, checking every 10 ms, for that packet.
                for (var until = DateTime.Now.AddSeconds(2); sent == null && DateTime.Now < until; )
                    System.Threading.Thread.Sleep(10);
                Assert.Equal(TimeSpan.FromHours(2), sent.Delay);
            }
        }

        [Fact]
        public void TheSettingsDialogShowsTheWholeDelayOfADelayedStart()
        {
            using (var rig = new SspRig())
            {
                rig.Connection.WritePacket(new InstrumentLoggerInformationPacket(TimeSpan.FromMinutes(5)) { Start_Mode = StartModeEnum.ManualStartWithDelay, Delay = TimeSpan.FromMinutes(90), StartThreshold = new Temperature() });
                // The logger is started with its 90-minute delay before the dialog opens.
                rig.Connection.RequestInstrumentStarts(true);
                string shown = null;
                rig.Answer = f =>
                {
                    if (!(f is SettingsDialog)) return false;
                    // The 1.2 s wait lets a status read fill the information window before its
                    // text is taken.
                    var timer = new Timer { Interval = 1200 };
                    timer.Tick += (s, e) =>
                    {
                        timer.Dispose();
                        shown = SspRig.Field<Control>(f, "statusInformationWindow").Text;
                        f.Close();
                    };
                    timer.Start();
                    return true;
                };
                rig.Press("&Logger Settings");
                Assert.Contains("Will start in 90 minutes.", shown);
            }
        }

        [Fact]
        public void TheSettingsDialogsStopButtonStopsALoggingLogger()
        {
            using (var rig = new SspRig())
            {
                // A logging status makes the dialog offer Stop instead of Start.
                rig.Sim.Status = SimulatedStainlessSteelProLogger.Logging;
                string shownAs = null;
                rig.Answer = f =>
                {
                    if (!(f is SettingsDialog)) return false;
                    var button = SspRig.Field<Control>(f, "StartStopButton");
                    var timer = new Timer { Interval = 1200 };
                    timer.Tick += (s, e) =>
                    {
                        timer.Dispose();
                        shownAs = button.Text;
                        SspRig.Click(button);
                        f.Close();
                    };
                    timer.Start();
                    return true;
                };
                rig.Press("&Logger Settings");
                Assert.Equal("Stop", shownAs);
                // Clicking that Stop button stopped the simulator.
                Assert.Equal(SimulatedStainlessSteelProLogger.Stopped, rig.Sim.Status);
            }
        }

        [Fact]
        public void ATrimmedLoggerSetFromTheProgramLogsFromStartToStopWithItsTrim()
        {
            using (var studio = new Host())
            {
                // A started studio host behind LegacyAddInHost lets Download save a real document,
                // which is reopened below.
                studio.Start();
                using (var rig = new SspRig(new Controller.LegacyAddInHost(studio.Controller, Guid.NewGuid())))
                {
                    // The trim of 2 is set first. Initialise, start, stop and download then run in
                    // that order on the same logger.
                    rig.PressReadingTrim(2m);
                    rig.Press("&Initialise Existing Settings");
                    rig.Press("&Start");
                    rig.Press("S&top");
                    rig.Press("&Download");
                }
                // The logger's reading (21.5) holds its trim, once.
                Assert.Equal(new[] { 23.5m }, Assert.Single(studio.Reopen(studio.Active.FileName)).Value.Item2);
            }
        }

        [Fact]
        public void InitialiseExistingWritesTheSettingsBackWithTheClockSet()
        {
            using (var rig = new SspRig())
            {
                // Writes the name "Chiller", a 15-minute interval and an old clock value. The
                // connection is closed again before the job runs.
                rig.Connection.WritePacket(new InstrumentConfigurationPacket(6, UtcDateTimeOrNotSpecified.NotSpecified, "Chiller"));
                rig.Connection.WritePacket(new InstrumentLoggerInformationPacket(TimeSpan.FromMinutes(15)) { StartThreshold = new Temperature(), RealTimeClock = new UtcDateTimeOrNotSpecified { State = DateTimeOrNotSpecifiedState.ValidDateTime, Value = new DateTime(2020, 1, 1) } });
                rig.Connection.Dispose();
                rig.Press("&Initialise Existing Settings");
                Assert.Equal("Chiller", rig.Sim.InstrumentName);
                Assert.Equal(TimeSpan.FromMinutes(15), rig.Sim.RecordingInterval);
                // The job keeps the name and interval but sets the logger clock to the current
                // time, within a minute.
                Assert.InRange(rig.Sim.Now, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void InitialiseWithDefaultsWritesTheDefaultChosen()
        {
            using (var rig = new SspRig())
            {
                // The default has to be saved before the dialog can list it.
                SaveDefault("P019 Cold room", TimeSpan.FromMinutes(5));
                rig.Answer = f =>
                {
                    if (!(f is ChooseDefaultToUseDialog d)) return false;
                    // The item is picked by its display text, since each list entry's ToString is
                    // the default's name.
                    d.DefaultsList.SelectedItem = d.DefaultsList.Items.Cast<object>().First(i => i.ToString() == "P019 Cold room");
                    return SspRig.Click((Control)d.AcceptButton);
                };
                rig.Press("&Initialse Default Settings");
                Assert.Equal("P019 Cold room", rig.Sim.InstrumentName);
                Assert.Equal(TimeSpan.FromMinutes(5), rig.Sim.RecordingInterval);
            }
        }

        [Fact]
        public void ReadingTrimWritesTheNewTrimWithThePassword()
        {
            using (var rig = new SspRig())
            {
                // PressReadingTrim first stores the trim password 1234 on the logger. The job must
                // send it along with the trim.
                rig.PressReadingTrim(1.5m);
                Assert.Equal(1.5m, rig.Sim.Trim);
                Assert.Equal("1234", rig.Sim.TrimPassword);
            }
        }

        [Fact]
        public void DownloadSavesANewDocumentWithTheLoggersProbeAndEveryReading()
        {
            using (var studio = new Host())
            {
                studio.Start();
                using (var rig = new SspRig(new Controller.LegacyAddInHost(studio.Controller, Guid.NewGuid())))
                {
                    rig.Connection.WritePacket(new InstrumentConfigurationPacket(6, UtcDateTimeOrNotSpecified.NotSpecified, "Fridge"));
                    // The high alarm is enabled at 8, and the low limit is written as disabled.
                    rig.Connection.WritePacket(new SensorInformationPacket(SensorConfig.HighAlarmEnabled, new LimitTemperature { Reading = 8m },
                        new LimitTemperature { RepresentsDisabledLimit = true }, TimeSpan.Zero, new ThermaDataLiteTrim(), UtcDateTimeOrNotSpecified.NotSpecified));
                    rig.Connection.Dispose();
                    // Logs 25 readings from 4.0 in steps of 0.1 (4 + i/10), so the last one is
                    // 6.4.
                    rig.LogReadings(25);
                    rig.Sim.Status = SimulatedStainlessSteelProLogger.Stopped;
                    rig.Press("&Download");
                }
                var probe = Assert.Single(studio.Reopen(studio.Active.FileName)).Value;
                // The logger name "Fridge" comes back upper-cased as the probe name.
                Assert.Equal("FRIDGE", probe.Item1.Name);
                Assert.Equal((8m, false, true), (probe.Item1.HighLimit, probe.Item1.HighLimitDisabled, probe.Item1.LowLimitDisabled));
                // Every reading comes back, in logging order.
                Assert.Equal(Enumerable.Range(0, 25).Select(i => 4m + i / 10m), probe.Item2);
            }
        }

        [Fact]
        public void FactoryResetErasesTheLogger()
        {
            using (var rig = new SspRig())
            {
                rig.LogReadings(4);
                rig.Press("&Factory Reset");
                Assert.Empty(rig.Sim.Readings);
                // The reset clears the stored readings and leaves the logger needing
                // configuration.
                Assert.Equal(SimulatedStainlessSteelProLogger.NeedsConfiguring, rig.Sim.Status);
            }
        }

        [Fact]
        public void DefaultsSavedAreReadBackAndHelpIsAPdf()
        {
            SaveDefault("P019 Freezer", TimeSpan.FromMinutes(2));
            // Items can hold null entries, hence the null check before matching the name.
            var saved = DefaultsManager.Items.Single(d => d != null && d.InstrumentName == "P019 Freezer");
            Assert.Equal(TimeSpan.FromMinutes(2), saved.IntervalBetweenReadings);
            var pdf = new StainlessSteelProDataSource().GetHelpPDF(TargetAudience.TORLANOR);
            // A PDF begins with the ASCII bytes %PDF.
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
        }

        /// <summary>What the Defaults page does: a new named default under the add-in's key, then Save of the settings.</summary>
        private static void SaveDefault(string name, TimeSpan interval)
        {
            // CreateSubKey opens the add-in's Defaults key under the current user, or creates it.
            // Disposing it at once only makes sure the key exists for the default added next.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Stainless Steel Pro\Defaults").Dispose();
            // Adding by name creates a default, which is then found by its InstrumentName.
            DefaultsManager.Items.Add(name);
            var settings = DefaultsManager.Items.Single(d => d != null && d.InstrumentName == name);
            settings.IntervalBetweenReadings = interval;
            // UpdateItem saves the changed interval, so a later lookup reads it back.
            DefaultsManager.UpdateItem(settings);
        }
    }
}
