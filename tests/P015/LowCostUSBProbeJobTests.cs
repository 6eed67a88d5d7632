/*
 * Tests of the low-cost USB probe add-in on the simulated USB transport. UsbRig selects the
 * simulation through an environment variable, plugs in the first two simulated probes, initialises
 * the add-in on a ProbeTestHost and waits until the host knows both probes. Configure presses the
 * add-in's first button. The probe chooser and then the Configure dialog that follow are filled by
 * AnswerConfigure or the tests' own Answer callbacks, which find controls by private field name.
 * The tests cover names cached in the registry, writing title, limits and trim to the probe, and
 * readings reaching the host until a probe is unplugged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using DevExpress.XtraEditors;
using LowCostUSBProbe;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using SimulatedUsbProbe;
using TORLANOR.ThermaDataStudio.Tests.P006;
using Xunit;
using static TORLANOR.ThermaDataStudio.Tests.P006.ProbeTestHost;

namespace TORLANOR.ThermaDataStudio.Tests.P015
{
    /// <summary>Both simulated probes plugged in and the add-in started on a test host with the simulated transport.</summary>
    internal sealed class UsbRig : IDisposable
    {
        /// <summary>
        /// Under the current user, probe names are stored here as values named by serial. The tests
        /// write and read this key directly.
        /// </summary>
        internal const string NameCacheKey = @"Software\TORLANOR Ltd\ThermaData Studio\USB Probe\NameCache";
        public readonly ProbeTestHost Host = new ProbeTestHost();
        public readonly LowCostUSBProbeAddIn AddIn = new LowCostUSBProbeAddIn();
        /// <summary>
        /// These come from a static list, so their plugged state, temperature and settings carry
        /// over from earlier tests in the same process.
        /// </summary>
        public readonly SimulatedUsbProbe.SimulatedUsbProbe Sim1 = SimulatedUsbProbeList.Probes[0], Sim2 = SimulatedUsbProbeList.Probes[1];

        public UsbRig()
        {
            // The variable is set before InitialiseDataSource so that the add-in uses the
            // simulation when it starts.
            Environment.SetEnvironmentVariable("THERMADATA_USB_TRANSPORT", "Simulation");
            Sim1.PluggedIn = Sim2.PluggedIn = true;
            Assert.True(AddIn.InitialiseDataSource(Host, true, UnitsType.DegreesC));
            // A positive ProbeFor id means the host has registered that probe key, and both must
            // appear before the rig is usable.
            Assert.True(WaitFor(() => Host.ProbeFor("D12140001:1") > 0 && Host.ProbeFor("D12140002:1") > 0));
        }

        /// <summary>
        /// The dialogs appear while this call runs, so an Answer scope must be open around it.
        /// </summary>
        public void Configure() => AddIn.ButtonStateChangeOccured(AddIn.Buttons[0].Guid, true);

        /// <summary>Picks the combo item whose value is the one given.</summary>
        public static void Select(ComboBoxEdit combo, decimal value)
        {
            // Items are matched by the decimal in their Tag property, read by reflection. Single
            // throws unless exactly one item has that value.
            combo.SelectedItem = combo.Properties.Items.Cast<object>().Single(i => (decimal)i.GetType().GetProperty("Tag").GetValue(i) == value);
        }

        /// <summary>Chooses the probe with this serial in the probe chooser, fills the Configure dialog and presses OK.</summary>
        public static IDisposable AnswerConfigure(string serial, Action<Form> fill) => Answer(f =>
        {
            // The chooser comes first, and any other form reaching this callback is treated as the
            // Configure dialog.
            if (f is ChooseAProbe)
            {
                var list = Field<ComboBoxEx>(f, "listOfProbes");
                // An entry begins with the serial and may be followed by a cached name, as in
                // "D12140002 Cold store", so a prefix match finds it either way.
                list.SelectedItem = list.Items.Cast<object>().First(i => i.ToString().StartsWith(serial));
                Field<SimpleButton>(f, "OKBtn").PerformClick();
                return true;
            }
            fill(f);
            // After fill, buttonX1 accepts the dialog.
            Field<SimpleButton>(f, "buttonX1").PerformClick();
            return true;
        });

        /// <summary>Types into a combo's box as the keyboard does (each character sent to the control).</summary>
        public static void Type(Control control, string text)
        {
            foreach (var c in text)
            {
                // 0x0102 is WM_CHAR. Sending it through WindowTarget lets the control's handlers
                // see typed input without focus or a keyboard.
                var message = Message.Create(control.Handle, 0x0102, (IntPtr)c, IntPtr.Zero);
                control.WindowTarget.OnMessage(ref message);
            }
        }

        public void Dispose() => AddIn.Dispose();
    }

    public class LowCostUSBProbeJobTests
    {
        [Fact]
        public void ChooseAProbeListsSerialsWithCachedNames()
        {
            // The name is cached before the rig starts, so it is already present when the add-in
            // first registers the probe.
            using (var key = Registry.CurrentUser.CreateSubKey(UsbRig.NameCacheKey))
            {
                key.SetValue("D12140002", "Cold store");
            }
            string chosen = null, title = null;
            using (var rig = new UsbRig())
            {
                Assert.Equal("Cold store", rig.Host.Names[rig.Host.ProbeFor("D12140002:1")]);
                using (Answer(f =>
                {
                    if (f is ChooseAProbe)
                    {
                        var list = Field<ComboBoxEx>(f, "listOfProbes");
                        list.SelectedItem = list.Items.Cast<object>().Single(i => i.ToString() == "D12140002 Cold store");
                        Field<SimpleButton>(f, "OKBtn").PerformClick();
                        return true;
                    }
                    // The captured texts are asserted after the rig is disposed. This path leaves
                    // through buttonX2, not the buttonX1 that AnswerConfigure presses.
                    chosen = Field<LabelControl>(f, "labelX6").Text;
                    title = Field<TextEdit>(f, "textBoxX1").Text;
                    Field<SimpleButton>(f, "buttonX2").PerformClick();
                    return true;
                }))
                {
                    rig.Configure();
                }
            }
            Assert.Equal("D12140002", chosen);
            Assert.Equal("Cold store", title);
        }

        [Fact]
        public void ConfigureWritesTitleLimitsAndOffsetToTheProbe()
        {
            using (var rig = new UsbRig())
            {
                int id = rig.Host.ProbeFor("D12140001:1");
                bool okWhileTyped = true;
                using (UsbRig.AnswerConfigure("D12140001", f =>
                {
                    Field<TextEdit>(f, "textBoxX1").Text = "Fridge";
                    // a typed limit is no list entry: OK stays off until one is chosen
                    UsbRig.Type(Field<ComboBoxEdit>(f, "highLimitCombo"), "10");
                    // Enabled is read right after typing, before any list item is chosen.
                    okWhileTyped = Field<SimpleButton>(f, "buttonX1").Enabled;
                    UsbRig.Select(Field<ComboBoxEdit>(f, "highLimitCombo"), 8.0m);
                    UsbRig.Select(Field<ComboBoxEdit>(f, "lowLimitCombo"), 2.0m);
                    UsbRig.Select(Field<ComboBoxEdit>(f, "trimCombo"), 0.5m);
                }))
                {
                    rig.Configure();
                }
                Assert.False(okWhileTyped);
                // The chosen values must reach the simulated probe itself as well as the host's
                // limits and name, and the name is also cached in the registry under the serial.
                Assert.Equal(new[] { 8.0m, 2.0m, 0.5m }, new[] { rig.Sim1.HighLimit, rig.Sim1.LowLimit, rig.Sim1.Trim });
                Assert.Equal(Tuple.Create(8.0m, 2.0m, 0.5m), rig.Host.Limits[id]);
                Assert.Equal("Fridge", rig.Host.Names[id]);
                using (var key = Registry.CurrentUser.CreateSubKey(UsbRig.NameCacheKey))
                {
                    Assert.Equal("Fridge", key.GetValue("D12140001"));
                }
            }
        }

        [Fact]
        public void ConnectedProbesReadingsReachTheHostUntilUnplugged()
        {
            using (var rig = new UsbRig())
            {
                int id1 = rig.Host.ProbeFor("D12140001:1"), id2 = rig.Host.ProbeFor("D12140002:1");
                rig.Sim1.Temperature = 18.25m;
                // The expected value adds the probe's current trim, so with a trim of 0.5 a
                // temperature of 18.25 shows 18.75.
                Assert.True(WaitFor(() => rig.Host.Reading(id1) == 18.25m + rig.Sim1.Trim));
                rig.Sim2.PluggedIn = false;
                // Removed is only read inside Locked.
                Assert.True(WaitFor(() => rig.Host.Locked(() => rig.Host.Removed.Contains(id2))));
                // The copy is taken under the lock. Unplugging one probe must not mark the other
                // as removed.
                Assert.DoesNotContain(id1, rig.Host.Locked(() => rig.Host.Removed.ToList()));
            }
        }
    }
}
