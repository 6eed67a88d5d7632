/*
 * Tests for the Bluetooth probe add-in, driven as the host would drive it against simulated
 * devices. BluetoothRig builds a ProbeTestHost and the add-in and initialises it in °C. Unless
 * asked to keep it, the rig first deletes the registry key that holds remembered probes. Connect
 * presses button 0 while an Answer timer chooses the simulated device in the modal dialog, then
 * waits until the host holds both a probe ID and a name for the serial. The simulated devices come
 * from one shared collection, so tests that change a device's settings set them back at the end.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BluetoothProbe;
using BluetoothSimulation;
using DevExpress.XtraEditors;
using InTheHand.Net.Sockets;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using SimulatedBluetoothProbe;
using Xunit;
using static TORLANOR.ThermaDataStudio.Tests.P006.ProbeTestHost;

namespace TORLANOR.ThermaDataStudio.Tests.P006
{
    /// <summary>The add-in started on a test host; its buttons as the host presses them.</summary>
    internal sealed class BluetoothRig : IDisposable
    {
        /// <summary>
        /// Registry key under HKCU where the add-in keeps probes marked for auto-reconnect; the
        /// disconnect test expects it to have no values afterwards.
        /// </summary>
        internal const string AutoReconnectKey = @"Software\TORLANOR Ltd\ThermaData Studio\Bluetooth Probe\AutoReconnect";
        public readonly ProbeTestHost Host = new ProbeTestHost();
        public readonly BluetoothProbeAddIn AddIn = new BluetoothProbeAddIn();

        /// <summary>
        /// keepRemembered lets a second rig start with whatever the previous one left in the
        /// auto-reconnect key.
        /// </summary>
        public BluetoothRig(bool keepRemembered = false)
        {
            if (!keepRemembered)
            {
                // Passing false means no exception is thrown when the key does not exist yet.
                Registry.CurrentUser.DeleteSubKeyTree(AutoReconnectKey, false);
            }
            Assert.True(AddIn.InitialiseDataSource(Host, true, UnitsType.DegreesC));
        }

        /// <summary>
        /// Single throws unless exactly one simulated device of type T exists, so each test gets
        /// that one shared instance.
        /// </summary>
        public static T Sim<T>() where T : SimulatedBlueTherm => SimulatedBluetoothDevices.All.OfType<T>().Single();

        /// <summary>
        /// The index selects an entry of AddIn.Buttons and sends its Guid as pressed. The tests use
        /// 0 to connect, 1 to disconnect and 2 to configure.
        /// </summary>
        public void Click(int button) => AddIn.ButtonStateChangeOccured(AddIn.Buttons[button].Guid, true);

        /// <summary>Connect, choosing the probe in the dialog; the host probe ID of its (first) input.</summary>
        public int Connect(SimulatedBlueTherm sim, string serial, bool autoReconnect = false)
        {
            // The answer timer must be running before Click, because the click shows a modal
            // dialog and does not return until it closes. The timer ticks inside that dialog's
            // loop.
            using (Answer(f =>
            {
                // Each list item's Tag is a BluetoothDeviceInfo, and its address as Int64 is
                // matched against the simulator's Address.
                var item = Field<ListView>(f, "listView1").Items.Cast<ListViewItem>().FirstOrDefault(i => ((BluetoothDeviceInfo)i.Tag).DeviceAddress.ToInt64() == sim.Address);
                if (item == null)
                {
                    // Returning false leaves the dialog unanswered, so the next timer tick looks
                    // for the device again.
                    return false;
                }
                item.Selected = true;
                // The check box decides whether the probe is written to the auto-reconnect key.
                Field<CheckEdit>(f, "checkBox1").Checked = autoReconnect;
                Field<SimpleButton>(f, "button1").PerformClick();
                return true;
            }))
            {
                Click(0);
            }
            // ProbeFor gives -1 while the serial is unregistered. The name check reads Names under
            // the host lock because the add-in writes it through UpdateProbeName.
            Assert.True(WaitFor(() => Host.ProbeFor(serial) > 0 && Host.Locked(() => Host.Names.ContainsKey(Host.ProbeFor(serial)))));
            return Host.ProbeFor(serial);
        }

        /// <summary>
        /// Only the add-in is disposed; the host holds nothing that needs releasing.
        /// </summary>
        public void Dispose() => AddIn.Dispose();
    }

    public class BluetoothProbeJobTests
    {
        [Fact]
        public void ChosenProbeConnectsAndAutoReconnectsAtNextStart()
        {
            var sim = BluetoothRig.Sim<SimulatedBlueThermProbe>();
            using (var rig = new BluetoothRig())
            {
                int id = rig.Connect(sim, "D21010001", autoReconnect: true);
                Assert.Equal("D21010001", rig.Host.Names[id]);
            }
            // No Connect call follows, so the probe can only appear through the entry the first
            // rig left in the registry.
            using (var rig = new BluetoothRig(keepRemembered: true))
            {
                Assert.True(WaitFor(() => rig.Host.ProbeFor("D21010001") > 0));
            }
        }

        [Fact]
        public void DisconnectRemovesTheProbeAndForgetsIt()
        {
            using (var rig = new BluetoothRig())
            {
                int id = rig.Connect(BluetoothRig.Sim<SimulatedBlueThermProbe>(), "D21010001", autoReconnect: true);
                // The step counts as done only if button1 is still enabled after its click;
                // otherwise the next tick selects the first item and clicks again.
                using (Answer(f =>
                {
                    Field<ListView>(f, "listView1").Items[0].Selected = true;
                    var button = Field<SimpleButton>(f, "button1");
                    button.PerformClick();
                    return button.Enabled;
                }))
                {
                    rig.Click(1);
                }
                Assert.Contains(id, rig.Host.Locked(() => rig.Host.Removed.ToList()));
                // CreateSubKey opens the key if it exists, or creates an empty one, so the check
                // holds whether the key was cleared or deleted.
                using (var key = Registry.CurrentUser.CreateSubKey(BluetoothRig.AutoReconnectKey))
                {
                    Assert.Empty(key.GetValueNames());
                }
            }
        }

        [Fact]
        public void DuoReadingsAndBatteryLevelReachTheHost()
        {
            var sim = BluetoothRig.Sim<SimulatedBlueThermDuo>();
            sim.Sensor2Type = 1;
            sim.Temperature1 = 30.25m;
            sim.Temperature2 = 70m;
            sim.BatteryMillivolts = 1250;
            using (var rig = new BluetoothRig())
            {
                // A Duo registers one host probe per input, with serials ending in ":1" and ":2".
                // Connect returns the first, and the second is looked up once it appears.
                int id1 = rig.Connect(sim, "D22020002:1");
                Assert.True(WaitFor(() => rig.Host.ProbeFor("D22020002:2") > 0));
                int id2 = rig.Host.ProbeFor("D22020002:2");
                // The host passes readings on unconverted, so each is expected to be the simulated
                // temperature plus that input's trim, for example 30.25 + Trim1.
                Assert.True(WaitFor(() => rig.Host.Reading(id1) == 30.25m + sim.Trim1 && rig.Host.Reading(id2) == 70m + sim.Trim2));
                Assert.True(WaitFor(() => rig.Host.Locked(() => rig.Host.Battery.TryGetValue(id1, out var b) && b == 62)));
            }
        }

        [Fact]
        public void ConfigureDuoSendsNamesLimitsAndSensor2Switch()
        {
            var sim = BluetoothRig.Sim<SimulatedBlueThermDuo>();
            sim.Sensor2Type = 1;
            using (var rig = new BluetoothRig())
            {
                int id1 = rig.Connect(sim, "D22020002:1");
                Assert.True(WaitFor(() => rig.Host.ProbeFor("D22020002:2") > 0));
                using (Answer(f =>
                {
                    Field<TextEdit>(f, "Sensor1Name").Text = "Cold room";
                    Field<SpinEdit>(f, "Sensor1HighLimit").Value = 8m;
                    Field<ToggleSwitch>(f, "sensor2Switch").IsOn = false;
                    Field<SimpleButton>(f, "DoConfiguration").PerformClick();
                    return true;
                }))
                {
                    rig.Click(2);
                }
                // Switching sensor 2 off in the dialog is expected to set the simulator's
                // Sensor2Type to 0xE.
                Assert.True(WaitFor(() => sim.Sensor1Name == "Cold room" && sim.HighLimit1 == 8m && sim.Sensor2Type == 0xE));
                Assert.Equal("Cold room", rig.Host.Locked(() => rig.Host.Names[id1]));
            }
            // Restores Sensor2Type on the shared simulator so later tests start from 1.
            sim.Sensor2Type = 1;
        }

        [Fact]
        public void ConfigureInfraredProbeReadsAndSetsEmissivity()
        {
            var sim = BluetoothRig.Sim<SimulatedBlueThermInfrared>();
            // The simulator holds emissivity as a whole number. 95 is expected to show as 0.95 in
            // the dialog, and 0.8 entered there is expected to arrive as 80.
            sim.Emissivity = 95;
            decimal shown = 0;
            using (var rig = new BluetoothRig())
            {
                rig.Connect(sim, "D23030003");
                using (Answer(f =>
                {
                    var emissivity = Field<SpinEdit>(f, "numericUpDown1");
                    // The emissivity editor stays disabled until the value has been read from the
                    // probe, so the step waits for it.
                    if (!emissivity.Enabled)
                    {
                        return false;
                    }
                    shown = emissivity.Value;
                    emissivity.Value = 0.8m;
                    Field<SpinEdit>(f, "Sensor1LowLimit").Value = -5m;
                    Field<SimpleButton>(f, "DoConfiguration").PerformClick();
                    return true;
                }))
                {
                    rig.Click(2);
                }
                Assert.Equal(0.95m, shown);
                Assert.True(WaitFor(() => sim.Emissivity == 80 && sim.LowLimit1 == -5m));
            }
        }

        [Fact]
        public void HostLimitEditsAndUnitsGoToTheProbe()
        {
            var sim = BluetoothRig.Sim<SimulatedBlueThermProbe>();
            using (var rig = new BluetoothRig())
            {
                int id = rig.Connect(sim, "D21010001");
                // With the host in °C the probe's units are expected to become 1, and after the
                // switch to °F, 2.
                Assert.True(WaitFor(() => sim.Sensor1Units == 1));
                rig.AddIn.UpdateProbeInformation(id, "D21010001", 250m, 50m, 0.5m);
                Assert.True(WaitFor(() => sim.HighLimit1 == 250m && sim.LowLimit1 == 50m && sim.Trim1 == 0.5m));
                rig.Host.ChangeUnits(UnitsType.DegreesF);
                Assert.True(WaitFor(() => sim.Sensor1Units == 2));
            }
            // Resets the shared simulator's trim, which this test changed to 0.5.
            sim.Trim1 = 0m;
        }
    }
}
