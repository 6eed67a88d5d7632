/*
 * Stands in for the program's host toward the Bluetooth LE add-ins. It implements the host and
 * reading-format interfaces, records each signal it checks in public collections keyed by probe
 * id, and raises host events through helpers such as RequestAdd, MenuFor and ChooseMenu. The
 * recording methods and the Locked readers share one lock, since add-in callbacks may arrive off
 * the test thread. WaitFor, Complete and Answer let a test run the add-in's awaits and modal
 * dialogs on the test thread by pumping window messages while it waits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.CommonInterfaces4;
using TORLANOR.ThermaDataStudio.Help;
using IOptionsPage = TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage;

namespace TORLANOR.ThermaDataStudio.Tests.P005
{
    /// <summary>
    /// The host side the Bluetooth LE add-ins talk to: probes numbered as registered, and what each
    /// probe was sent, kept per probe id. Display units are the host's (°C unless set).
    /// </summary>
    internal class BleTestHost : IMSDataSourceHost8, IMSDataSourceHost11, ITellYouWhichTargetAudience, IMSReadingFormat2
    {
        /// <summary>
        /// Every write to the collections below is made under this lock. Tests read them through
        /// Locked or Get whenever an add-in may still be writing.
        /// </summary>
        private readonly object sync = new object();
        public readonly Dictionary<int, string> Probes = new Dictionary<int, string>();
        public readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        public readonly Dictionary<int, List<decimal>> Readings = new Dictionary<int, List<decimal>>();
        /// <summary>
        /// The tuple holds high limit, low limit and offset, in the order UpdateProbeInformation
        /// receives them.
        /// </summary>
        public readonly Dictionary<int, Tuple<decimal, decimal, decimal>> Limits = new Dictionary<int, Tuple<decimal, decimal, decimal>>();
        public readonly Dictionary<int, int> Battery = new Dictionary<int, int>();
        public readonly Dictionary<int, int> SignalStrength = new Dictionary<int, int>();
        public readonly Dictionary<int, TimeSpan> Intervals = new Dictionary<int, TimeSpan>();
        public readonly Dictionary<int, decimal?> Maxima = new Dictionary<int, decimal?>();
        public readonly List<int> Removed = new List<int>();
        /// <summary>
        /// DisplayUnits only changes Units and UnitsAsEnum; ConvertReading returns readings
        /// unchanged whatever it is set to.
        /// </summary>
        public UnitsType DisplayUnits = UnitsType.DegreesC;

        public T Locked<T>(Func<T> read)
        {
            lock (sync) return read();
        }

        /// <summary>
        /// For a probe with no entry, Get returns the value type's default: 0 for battery, null for
        /// limits or maxima, TimeSpan.Zero for an interval.
        /// </summary>
        public TValue Get<TValue>(Dictionary<int, TValue> values, int probeID) => Locked(() => values.TryGetValue(probeID, out var v) ? v : default(TValue));

        /// <summary>
        /// LastReading is null until the probe has a reading, so a WaitFor comparing it with a
        /// value keeps waiting instead of throwing.
        /// </summary>
        public decimal? LastReading(int probeID) => Locked(() => Readings.TryGetValue(probeID, out var r) && r.Count > 0 ? r.Last() : (decimal?)null);

        /// <summary>
        /// ProbeFor returns the highest id registered under that serial, or -1 if there is none.
        /// After a reconnect, ":1" is held by ids 1 and 3, and 3 is returned.
        /// </summary>
        public int ProbeFor(string serial) => Locked(() => Probes.Where(p => p.Value == serial).Select(p => p.Key).DefaultIfEmpty(-1).Max());

        public List<string> SupportedForAdd()
        {
            var e = new SupportInstrumentToShowForAddEventArgs();
            GetListOfSupportInstrumentForAdd?.Invoke(this, e);
            // The descriptions are read back from the args after the add-in's handler has filled
            // them in.
            return e.InstrumentsToAdd.Select(i => i.Description).ToList();
        }

        public void RequestAdd(Guid instrumentType) => RequestAddInstrument?.Invoke(this, new AddInstrumentRequestEventArgs { InstrumentTypeID = instrumentType });

        public List<string> MenuFor(int probeID)
        {
            var e = new RequestMenuItemsEventArgs { ProbeId = probeID };
            RequestMenuItems?.Invoke(this, e);
            return e.ItemsToShow.Select(i => i.Description).ToList();
        }

        public void ChooseMenu(int probeID, string description)
        {
            var e = new RequestMenuItemsEventArgs { ProbeId = probeID };
            RequestMenuItems?.Invoke(this, e);
            // The menu is requested again to learn the item ids. Single throws unless exactly one
            // item has the description.
            ActionMenuItem?.Invoke(this, new MenuItemToShowEventArgs { ProbeID = probeID, MenuItemID = e.ItemsToShow.Single(i => i.Description == description).Id });
        }

        /// <summary>
        /// Waits for the condition, running the window messages of this thread meanwhile (the
        /// add-ins' awaits come back on it).
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 8000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            // WaitFor returns the condition's final value for the caller to assert on. A condition
            // that never holds costs the full timeout.
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }

            return condition();
        }

        /// <summary>
        /// Finishes an add-in task whose awaits come back on this thread.
        /// </summary>
        public static void Complete(System.Threading.Tasks.Task task)
        {
            // Complete pumps messages for up to a minute, because the task's continuations run on
            // this thread and a bare Wait would block them. Wait then rethrows a fault, wrapped in
            // an AggregateException.
            Xunit.Assert.True(WaitFor(() => task.IsCompleted, 60000));
            task.Wait();
        }

        /// <summary>
        /// Works on the next modal dialog of the type from a timer inside its loop until step returns true.
        /// </summary>
        public static IDisposable Answer<TForm>(Func<TForm, bool> step) where TForm : Form
        {
            // A Windows Forms timer ticks on the thread that pumps its messages, including inside
            // a modal dialog's loop, so step runs while ShowDialog holds the caller.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            var done = false;
            timer.Tick += (sender, e) =>
            {
                // The latest open, visible, undisposed modal form of the type is taken. While step
                // returns false, it is tried again on later ticks; after the first true, no dialog
                // is touched.
                var dialog = Application.OpenForms.OfType<TForm>().LastOrDefault(f => f.Modal && f.Visible && !f.IsDisposed);
                if (!done && dialog != null)
                {
                    done = step(dialog);
                }
            };
            timer.Start();
            // The caller must dispose the returned timer, as the using blocks do, or it keeps
            // ticking.
            return timer;
        }

        public event EventHandler<DisplayFormatEventArgs> ApplicationWideDisplayFormatChanged;
        public event EventHandler RemoveAddInstrumentButtons;
        public event EventHandler<AddInstrumentRequestEventArgs> RequestAddInstrument;
        public event EventHandler<MenuItemToShowEventArgs> ActionMenuItem;
        public event EventHandler<RequestMenuItemsEventArgs> RequestMenuItems;
        public event EventHandler<SupportInstrumentToShowForAddEventArgs> GetListOfSupportInstrumentForAdd;
        public event EventHandler<InstrumentTypesEventArgs> GetInstrumentTypes;
        public event EventHandler<LoggerSettingsToSetEventArgs> SetLoggerSettings;
        public event EventHandler<GetLoggerSettingsEventArgs> GetLoggerSettings;

        /// <summary>
        /// The host is its own reading format, so formatting requests reach the members at the end
        /// of this class.
        /// </summary>
        public IMSReadingFormat RequestDisplayFormat() => this;
        public IMSReadingFormat2 RequestDisplayFormat2() => this;
        public IntPtr GetHandle() => IntPtr.Zero;
        public long GetOptionsGradientColour() => 0;
        public bool IsAnTORLANORBuild() => true;
        public TargetAudience GetTargetAudience() => TargetAudience.TORLANOR;
        /// <summary>
        /// Every probe type is given the same id, 7.
        /// </summary>
        public int SignalNewProbeType(string typeName, MemoryStream probeImage, int maximumNoDecimalPlaces, bool isGuaranteedSimultaneous, bool viewerMayAlterName, bool viewerMayAlterAlarmLimits, bool viewerMayAlterTrim, decimal highestLegalValue, decimal lowestLegalValue) => 7;
        /// <summary>
        /// Ids follow the count of registered probes and start at 1. The first instrument's two
        /// sensors get 1 and 2, and a reconnect gets 3 and 4, because removals never shrink Probes.
        /// </summary>
        public int SignalProbeAddition(int probeTypeID, string serialNumber, DateTime lastCalibrationDate, int probeTypeClass) { lock (sync) { var id = Probes.Count + 1; Probes[id] = serialNumber; return id; } }
        public void SignalProbeRemoval(int probeID) { lock (sync) Removed.Add(probeID); }
        /// <summary>
        /// A probe's list is created on its first reading, and readings are kept in arrival order
        /// so that LastReading sees the newest.
        /// </summary>
        public void SignalNewReading(decimal reading, DateTime time, int probeID) { lock (sync) { if (!Readings.ContainsKey(probeID)) Readings[probeID] = new List<decimal>(); Readings[probeID].Add(reading); } }
        public void UpdateProbeName(int probeID, string name) { lock (sync) Names[probeID] = name; }
        public void UpdateProbeInformation(int probeID, decimal highLimit, decimal lowLimit, decimal offset, DateTime lastCalibrationDate) { lock (sync) Limits[probeID] = Tuple.Create(highLimit, lowLimit, offset); }
        /// <summary>
        /// This and the other empty members accept signals the tests never check and drop them.
        /// </summary>
        public void MassAddHistoricDataNewFile(IList<IHistoricReading> readings, string fileName, string additionalInformation) { }
        public void UpdateProgress(bool showProgress, int position, int maximum) { }
        public void SignalBatteryLevel(int probeID, int batteryLevel) { lock (sync) Battery[probeID] = batteryLevel; }
        public void SignalSignalStrength(int probeID, int signalStrength) { lock (sync) SignalStrength[probeID] = signalStrength; }
        public string GetEmailSummaryString() => string.Empty;
        public List<IOptionsPage> GetEmailOptions() => new List<IOptionsPage>();
        public bool CreateFileFromAutoArchive(string filename, IList<IHistoricReading> readings, IList<Tuple<int, ISensorSettings>> sensorInformation) => false;
        public void UpdateProgressInStatusBar(bool showProgress, int position, int maximum, string text) { }
        public void SignalMeasurmentInterval(int probeID, TimeSpan measurementInterval) { }
        public void SignalTransmissionInterval(int probeID, TimeSpan transmissionInterval) { lock (sync) Intervals[probeID] = transmissionInterval; }
        public void SignalAccessToShow(int probeID, string value) { }
        public void SignalIsAutoArchiving(int probeID, bool? isAutoArchiving, System.Drawing.Color? AutoArchivingColour) { }
        public void SignalNextUpdateIn(int probeID, DateTime nextUpdateAt) { }
        public void SignalLatenessStateChangeForProbe(int iProbeID, bool state) { }
        public void SignalInstrumentNameForProbe(int probeID, string name) { }
        public void SignalDisplayedMaximum(int probeID, decimal? maximumValue) { lock (sync) Maxima[probeID] = maximumValue; }
        public void SignalDisplayedMinimum(int probeID, decimal? minimumValue) { }

        public int NumberOfDecimalPlaces => 1;
        public string Units => DisplayUnits == UnitsType.DegreesF ? "°F" : "°C";
        public UnitsType UnitsAsEnum => DisplayUnits;
        public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits) => reading;
        public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits, bool isOffset) => reading;
        /// <summary>
        /// Formatting always uses one decimal place and never converts, so values reach the tests
        /// exactly as the add-in sent them.
        /// </summary>
        public string FormatForDisplay(int probeID, decimal reading, bool convert) => reading.ToString("0.0");
        public string FormatForDisplay(string serialNo, decimal reading, bool convert, bool isOffset) => reading.ToString("0.0");
        public string FormatForDisplay(int probeID, decimal reading, bool convert, bool isOffset) => reading.ToString("0.0");
    }
}
