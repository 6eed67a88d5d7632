/*
 * Provides the test host for the Lite add-in and the rigs that drive it. LiteTestHost answers the
 * host interfaces with fixed values and records each document the add-in asks to create.
 * DialogAnsweringRig polls the open forms from a thread-pool timer. On each form's own thread it
 * gives Answer the first chance, then falls back to a default reply. LiteRig builds the add-in on
 * the Simulation transport and requires exactly one connected logger. It resets that logger to
 * factory state and only then starts answering dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MSDataSource.AddInViews;
using SimulatedUsbLoggers;
using TORLANOR.ThermaDataLite;
using TORLANOR.ThermaDataStudio.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using IOptionsPage = TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P021
{
    /// <summary>The host as the add-in sees it: °C display, and the documents it is asked to open.</summary>
    internal class LiteTestHost : IMSDataSourceHost8, IMSReadingFormat2
    {
        /// <summary>
        /// The readings, file name and additional information of each MassAddHistoricDataNewFile
        /// call, in call order.
        /// </summary>
        public readonly List<Tuple<IList<IHistoricReading>, string, string>> NewFiles = new List<Tuple<IList<IHistoricReading>, string, string>>();
        /// <summary>
        /// Public so a test can switch the host to °F; both unit members below read it.
        /// </summary>
        public UnitsType Units = UnitsType.DegreesC;

        public event EventHandler<DisplayFormatEventArgs> ApplicationWideDisplayFormatChanged;
        public IMSReadingFormat RequestDisplayFormat() => this;
        public IMSReadingFormat2 RequestDisplayFormat2() => this;
        public readonly Form Window = new Form();
        /// <summary>
        /// Reading Handle creates the window handle the first time it is asked for.
        /// </summary>
        public IntPtr GetHandle() => Window.Handle;
        public long GetOptionsGradientColour() => 0;
        public int SignalNewProbeType(string typeName, MemoryStream probeImage, int maximumNoDecimalPlaces, bool isGuaranteedSimultaneous, bool viewerMayAlterName, bool viewerMayAlterAlarmLimits, bool viewerMayAlterTrim, decimal highestLegalValue, decimal lowestLegalValue) => 0;
        /// <summary>
        /// Every probe is given ID 0.
        /// </summary>
        public int SignalProbeAddition(int probeTypeID, string serialNumber, DateTime lastCalibrationDate, int probeTypeClass) => 0;
        public void SignalProbeRemoval(int probeID) { }
        public void SignalNewReading(decimal reading, DateTime time, int probeID) { }
        public void UpdateProbeName(int probeID, string name) { }
        public void UpdateProbeInformation(int probeID, decimal highLimit, decimal lowLimit, decimal offset, DateTime lastCalibrationDate) { }
        public void MassAddHistoricDataNewFile(IList<IHistoricReading> readings, string fileName, string additionalInformation) => NewFiles.Add(Tuple.Create(readings, fileName, additionalInformation));
        public void UpdateProgress(bool showProgress, int position, int maximum) { }
        public bool IsAnTORLANORBuild() => true;
        public void SignalBatteryLevel(int probeID, int batteryLevel) { }
        public void SignalSignalStrength(int probeID, int signalStrength) { }
        public string GetEmailSummaryString() => string.Empty;
        public List<IOptionsPage> GetEmailOptions() => new List<IOptionsPage>();
        /// <summary>
        /// No file is created from an auto archive; the result is always false.
        /// </summary>
        public bool CreateFileFromAutoArchive(string filename, IList<IHistoricReading> readings, IList<Tuple<int, ISensorSettings>> sensorInformation) => false;
        public void UpdateProgressInStatusBar(bool showProgress, int position, int maximum, string text) { }

        public int NumberOfDecimalPlaces => 1;
        /// <summary>
        /// DegreesF shows "°F", and every other unit shows "°C".
        /// </summary>
        string IMSReadingFormat.Units => Units == UnitsType.DegreesF ? "°F" : "°C";
        public UnitsType UnitsAsEnum => Units;
        /// <summary>
        /// Readings pass through unconverted, whatever the Units field says.
        /// </summary>
        public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits) => reading;
        public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits, bool isOffset) => reading;
        /// <summary>
        /// One decimal place and no unit text, e.g. 3m gives "3.0".
        /// </summary>
        public string FormatForDisplay(int probeID, decimal reading, bool convert) => reading.ToString("0.0");
        public string FormatForDisplay(string serialNo, decimal reading, bool convert, bool isOffset) => reading.ToString("0.0");
        public string FormatForDisplay(int probeID, decimal reading, bool convert, bool isOffset) => reading.ToString("0.0");
    }

    /// <summary>
    /// Answers the dialogs a logger add-in shows, from a timer, as a user would: by Answer (called for each form
    /// shown), else Yes/OK on a message box, the form's accept button, or closing it. Progress windows close by
    /// themselves.
    /// </summary>
    internal abstract class DialogAnsweringRig : IDisposable
    {
        /// <summary>
        /// The type name and caption of each form answered, as "Type: Text"; entries are added
        /// under a lock.
        /// </summary>
        public readonly List<string> Shown = new List<string>();
        /// <summary>
        /// Returns true once it has handled a form itself; the default declines every form, so each
        /// one gets the default reply.
        /// </summary>
        public Func<Form, bool> Answer = f => false;
        /// <summary>
        /// Forms already given an answer, so each form is answered only once even if it stays open;
        /// it is locked because timer callbacks can overlap on pool threads.
        /// </summary>
        private readonly HashSet<Form> _answered = new HashSet<Form>();
        /// <summary>
        /// A System.Threading.Timer, so Drive runs on pool threads, not on the UI thread.
        /// </summary>
        private System.Threading.Timer _driver;

        /// <summary>
        /// First tick after 200 ms, then one every 200 ms.
        /// </summary>
        protected void StartAnswering() => _driver = new System.Threading.Timer(_ => Drive(), null, 200, 200);

        private void Drive()
        {
            try
            {
                // ToList takes a snapshot, so the loop doesn't run over the live collection the UI
                // thread changes.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Progress windows are skipped because they close by themselves. Hidden forms
                    // are not added to the set, so later ticks look at them again.
                    if (!form.Visible || form.GetType().Name == "USBOperationProgress")
                        continue;
                    lock (_answered)
                    {
                        // HashSet.Add returns false for a form that was already answered, and that
                        // form is skipped.
                        if (!_answered.Add(form))
                            continue;
                    }
                    // The reply runs on the form's own thread through BeginInvoke, since its
                    // controls can't be touched from the pool thread.
                    form.BeginInvoke((Action)(() =>
                    {
                        lock (Shown) Shown.Add(form.GetType().Name + ": " + form.Text);
                        if (Answer(form))
                            return;
                        // A message box is answered Yes when any button's text contains "Yes",
                        // else OK; setting DialogResult closes it.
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

        /// <summary>
        /// Reads an instance field by name, public or not. GetField returns null for an unknown
        /// name, so GetValue then throws; a field of another type fails the cast.
        /// </summary>
        public static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Only the timer is disposed; replies already posted through BeginInvoke can still run.
        /// </summary>
        public virtual void Dispose() => _driver.Dispose();
    }

    /// <summary>
    /// The add-in started as the program starts it (Simulation transport) on the test host or the one given; it finds
    /// the simulated Lite of the simulated loggers' device list, which is then reset to its factory state.
    /// </summary>
    internal sealed class LiteRig : DialogAnsweringRig
    {
        /// <summary>
        /// The shared simulated Lite from the device list; state a test leaves on it lasts until
        /// the reset in the next rig's constructor.
        /// </summary>
        public readonly SimulatedThermaDataLiteLogger Sim = SimulatedUsbLoggerList.Lite;
        public readonly LiteTestHost Host = new LiteTestHost();
        public readonly ThermaDataLiteDataSource AddIn = new ThermaDataLiteDataSource();
        public readonly ConnectedMK1Logger Connection;

        public LiteRig(IMSDataSourceHost host = null)
        {
            // Selects the Simulation transport before the add-in is initialised.
            Environment.SetEnvironmentVariable(ConnectedMK1Logger.TransportSetting, "Simulation");
            SimulatedUsbLoggerRegistry.Plug(Sim);
            // The test host is used unless another host is given, as the download test does.
            Assert.True(AddIn.InitialiseDataSource(host ?? Host, false, UnitsType.DegreesC));
            // Single fails the rig unless the add-in connected exactly one logger.
            Connection = (ConnectedMK1Logger)AddIn.ConnectedLoggers.Single();
            // Clears whatever earlier tests left on the shared simulator.
            Connection.RequestFactoryReset();
            // Answering starts last, so the rig answers no dialog shown while it is being set up.
            StartAnswering();
        }

        /// <summary>Presses the add-in's ribbon button with this text (the host's click).</summary>
        public void Press(string text)
        {
            // Button texts include their '&' mnemonic markers, so callers pass them as written,
            // e.g. "&Download"; Single fails if there is no match or more than one.
            var button = AddIn.Buttons.Cast<TORLANOR.BluetoothLE.UiButton>().Single(b => b.Text == text);
            // A disabled button fails the test instead of being pressed.
            Assert.True(button.Enabled);
            AddIn.ButtonStateChangeOccured(button.Guid, true);
        }

        public override void Dispose()
        {
            // The timer is stopped first, so no new answer starts while the add-in and connection
            // are disposed.
            base.Dispose();
            AddIn.Dispose();
            Connection.Dispose();
        }
    }
}
