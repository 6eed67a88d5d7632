/*
 * Tests for the DishTemp Blue add-in over BleTestHost and simulated BLE peripherals. Connect
 * prepares each run with its own simulated probe and can seed the registry counter used for
 * fallback serials. It initialises the add-in and starts the host's add-instrument command, with
 * an answer timer choosing the probe in the device dialog. It then waits for the instrument's name
 * to reach the host. The tests check the serial, name, update interval and unit setting given at
 * connection, and readings and maxima. They also check the probe menu: high limit, maximum reset,
 * disconnect, reconnect and going out of range.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BluetoothLESimulation;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using SimulatedBluetoothLE;
using TORLANOR.DishTempBlue;
using TORLANOR.ThermaDataStudio.Tests.P005;
using Xunit;
using static TORLANOR.ThermaDataStudio.Tests.P005.BleTestHost;

namespace TORLANOR.ThermaDataStudio.Tests.P009
{
    public class DishTempBlueJobTests
    {
        private const string CounterKey = "Software\\TORLANOR Ltd\\ThermaData Studio\\DishTempBlue";
        /// <summary>
        /// Each Connect takes the next address through Interlocked.Increment, so the first probe is
        /// 0x00124B00D201 and no two probes share one.
        /// </summary>
        private static long nextAddress = 0x00124B00D200;

        /// <summary>
        /// A dish probe of its own address, added through the host's add-instrument command and the
        /// add-in's device list. The serial lookup is pointed at this machine, where nothing answers.
        /// </summary>
        internal static (DishTempBlueDataSource, BleTestHost, SimulatedDishTempBlue, int) Connect(UnitsType units = UnitsType.DegreesC, int? lastSerial = null)
        {
            Environment.SetEnvironmentVariable("THERMADATA_DISHTEMP_SERIAL_SERVICE", "http://127.0.0.1:9/");
            if (lastSerial.HasValue)
            {
                using (var key = Registry.CurrentUser.CreateSubKey(CounterKey))
                {
                    // Seeds the counter from which fallback serials continue; the value is stored
                    // as a DWORD.
                    key.SetValue("LastUsedSerialNoForAutoGen", lastSerial.Value, RegistryValueKind.DWord);
                }
            }

            var probe = new SimulatedDishTempBlue((ulong)Interlocked.Increment(ref nextAddress));
            SimulatedPeripherals.Add(probe);
            var host = new BleTestHost { DisplayUnits = units };
            var source = new DishTempBlueDataSource();
            Assert.True(source.InitialiseDataSource(host, true, units));

            using (Answer<DevicesToConnect>(dialog =>
            {
                var list = ThermapenDataSourceJobTests.Field<ListView>(dialog, "listView1");
                // List item text ends with the address as 12 hex digits, for example 00124B00D201.
                var item = list.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text.EndsWith(probe.BluetoothAddress.ToString("X12")));
                if (item == null)
                {
                    return false;
                }

                item.Selected = true;
                // Invokes the dialog's private item-activate handler directly, as activating the
                // item in the list would.
                dialog.GetType().GetMethod("listView1_ItemActivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { list, EventArgs.Empty });
                return true;
            }))
            {
                // The add is requested while the answer timer runs, because the device dialog it
                // opens is modal.
                host.RequestAdd(new Guid("6f6cab8f-fe0a-4627-8d0f-d7e93d7336f4"));
            }

            Assert.True(WaitFor(() => host.Locked(() => host.Names.Count) == 1, 15000));
            // A fresh host has only this instrument, so its single probe key is the instrument's
            // ID.
            return (source, host, probe, host.Probes.Keys.Single());
        }

        [Fact]
        public void AddInstrumentSetsItUpAndPassesReadingsAndMaximumInCelsius()
        {
            int last;
            using (var key = Registry.CurrentUser.CreateSubKey(CounterKey))
            {
                // Reads the counter before connecting, with 0 if it is unset, so the expected
                // serial can be worked out.
                last = (int)key.GetValue("LastUsedSerialNoForAutoGen", 0);
            }

            var (source, host, probe, id) = Connect();
            Assert.Equal(new[] { "DishTemp Blue Instruments" }, host.SupportedForAdd());
            // The serial is "D1853" followed by the next counter value as four digits; a counter
            // of 41 gives D18530042.
            Assert.Equal("D1853" + (last + 1).ToString("0000"), host.Probes[id]);
            Assert.Equal("DishTemp Blue " + probe.BluetoothAddress.ToString("X12"), host.Names[id]);
            Assert.Equal(TimeSpan.FromSeconds(1), probe.UpdateInterval);
            Assert.False(probe.Fahrenheit);

            probe.Temperature = 82.4f;
            // The float 82.4 set on the simulator is expected at the host as exactly 82.4, both as
            // the latest reading and as the maximum.
            Assert.True(WaitFor(() => host.LastReading(id) == 82.4m && host.Get(host.Maxima, id) == 82.4m));
            source.Dispose();
        }

        [Fact]
        public void ProbeMenuSetsLimitResetsMaximumDisconnectsAndReconnects()
        {
            var (source, host, probe, id) = Connect();
            Assert.Equal(new[] { "Reset Max on instrument", "Set High Limit", "Disconnect Instrument" }, host.MenuFor(id));

            using (Answer<SetHighLimit>(dialog =>
            {
                ((DevExpress.XtraEditors.SpinEdit)ThermapenDataSourceJobTests.Field<Control>(dialog, "numericUpDown1")).Value = 75m;
                ThermapenDataSourceJobTests.Field<Button>(dialog, "ApplyHighLimit").PerformClick();
                return true;
            }))
            {
                host.ChooseMenu(id, "Set High Limit");
            }

            Assert.Equal(75m, host.Limits[id].Item1);

            probe.Temperature = 80f;
            // The maximum is 80 before the reset, so seeing 30 afterwards shows the reset took
            // effect on both probe and host.
            probe.Temperature = 30f;
            host.ChooseMenu(id, "Reset Max on instrument");
            Assert.Equal(30f, probe.MaximumTemperature);
            Assert.True(WaitFor(() => host.Get(host.Maxima, id) == 30m));

            host.ChooseMenu(id, "Disconnect Instrument");
            Assert.Contains(id, host.Removed);
            // After disconnect the simulator must have no open connections, and the menu offers
            // only reconnection.
            Assert.Equal(0, probe.Connections);
            Assert.Equal(new[] { "Attempt to Reconnect" }, host.MenuFor(id));

            host.ChooseMenu(id, "Attempt to Reconnect");
            Assert.True(WaitFor(() => host.MenuFor(id).Count == 3));
            // Reconnecting reuses the existing ID instead of registering a new probe, and the high
            // limit of 75 is kept.
            Assert.Equal(1, host.Probes.Count);
            Assert.Equal(75m, host.Limits[id].Item1);

            probe.GoOutOfRange();
            // Going out of range is expected to remove the probe a second time without any menu
            // choice.
            Assert.True(WaitFor(() => host.Locked(() => host.Removed.Count) == 2));
            Assert.Equal(new[] { "Attempt to Reconnect" }, host.MenuFor(id));
            source.Dispose();
        }
    }
}
