using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SimulatedUsbLoggers;
using TORLANOR.StainlessSteelPro;
using TORLANOR.ThermaDataStudio.Tests.P021;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P019
{
    /// <summary>
    /// The add-in started as the program starts it (Simulation transport) on the test host (021's LiteTestHost) or the
    /// one given; it finds the simulated Stainless Steel Pro of the simulated loggers' device list, which is then reset
    /// to its factory state. Dialogs are answered by Answer, else accepted.
    /// </summary>
    internal sealed class SspRig : IDisposable
    {
        public readonly SimulatedStainlessSteelProLogger Sim = SimulatedUsbLoggerList.StainlessSteelPro;
        public readonly LiteTestHost Host = new LiteTestHost();
        public readonly StainlessSteelProDataSource AddIn = new StainlessSteelProDataSource();
        public readonly ConnectedStainlessSteelProLogger Connection;
        public readonly List<string> Shown = new List<string>();
        public Func<Form, bool> Answer = f => false;
        private readonly System.Threading.Timer _driver;
        private readonly HashSet<Form> _answered = new HashSet<Form>();

        public SspRig(MSDataSource.AddInViews.IMSDataSourceHost host = null)
        {
            Environment.SetEnvironmentVariable(ConnectedStainlessSteelProLogger.TransportSetting, "Simulation");
            SimulatedUsbLoggerRegistry.Plug(Sim);
            Assert.True(AddIn.InitialiseDataSource(host ?? Host, false, MSDataSource.AddInViews.UnitsType.DegreesC));
            Connection = (ConnectedStainlessSteelProLogger)AddIn.ConnectedLoggers.Single();
            Connection.RequestFactoryReset();
            Connection.Dispose();
            _driver = new System.Threading.Timer(_ => Drive(), null, 200, 200);
        }

        /// <summary>Presses the add-in's ribbon button with this text (the host's click).</summary>
        public void Press(string text)
        {
            var button = AddIn.Buttons.Cast<TORLANOR.BluetoothLE.UiButton>().Single(b => b.Text == text);
            Assert.True(button.Enabled);
            AddIn.ButtonStateChangeOccured(button.Guid, true);
        }

        private void Drive()
        {
            try
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Visible || form.GetType().Name == "USBOperationProgress")
                        continue;
                    lock (_answered)
                    {
                        if (!_answered.Add(form))
                            continue;
                    }
                    form.BeginInvoke((Action)(() =>
                    {
                        lock (Shown) Shown.Add(form.GetType().Name + ": " + form.Text);
                        if (Answer(form))
                            return;
                        if (form.GetType().Name == "MessageBoxForm")
                            form.DialogResult = form.Controls.OfType<Button>().Any(b => b.Text.Contains("Yes")) ? DialogResult.Yes : DialogResult.OK;
                        else if (form.AcceptButton != null)
                            form.AcceptButton.PerformClick();
                        else
                            form.Close();
                    }));
                }
            }
            catch (InvalidOperationException)
            {
                // The UI thread changed the open forms meanwhile: the next tick looks again.
            }
        }

        public static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);

        public static bool Click(Control button)
        {
            ((IButtonControl)button).PerformClick();
            return true;
        }

        public void LogReadings(int count)
        {
            var first = DateTime.Now.AddHours(-3);
            first = first.AddTicks(-(first.Ticks % TimeSpan.TicksPerSecond));
            for (int i = 0; i < count; i++)
                Sim.LogReading(first.AddMinutes(i), 4m + i / 10m);
        }

        public void Dispose()
        {
            _driver.Dispose();
            AddIn.Dispose();
            Connection.Dispose();
        }
    }
}
