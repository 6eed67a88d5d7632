using System;
using System.Linq;
using System.Windows.Forms;
using TORLANOR.ThermaDataLite;
using TORLANOR.ThermaDataLite.ProductVariants;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Packets;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using TORLANOR.ThermaDataStudio.Help;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P021
{
    /// <summary>Each job of the 'Lite' add-in from its ribbon button, on the simulated logger.</summary>
    public class ThermaDataLiteJobTests
    {
        private static void LogReadings(LiteRig rig, int count)
        {
            var start = DateTime.Now.AddDays(-1);
            for (int i = 0; i < count; i++)
                rig.Sim.LogReading(start.AddMinutes(10 * i), 3m + i % 5);
        }

        [Fact]
        public void StartingTheAddInFindsNoHidLoggerAndLeavesItsButtonsOff()
        {
            var addIn = new ThermaDataLiteDataSource();
            Assert.True(addIn.InitialiseDataSource(new LiteTestHost(), false, MSDataSource.AddInViews.UnitsType.DegreesC));
            Assert.Empty(addIn.ConnectedLoggers);
            Assert.Equal(10, addIn.Buttons.Count);
            Assert.All(addIn.Buttons, b => Assert.False(b.Enabled));
            addIn.Dispose();
        }

        [Fact]
        public void StatusShowsTheLoggerAndDownloadNowOpensItsReadings()
        {
            using (var rig = new LiteRig())
            {
                LogReadings(rig, 3);
                rig.Answer = f => f is StatusDialog && Click(LiteRig.Field<Button>(f, "DownloadNowButton"));
                rig.Press("St&atus");
                Assert.Contains(rig.Shown, s => s.StartsWith("StatusDialog"));
                Assert.Equal(3, rig.Host.NewFiles.Single().Item1.Count);
            }
        }

        [Fact]
        public void DownloadOpensEveryReadingInANewDocument()
        {
            using (var rig = new LiteRig())
            {
                rig.Connection.WritePacket(new InstrumentConfigurationPacket(0, UtcDateTimeOrNotSpecified.NotSpecified, "Fridge"));
                LogReadings(rig, 25);
                rig.Press("&Download");
                var file = rig.Host.NewFiles.Single();
                Assert.Equal(25, file.Item1.Count);
                Assert.StartsWith("Fridge(", file.Item2);
                Assert.EndsWith(").msdb", file.Item2);
                Assert.Contains("D24150007", file.Item3);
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
                    var settings = LiteRig.Field<ConfigureInstrumentUserControl>(f, "configureInstrumentUserControl1");
                    LiteRig.Field<Control>(settings, "textBox1").Text = "Walk-in 2";
                    return Click(LiteRig.Field<Button>(f, "okButton"));
                };
                rig.Press("&Logger Settings");
                Assert.Contains(rig.Shown, s => s.StartsWith("SettingsDialog"));
                Assert.Equal("Walk-in 2", rig.Sim.InstrumentName);
            }
        }

        [Fact]
        public void InitialiseExistingWritesTheSettingsBackWithTheClockSet()
        {
            using (var rig = new LiteRig())
            {
                rig.Connection.WritePacket(new InstrumentConfigurationPacket(0, UtcDateTimeOrNotSpecified.NotSpecified, "Chiller"));
                rig.Connection.WritePacket(new InstrumentLoggerInformationPacket(TimeSpan.FromMinutes(15)) { StartThreshold = new Temperature(), RealTimeClock = new UtcDateTimeOrNotSpecified { State = DateTimeOrNotSpecifiedState.ValidDateTime, Value = new DateTime(2020, 1, 1) } });
                rig.Press("&Initialise Existing Settings");
                Assert.Equal("Chiller", rig.Sim.InstrumentName);
                Assert.Equal(TimeSpan.FromMinutes(15), rig.Sim.RecordingInterval);
                Assert.InRange(rig.Sim.Now, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void InitialiseWithDefaultsWritesTheDefaultChosen()
        {
            using (var rig = new LiteRig())
            {
                SaveDefault("P021 Cold room", TimeSpan.FromMinutes(5));
                rig.Answer = f =>
                {
                    if (!(f is ChooseDefaultToUseDialog d)) return false;
                    d.DefaultsList.SelectedItem = d.DefaultsList.Items.Cast<object>().First(i => i.ToString() == "P021 Cold room");
                    return Click((Button)d.AcceptButton);
                };
                rig.Press("&Initialse Default Settings");
                Assert.Equal("P021 Cold room", rig.Sim.InstrumentName);
                Assert.Equal(TimeSpan.FromMinutes(5), rig.Sim.RecordingInterval);
            }
        }

        [Fact]
        public void ReadingTrimAsksForTheOldPasswordAndWritesTheNewTrim()
        {
            using (var rig = new LiteRig())
            {
                rig.Connection.WritePacket(new InstrumentCalibrationPacket { TrimPassword = "1234" });
                rig.Answer = f =>
                {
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
                rig.Press("&Reading    Trim");
                Assert.Equal(1.5m, rig.Sim.Trim);
                Assert.Equal("1234", rig.Sim.TrimPassword);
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
                Assert.Contains(rig.Shown, s => s.StartsWith("MessageBoxForm"));
            }
        }

        [Fact]
        public void DefaultsSavedByTheOptionsPageAreReadBack()
        {
            SaveDefault("P021 Freezer", TimeSpan.FromMinutes(2));
            var saved = DefaultsManager.Items.Single(d => d.InstrumentName == "P021 Freezer");
            Assert.Equal(TimeSpan.FromMinutes(2), saved.IntervalBetweenReadings);
            Assert.Equal(8m, saved.Sensors[0].HighLimit.Reading);
        }

        [Fact]
        public void HelpIsAPdf()
        {
            var pdf = new ThermaDataLiteDataSource().GetHelpPDF(TargetAudience.TORLANOR);
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
        }

        /// <summary>What the Defaults options page does: a new named default, then Save of the settings shown.</summary>
        internal static void SaveDefault(string name, TimeSpan interval)
        {
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\ThermaData Lite\Defaults").Dispose();
            DefaultsManager.Items.Add(name);
            var settings = DefaultsManager.Items.Single(d => d.InstrumentName == name);
            settings.IntervalBetweenReadings = interval;
            ((TORLANOR.ThermaDataStudio.CommonInterfaces2.IWriteableSensorSettings)settings.Sensors[0]).HighLimit = TORLANOR.ThermaDataStudio.CommonInterfaces2.ReadingValue.DegC(8m);
            DefaultsManager.UpdateItem(settings);
        }

        private static bool Click(Button button)
        {
            button.PerformClick();
            return true;
        }
    }
}
