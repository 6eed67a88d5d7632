/*
 * Supplies the host side for TC add-in tests and a dialog answerer for their modal jobs.
 * TCLoggerTestHost implements the host, display-format and audience interfaces with fixed answers
 * and records the serial of each probe added. PlugFreshLogger swaps HIDPort's simulated device
 * list for a single new simulator. DialogAnswerer works through a queue of answers on a Windows
 * Forms timer, giving each newly shown modal form the next answer in turn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MSDataSource.AddInViews;
using TORLANOR.GALLAVIA;
using TORLANOR.ThermaDataStudio.Help;

namespace TORLANOR.ThermaDataStudio.Tests.P020
{
    /// <summary>
    /// The host side the TC add-in talks to: display format in °C, probes numbered as registered,
    /// downloads dropped.
    /// </summary>
    internal class TCLoggerTestHost : IMSDataSourceHost3, ITellYouWhichTargetAudience, IMSReadingFormat2
    {
        /// <summary>
        /// Kept only so GetHandle has a window handle to return; reading Handle creates the handle
        /// on first use.
        /// </summary>
        private readonly Form window = new Form();
        /// <summary>
        /// Serials in the order SignalProbeAddition received them.
        /// </summary>
        public readonly List<string> Probes = new List<string>();

        /// <summary>
        /// Puts a fresh simulated logger on the bus in place of any other.
        /// </summary>
        public static SimulatedTCLogger.SimulatedTCLogger PlugFreshLogger()
        {
            var logger = new SimulatedTCLogger.SimulatedTCLogger();
            // The private static field is overwritten with a list holding only this logger, so
            // every later HIDPort device lookup sees it alone. A wrong field name makes GetField
            // return null, and this line then throws.
            typeof(HIDPort).GetField("simulatedDevices", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<ISimulatedHIDDevice> { logger });
            return logger;
        }

        public event EventHandler<DisplayFormatEventArgs> ApplicationWideDisplayFormatChanged;
        public IMSReadingFormat RequestDisplayFormat() => this;
        public IMSReadingFormat2 RequestDisplayFormat2() => this;
        public IntPtr GetHandle() => window.Handle;
        public long GetOptionsGradientColour() => 0;
        /// <summary>
        /// Every probe type gets the same ID, 7.
        /// </summary>
        public int SignalNewProbeType(string typeName, MemoryStream probeImage, int maximumNoDecimalPlaces, bool isGuaranteedSimultaneous, bool viewerMayAlterName, bool viewerMayAlterAlarmLimits, bool viewerMayAlterTrim, decimal highestLegalValue, decimal lowestLegalValue) => 7;
        /// <summary>
        /// Each ID is the list count after adding, so probes are numbered 1, 2, 3 in registration
        /// order.
        /// </summary>
        public int SignalProbeAddition(int probeTypeID, string serialNumber, DateTime lastCalibrationDate, int probeTypeClass) { Probes.Add(serialNumber); return Probes.Count; }
        public void SignalProbeRemoval(int probeID) { }
        public void SignalNewReading(decimal reading, DateTime time, int probeID) { }
        public void UpdateProbeName(int probeID, string name) { }
        public void UpdateProbeInformation(int probeID, decimal highLimit, decimal lowLimit, decimal offset, DateTime lastCalibrationDate) { }
        public void MassAddHistoricDataNewFile(IList<IHistoricReading> readings, string fileName, string additionalInformation) { }
        public void UpdateProgress(bool showProgress, int position, int maximum) { }
        public bool IsAnTORLANORBuild() => true;
        public TargetAudience GetTargetAudience() => TargetAudience.Technical;

        public int NumberOfDecimalPlaces => 1;
        public string Units => "°C";
        public UnitsType UnitsAsEnum => UnitsType.DegreesC;
        /// <summary>
        /// Readings pass through unchanged in both overloads.
        /// </summary>
        public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits) => reading;
        public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits, bool isOffset) => reading;
        /// <summary>
        /// One decimal place plus the unit, e.g. 3m shows as "3.0°C"; the convert flags are
        /// ignored.
        /// </summary>
        public string FormatForDisplay(int probeID, decimal reading, bool convert) => reading.ToString("0.0") + "°C";
        public string FormatForDisplay(string serialNo, decimal reading, bool convert, bool isOffset) => reading.ToString("0.0") + "°C";
        public string FormatForDisplay(int probeID, decimal reading, bool convert, bool isOffset) => reading.ToString("0.0") + "°C";
    }

    /// <summary>
    /// Answers the modal dialogs a job opens, in order, from a timer that runs inside their loops;
    /// each answer gets the dialog and closes it (e.g. by setting its DialogResult).
    /// </summary>
    internal sealed class DialogAnswerer : IDisposable
    {
        private readonly Queue<Action<Form>> answers;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the thread that created it through that thread's
        /// message loop.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 150 };
        /// <summary>
        /// The dialog answered last; a tick that still finds it on top while it closes does
        /// nothing.
        /// </summary>
        private Form last;
        public readonly List<string> Captions = new List<string>();

        public DialogAnswerer(params Action<Form>[] answers)
        {
            this.answers = new Queue<Action<Form>>(answers);
            timer.Tick += (sender, e) =>
            {
                // The last visible modal form in OpenForms is taken as the dialog now showing.
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                // Nothing is done while no dialog is open, while the one found has already been
                // answered, or once the queue is empty; any extra dialogs stay open.
                if (dialog == null || dialog == last || this.answers.Count == 0)
                {
                    return;
                }
                last = dialog;
                Captions.Add(dialog.Text);
                this.answers.Dequeue()(dialog);
            };
            timer.Start();
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it with that result.
        /// </summary>
        public static Action<Form> Answer(DialogResult result) => f => f.DialogResult = result;

        /// <summary>
        /// The answers still queued; zero once every expected dialog has been answered.
        /// </summary>
        public int Unanswered => answers.Count;

        public void Dispose()
        {
            // Stops further ticks; Captions and Unanswered stay readable.
            timer.Dispose();
        }
    }
}
