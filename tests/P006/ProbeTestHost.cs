using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataStudio.Help;

namespace TORLANOR.ThermaDataStudio.Tests.P006
{
    /// <summary>
    /// The host as the probe add-ins see it: probes numbered as registered, and what each was sent. Display units
    /// are the host's (°C unless set); readings are passed on unconverted.
    /// </summary>
    internal class ProbeTestHost : IMSDataSourceHost7, ITellYouWhichTargetAudience, IMSReadingFormat
    {
        /// <summary>
        /// Every Signal and Update method writes under this lock, and tests read through Locked, so
        /// they never see a half-updated dictionary.
        /// </summary>
        private readonly object sync = new object();
        /// <summary>
        /// Probe ID to serial. IDs are Count + 1 at each registration (1, 2, 3…), and a serial
        /// registered again gets a new ID.
        /// </summary>
        public readonly Dictionary<int, string> Probes = new Dictionary<int, string>();
        public readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        public readonly Dictionary<int, decimal> Readings = new Dictionary<int, decimal>();
        public readonly Dictionary<int, Tuple<decimal, decimal, decimal>> Limits = new Dictionary<int, Tuple<decimal, decimal, decimal>>();
        public readonly Dictionary<int, int> Battery = new Dictionary<int, int>();
        public readonly List<int> Removed = new List<int>();
        public UnitsType DisplayUnits = UnitsType.DegreesC;

        public T Locked<T>(Func<T> read) { lock (sync) return read(); }

        /// <summary>
        /// Returns the highest ID registered for the serial, or -1 if none. If a serial was
        /// registered as 1 and again as 3, it returns 3.
        /// </summary>
        public int ProbeFor(string serial) => Locked(() => Probes.Where(p => p.Value == serial).Select(p => p.Key).DefaultIfEmpty(-1).Max());

        public decimal? Reading(int probeID) => Locked(() => Readings.TryGetValue(probeID, out var r) ? r : (decimal?)null);

        public void ChangeUnits(UnitsType units)
        {
            // Units are set before the event is raised so handlers reading UnitsAsEnum or Units
            // already see the new value. The event is raised with null arguments.
            DisplayUnits = units;
            ApplicationWideDisplayFormatChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Reads a private instance field by name through reflection. A wrong name gives a null
        /// FieldInfo and so a NullReferenceException.
        /// </summary>
        internal static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>Waits for the condition, running this thread's window messages meanwhile.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
        {
            // Polls every 20 ms and runs DoEvents, so timers and dialogs on this thread keep
            // working while it waits. The condition is checked once more after the deadline, so a
            // late success still counts.
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>Works on each modal dialog shown meanwhile, from a timer inside its loop, until step returns true for it.</summary>
        public static IDisposable Answer(Func<Form, bool> step)
        {
            // A Windows Forms timer ticks on this thread's message loop, including the nested loop
            // of a modal dialog, so step runs while the dialog is open.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            var done = new HashSet<Form>();
            timer.Tick += (sender, e) =>
            {
                // Takes the last open form that is modal and visible, normally the dialog just
                // shown.
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog != null && !done.Contains(dialog) && step(dialog))
                {
                    // A dialog for which step returned true is never passed to step again.
                    // Disposing the returned timer ends the answering.
                    done.Add(dialog);
                }
            };
            timer.Start();
            return timer;
        }

        public event EventHandler<DisplayFormatEventArgs> ApplicationWideDisplayFormatChanged;
        public IMSReadingFormat RequestDisplayFormat() => this;
        public IMSReadingFormat2 RequestDisplayFormat2() => null;
        public IntPtr GetHandle() => IntPtr.Zero;
        public long GetOptionsGradientColour() => 0;
        public bool IsAnTORLANORBuild() => true;
        public TargetAudience GetTargetAudience() => TargetAudience.TORLANOR;
        /// <summary>
        /// Every probe type gets type ID 1.
        /// </summary>
        public int SignalNewProbeType(string typeName, MemoryStream probeImage, int maximumNoDecimalPlaces, bool isGuaranteedSimultaneous, bool viewerMayAlterName, bool viewerMayAlterAlarmLimits, bool viewerMayAlterTrim, decimal highestLegalValue, decimal lowestLegalValue) => 1;
        public int SignalProbeAddition(int probeTypeID, string serialNumber, DateTime lastCalibrationDate, int probeTypeClass) { lock (sync) { var id = Probes.Count + 1; Probes[id] = serialNumber; return id; } }
        public void SignalProbeRemoval(int probeID) { lock (sync) Removed.Add(probeID); }
        public void SignalNewReading(decimal reading, DateTime time, int probeID) { lock (sync) Readings[probeID] = reading; }
        public void UpdateProbeName(int probeID, string name) { lock (sync) Names[probeID] = name; }
        public void UpdateProbeInformation(int probeID, decimal highLimit, decimal lowLimit, decimal offset, DateTime lastCalibrationDate) { lock (sync) Limits[probeID] = Tuple.Create(highLimit, lowLimit, offset); }
        public void MassAddHistoricDataNewFile(IList<IHistoricReading> readings, string fileName, string additionalInformation) { }
        public void UpdateProgress(bool showProgress, int position, int maximum) { }
        public void SignalBatteryLevel(int probeID, int batteryLevel) { lock (sync) Battery[probeID] = batteryLevel; }
        public void SignalSignalStrength(int probeID, int signalStrength) { }

        public int NumberOfDecimalPlaces => 1;
        public string Units => DisplayUnits == UnitsType.DegreesF ? "°F" : "°C";
        public UnitsType UnitsAsEnum => DisplayUnits;
        /// <summary>
        /// Readings come back unchanged, so tests can compare host values with simulator values
        /// directly.
        /// </summary>
        public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits) => reading;
        public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits, bool isOffset) => reading;
        public string FormatForDisplay(int probeID, decimal reading, bool convert) => reading.ToString("0.0");
        public string FormatForDisplay(string serialNo, decimal reading, bool convert, bool isOffset) => reading.ToString("0.0");
    }
}
