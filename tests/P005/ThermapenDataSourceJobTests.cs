/*
 * Runs the Bluetooth LE thermometer data source add-in against simulated dual-sensor devices and a
 * BleTestHost. Start clears the registry key of remembered devices, places a device with a fresh
 * serial, optionally remembers it, and initialises the add-in. ConnectThroughDialog answers the
 * connection dialog that an add-instrument request produces. Every test ends by stopping the
 * add-in's watcher, most of them after disconnecting the device.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using SimulatedBluetoothLE;
using TORLANOR.BluetoothLE;
using TORLANOR.BluetoothLE.Forms;
using TORLANOR.BluetoothLEProducts;
using Xunit;
using static TORLANOR.ThermaDataStudio.Tests.P005.BleTestHost;

namespace TORLANOR.ThermaDataStudio.Tests.P005
{
    public class ThermapenDataSourceJobTests
    {
        /// <summary>
        /// This is the instrument type id passed to RequestAdd, which asks the add-in to add an
        /// instrument of its type.
        /// </summary>
        private static readonly Guid BluetoothLEInstruments = new Guid("6179d827-5b87-4240-b476-e87277ad1210");
        /// <summary>
        /// The counter is static and incremented on each Start, so every device gets a serial no
        /// earlier test used: the first is 22150501 (++500 gives 501, padded to 0501).
        /// </summary>
        private static int nextSerial = 500;

        /// <summary>
        /// Field reads a private instance field of the owner's runtime type. Private fields
        /// declared on a base class are not found this way.
        /// </summary>
        internal static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>A simulated dual-sensor thermometer of its own serial, and the add-in started on a host.</summary>
        internal static (ThermapenDataSource, BleTestHost, SimulatedBlueThermometer) Start(string[] remembered = null)
        {
            // Passing false means no exception is thrown when the key does not exist yet.
            Registry.CurrentUser.DeleteSubKeyTree(Constants.regDevices, false);
            var device = P037.ThermaPenBlueInstrumentTests.Place("2215" + (++nextSerial).ToString("0000") + " ThermaQ Blue");
            // The array's contents are never read; any non-null value makes the device remembered,
            // stored under its advertised name as its 64-bit address.
            if (remembered != null)
            {
                using (var key = Registry.CurrentUser.CreateSubKey(Constants.regDevices))
                {
                    key.SetValue(device.LocalName, (long)device.BluetoothAddress, RegistryValueKind.QWord);
                }
            }

            var host = new BleTestHost();
            var source = new ThermapenDataSource();
            // The test fails at once if the add-in refuses to initialise.
            Assert.True(source.InitialiseDataSource(host, true, UnitsType.DegreesC));
            return (source, host, device);
        }

        /// <summary>The connection dialog, as the host's add-instrument command opens it: tick the device, Connect.</summary>
        internal static void ConnectThroughDialog(BleTestHost host, SimulatedBlueThermometer device)
        {
            // Answer only acts on a modal dialog, so the request below is expected to show one and
            // to return once Connect has closed it.
            using (Answer<DeviceConnection>(dialog =>
            {
                var list = Field<CheckedListBox>(dialog, "deviceListBox");
                for (int i = 0; i < list.Items.Count; i++)
                {
                    if (((ThermaPenItem)list.Items[i]).GetAddress() == device.BluetoothAddress)
                    {
                        list.SetItemChecked(i, true);
                        Field<Button>(dialog, "button1").PerformClick();
                        return true;
                    }
                }

                // Returning false while the device is not yet listed lets the next tick look
                // again.
                return false;
            }))
            {
                host.RequestAdd(BluetoothLEInstruments);
            }
        }

        [Fact]
        public void ScanAndConnectRegistersEachSensorAsAProbe()
        {
            var (source, host, device) = Start();
            Assert.Equal(new[] { "Bluetooth LE Instruments" }, host.SupportedForAdd());
            ConnectThroughDialog(host, device);

            // Both probes are registered under the prefixed form of the name's first eight
            // characters, with :1 or :2 for each sensor.
            var serial = new SerialNumber(device.LocalName.Substring(0, 8)).ToStringWithPrefix();
            int probe1 = host.ProbeFor(serial + ":1"), probe2 = host.ProbeFor(serial + ":2");
            Assert.True(probe1 > 0 && probe2 > 0);
            Assert.Equal(serial.Substring(1) + ":1", host.Names[probe1]);
            Assert.Equal(TimeSpan.FromSeconds(2), host.Intervals[probe2]);
            // Battery is polled rather than read at once, because it may arrive after the probes
            // are registered.
            Assert.True(WaitFor(() => host.Get(host.Battery, probe2) == 87));
            Assert.Contains("Disconnect Instrument", host.MenuFor(probe1));
            source.DisconnectDevice(source.ListOfInstruments.Values.Single().Instrument);
            source.Blewatcher.Stop();
        }

        [Fact]
        public void RemembersDevicesAndReconnectsAtStartAndFromTheProbeMenu()
        {
            // The start-up reconnects of add-ins started by the tests before (5 s after their start)
            // read the same registry list: let them pass first.
            System.Threading.Thread.Sleep(5500);
            var (source, host, device) = Start(remembered: new string[0]);
            Assert.True(source.ShouldOpenBlankDocument());
            // The start-up reconnect is delayed, so up to 12 s is allowed for both sensors to
            // register.
            Assert.True(WaitFor(() => host.Locked(() => host.Probes.Count) == 2, 12000));

            // The lowest id belongs to the first sensor registered by that reconnect.
            var probe1 = host.Probes.Keys.Min();
            host.ChooseMenu(probe1, "Disconnect Instrument");
            Assert.Empty(source.ListOfInstruments);
            // Once the instrument is disconnected, the probe's menu offers only a reconnect.
            Assert.Equal(new[] { "Attempt to Reconnect" }, host.MenuFor(probe1));

            host.ChooseMenu(probe1, "Attempt to Reconnect");
            Assert.True(WaitFor(() => source.ListOfInstruments.Count == 1));
            // Reconnecting registers both sensors again under new ids, bringing the count to 4.
            Assert.Equal(4, host.Probes.Count);

            // Closing the add-in remembers the instruments still connected, by advertised name.
            source.Dispose();
            using (var key = Registry.CurrentUser.OpenSubKey(Constants.regDevices))
            {
                Assert.Equal((long)device.BluetoothAddress, key.GetValue(device.LocalName));
            }

            source.Blewatcher.Stop();
        }

        [Fact]
        public void DisconnectsFromTheDialogAndWhenTheInstrumentShutsDown()
        {
            var (source, host, device) = Start();
            ConnectThroughDialog(host, device);
            var other = P037.ThermaPenBlueInstrumentTests.Place("22159901 ThermaQ Blue");
            ConnectThroughDialog(host, other);
            Assert.Equal(2, source.ListOfInstruments.Count);

            using (Answer<DeviceDisconnection>(dialog =>
            {
                // The first listed device is ticked. Which one it is does not matter, because the
                // test later works out which device remains.
                Field<CheckedListBox>(dialog, "deviceListBox").SetItemChecked(0, true);
                // The click is marshalled onto the button's thread with Invoke.
                Field<Control>(dialog, "button1").Invoke(new Action(() => ((Button)Field<Control>(dialog, "button1")).PerformClick()));
                return true;
            }))
            {
                // This button state change opens the disconnection dialog that the Answer above
                // works.
                source.ButtonStateChangeOccured(new Guid("{D7DE73BE-6FFA-4F42-B403-FEF1EBE6CEB1}"), true);
            }

            Assert.Single(source.ListOfInstruments);
            // The two removals are the two sensors of the one disconnected device.
            Assert.Equal(2, host.Removed.Count);
            Assert.True(WaitFor(() => device.Connections == 0 || other.Connections == 0));

            // The still-connected simulator is found by comparing Bluetooth addresses.
            var remaining = source.ListOfInstruments.Values.Single().Instrument.MACAddress == device.BluetoothAddress ? device : other;
            remaining.PowerOff();
            // Powering off takes no dialog: the list empties and two more removals bring the count
            // to 4.
            Assert.True(WaitFor(() => source.ListOfInstruments.IsEmpty && host.Locked(() => host.Removed.Count) == 4));
            source.Blewatcher.Stop();
        }

        [Fact]
        public void LiveReadingsBatteryAndSignalStrengthReachTheHost()
        {
            var (source, host, device) = Start();
            ConnectThroughDialog(host, device);
            var probe = source.ListOfInstruments.Values.Single();

            device.Sensor1Temperature = 55.5f;
            device.Sensor2Temperature = null;
            device.MeasureNow();
            // A sensor with no temperature reaches the host as -5555.5, a different value from the
            // -6666.6 that appears below for a switched-off sensor.
            Assert.True(WaitFor(() => host.LastReading(probe.Probe1Id) == 55.5m && host.LastReading(probe.Probe2Id) == -5555.5m));

            device.BatteryLevel = 40;
            Assert.True(WaitFor(() => host.Get(host.Battery, probe.Probe1Id) == 40 && host.Get(host.Battery, probe.Probe2Id) == 40));

            device.SignalStrengthInDBm = -70;
            // A signal of -70 dBm reaches the host as 30, not as the raw dBm figure.
            Assert.True(WaitFor(() => host.Locked(() => host.SignalStrength.TryGetValue(probe.Probe1Id, out var s) && s == 30)));

            // Sensor 2 switched off: its probe gets the disabled marker.
            probe.Instrument.SetInstrumentSettingsAsync(DisplayUnitsEnum.DegreesC, TimeSpan.FromSeconds(5), TimeSpan.FromMinutes(10), false, 95).Wait();
            // With sensor 2 switched off by the settings above, even a real temperature on it
            // reaches the host as -6666.6. The 5 s interval arrives as sensor 1's transmission
            // interval.
            device.Sensor2Temperature = 30f;
            device.MeasureNow();
            Assert.True(WaitFor(() => host.LastReading(probe.Probe2Id) == -6666.6m));
            Assert.True(WaitFor(() => host.Get(host.Intervals, probe.Probe1Id) == TimeSpan.FromSeconds(5)));
            source.DisconnectDevice(probe.Instrument);
            source.Blewatcher.Stop();
        }

        [Fact]
        public void SettingsWizardWritesNamesLimitsAndIntervalToTheInstrument()
        {
            var (source, host, device) = Start();
            ConnectThroughDialog(host, device);
            var probe = source.ListOfInstruments.Values.Single();

            using (Answer<ProbeSettingsForm>(dialog =>
            {
                Field<Control>(dialog, "sensor1Name").Text = "Oven";
                Field<Control>(dialog, "sensor2Name").Text = "Core";
                ((DevExpress.XtraEditors.ToggleSwitch)Field<Control>(dialog, "sensor1HighSwitch")).IsOn = true;
                ((DevExpress.XtraEditors.SpinEdit)Field<Control>(dialog, "sensor1High")).Value = 250m;
                ((DevExpress.XtraEditors.SpinEdit)Field<Control>(dialog, "updateIntervalUpDown")).Value = 10m;
                // The fields are set on the first page, and two Next calls step the wizard on. The
                // asserts below then find the settings written to the device.
                var wizard = Field<DevExpress.XtraWizard.WizardControl>(dialog, "wizard1");
                wizard.Next();
                wizard.Next();
                return true;
            }))
            {
                // Choosing Configure Instrument opens the settings dialog that the Answer above
                // fills in.
                host.ChooseMenu(probe.Probe1Id, "Configure Instrument");
            }

            Assert.True(WaitFor(() => probe.Instrument.Sensor1Name == "Oven" && probe.Instrument.Sensor2Name == "Core"));
            // The high limit sits as a float in the first four bytes of sensor 1's settings.
            Assert.Equal(250f, BitConverter.ToSingle(device.Sensor1Settings, 0));
            // Only the high limit's switch was turned on, so the low limit is written as disabled.
            Assert.True(probe.Instrument.Sensor1LowLimit.IsDisabled);
            Assert.Equal(TimeSpan.FromSeconds(10), device.MeasurementInterval);
            Assert.Equal("Core", host.Names[probe.Probe2Id]);
            source.DisconnectDevice(probe.Instrument);
            source.Blewatcher.Stop();
        }
    }
}
