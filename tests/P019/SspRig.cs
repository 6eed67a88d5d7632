using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SimulatedUsbLoggers;
using TORLANOR.StainlessSteelPro;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataStudio.Tests.P021;
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P019
{
    /// <summary>
    /// The simulated Stainless Steel Pro plugged in, the add-in started on the test host (021's LiteTestHost) and
    /// the logger in its connected list, as discovery would leave it. Dialogs are answered by Answer, else accepted.
    /// </summary>
    internal sealed class SspRig : IDisposable
    {
        public readonly SimulatedStainlessSteelProLogger Sim;
        public readonly LiteTestHost Host = new LiteTestHost();
        public readonly StainlessSteelProDataSource AddIn = new StainlessSteelProDataSource();
        public readonly ConnectedStainlessSteelProLogger Connection;
        public readonly List<string> Shown = new List<string>();
        public Func<Form, bool> Answer = f => false;
        private readonly System.Threading.Timer _driver;
        private readonly HashSet<Form> _answered = new HashSet<Form>();

        public SspRig()
        {
            Environment.SetEnvironmentVariable(ConnectedStainlessSteelProLogger.TransportSetting, "Simulation");
            Sim = new SimulatedStainlessSteelProLogger("sim-p019-" + Guid.NewGuid(), "D24160009");
            SimulatedUsbLoggerRegistry.Plug(Sim);
            AddIn.InitialiseDataSource(Host, false, MSDataSource.AddInViews.UnitsType.DegreesC);
            Connection = new ConnectedStainlessSteelProLogger(Sim.DevicePath, null);
            var loggers = (ConcurrentDictionary<SerialNumber, ILoggerConnection>)typeof(StainlessSteelProDataSource)
                .GetField("_connectedLoggers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AddIn);
            loggers[new SerialNumber(Sim.Strings[3])] = Connection;
            typeof(StainlessSteelProDataSource).GetMethod("UpdateButtonEnables", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(AddIn, null);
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
            SimulatedUsbLoggerRegistry.Unplug(Sim);
            Sim.Dispose();
        }
    }
}
