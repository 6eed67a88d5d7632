using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using HidSharp;
using SimulatedUsbLoggers;
using TORLANOR.StainlessSteelPro;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.Tests.P021;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P019
{
    /// <summary>Each job of the 'Stainless Steel Pro' add-in from its ribbon button, on the simulated logger.</summary>
    public class StainlessSteelProJobTests
    {
        private class Devices : DeviceList
        {
            public readonly List<Device> Present = new List<Device>();
            public override IEnumerable<Device> GetAllDevices() => Present.ToList();
            public override bool AreDriversBeingInstalled => false;
        }

        private class Ssp : HidDevice
        {
            private readonly string _path, _serial;
            public Ssp(SimulatedUsbLogger sim) { _path = sim.DevicePath; _serial = sim.Strings[3]; }
            public override string DevicePath => _path;
            public override string GetSerialNumber(GetStringFlags flags) => _serial;
            public override int VendorID => 0x0483;
            public override int ProductID => 0xA271;
            public override int ReleaseNumberBcd => 0;
            public override int GetMaxInputReportLength() => 65;
            public override int GetMaxOutputReportLength() => 65;
            public override int GetMaxFeatureReportLength() => 0;
            public override string GetFileSystemName() => _path;
            public override string GetFriendlyName() => "Stainless Steel Pro";
            protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig) => throw new NotSupportedException();
        }

        [Fact]
        public void ArrivalAndRemovalRescansListTheLoggersAndRefuseTheFactorySerial()
        {
            var addIn = new StainlessSteelProDataSource();
            addIn.InitialiseDataSource(new LiteTestHost(), false, MSDataSource.AddInViews.UnitsType.DegreesC);
            Assert.Empty(addIn.ConnectedLoggers);
            var devices = new Devices();
            typeof(StainlessSteelProDataSource).GetField("list", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(addIn, devices);
            var rescan = typeof(StainlessSteelProDataSource).GetMethod("DeviceList_Changed", BindingFlags.NonPublic | BindingFlags.Instance);
            var a = new SimulatedStainlessSteelProLogger(@"\\?\hid#vid_0483&pid_a271#" + Guid.NewGuid(), "D24160009");
            var factory = new SimulatedStainlessSteelProLogger(@"\\?\hid#vid_0483&pid_a271#" + Guid.NewGuid(), "D01010101");

            devices.Present.Add(new Ssp(a));
            rescan.Invoke(addIn, new object[] { null, null });
            var first = addIn.ConnectedLoggers.Single();
            Assert.Equal(a.DevicePath, first.ConnectionID);
            Assert.All(addIn.Buttons, b => Assert.True(b.Enabled));

            devices.Present.Insert(0, new Ssp(factory));
            rescan.Invoke(addIn, new object[] { null, null });
            Assert.Same(first, addIn.ConnectedLoggers.Single());

            devices.Present.Clear();
            rescan.Invoke(addIn, new object[] { null, null });
            Assert.Empty(addIn.ConnectedLoggers);
            Assert.All(addIn.Buttons, b => Assert.False(b.Enabled));
            addIn.Dispose();
        }

        [Fact]
        public void StatusShowsTheLoggerAndDownloadNowOpensItsReadings()
        {
            using (var rig = new SspRig())
            {
                rig.LogReadings(3);
                rig.Sim.Status = SimulatedStainlessSteelProLogger.Stopped;
                rig.Answer = f => f is StatusDialog && SspRig.Click(SspRig.Field<Control>(f, "DownloadNowButton"));
                rig.Press("St&atus");
                Assert.Contains(rig.Shown, s => s.StartsWith("StatusDialog"));
                Assert.Equal(3, rig.Host.NewFiles.Single().Item1.Count);
            }
        }

        [Fact]
        public void LoggerSettingsAreReadEditedAndWrittenBack()
        {
            using (var rig = new SspRig())
            {
                rig.Answer = f =>
                {
                    if (!(f is SettingsDialog)) return false;
                    var settings = SspRig.Field<ConfigureInstrumentUserControl>(f, "configureInstrumentUserControl1");
                    SspRig.Field<Control>(settings, "textBox1").Text = "Walk-in 2";
                    SspRig.Click(SspRig.Field<Control>(f, "okButton"));
                    f.Close();
                    return true;
                };
                rig.Press("&Logger Settings");
                Assert.Contains(rig.Shown, s => s.StartsWith("SettingsDialog"));
                Assert.Equal("Walk-in 2", rig.Sim.InstrumentName);
            }
        }

        [Fact]
        public void TheSettingsDialogsStopButtonStopsALoggingLogger()
        {
            using (var rig = new SspRig())
            {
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
                Assert.Equal(SimulatedStainlessSteelProLogger.Stopped, rig.Sim.Status);
            }
        }

        [Fact]
        public void StartAndStopChangeTheLoggersStatus()
        {
            using (var rig = new SspRig())
            {
                rig.Press("&Start");
                Assert.Equal(SimulatedStainlessSteelProLogger.Logging, rig.Sim.Status);
                rig.Press("S&top");
                Assert.Equal(SimulatedStainlessSteelProLogger.Stopped, rig.Sim.Status);
            }
        }

        [Fact]
        public void InitialiseExistingWritesTheSettingsBackWithTheClockSet()
        {
            using (var rig = new SspRig())
            {
                rig.Connection.WritePacket(new InstrumentConfigurationPacket(6, UtcDateTimeOrNotSpecified.NotSpecified, "Chiller"));
                rig.Connection.WritePacket(new InstrumentLoggerInformationPacket(TimeSpan.FromMinutes(15)) { StartThreshold = new Temperature(), RealTimeClock = new UtcDateTimeOrNotSpecified { State = DateTimeOrNotSpecifiedState.ValidDateTime, Value = new DateTime(2020, 1, 1) } });
                rig.Connection.Dispose();
                rig.Press("&Initialise Existing Settings");
                Assert.Equal("Chiller", rig.Sim.InstrumentName);
                Assert.Equal(TimeSpan.FromMinutes(15), rig.Sim.RecordingInterval);
                Assert.InRange(rig.Sim.Now, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void InitialiseWithDefaultsWritesTheDefaultChosen()
        {
            using (var rig = new SspRig())
            {
                SaveDefault("P019 Cold room", TimeSpan.FromMinutes(5));
                rig.Answer = f =>
                {
                    if (!(f is ChooseDefaultToUseDialog d)) return false;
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
                rig.Connection.WritePacket(new InstrumentCalibrationPacket { TrimPassword = "1234" });
                rig.Connection.Dispose();
                rig.Answer = f =>
                {
                    if (!(f is ReadingTrimDialog t)) return false;
                    t.TrimBox.Value = 1.5m;
                    return SspRig.Click((Control)t.AcceptButton);
                };
                rig.Press("&Reading    Trim");
                Assert.Equal(1.5m, rig.Sim.Trim);
                Assert.Equal("1234", rig.Sim.TrimPassword);
            }
        }

        [Fact]
        public void DownloadOpensTheReadingsWithTheDisabledLimitMarked()
        {
            using (var rig = new SspRig())
            {
                rig.Connection.WritePacket(new InstrumentConfigurationPacket(6, UtcDateTimeOrNotSpecified.NotSpecified, "Fridge"));
                rig.Connection.Dispose();
                rig.LogReadings(25);
                rig.Sim.Status = SimulatedStainlessSteelProLogger.Stopped;
                rig.Press("&Download");
                var file = rig.Host.NewFiles.Single();
                Assert.Equal(25, file.Item1.Count);
                Assert.StartsWith("Fridge(", file.Item2);
                Assert.EndsWith(").msdb", file.Item2);
                Assert.Contains("D24160009", file.Item3);
                Assert.Contains("-6666.6", file.Item3);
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
                Assert.Equal(SimulatedStainlessSteelProLogger.NeedsConfiguring, rig.Sim.Status);
            }
        }

        [Fact]
        public void DefaultsSavedAreReadBackAndHelpIsAPdf()
        {
            SaveDefault("P019 Freezer", TimeSpan.FromMinutes(2));
            var saved = DefaultsManager.Items.Single(d => d != null && d.InstrumentName == "P019 Freezer");
            Assert.Equal(TimeSpan.FromMinutes(2), saved.IntervalBetweenReadings);
            var pdf = new StainlessSteelProDataSource().GetHelpPDF(TargetAudience.TORLANOR);
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
        }

        /// <summary>What the Defaults page does: a new named default under the add-in's key, then Save of the settings.</summary>
        private static void SaveDefault(string name, TimeSpan interval)
        {
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Stainless Steel Pro\Defaults").Dispose();
            DefaultsManager.Items.Add(name);
            var settings = DefaultsManager.Items.Single(d => d != null && d.InstrumentName == name);
            settings.IntervalBetweenReadings = interval;
            DefaultsManager.UpdateItem(settings);
        }
    }
}
