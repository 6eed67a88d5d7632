using MSDataViewer.AddInViews;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SpanAddInWindow
{
    /// <summary>
    /// The span controller that provides the UI elements. This controller will display the current probe span
    /// which can be used to see if the existing span of the probes is going above the next alarm set point.
    /// </summary>
    public partial class SpanWindow : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        // The document that provides the probes and the display format.
        internal MSDataViewer.AddInViews.IMSDocument theDocument;
        // A background thread to provide update events to the span window
        private Thread UpdateThread = null;
        // A boolean that forces the update thread to shutdown.
        private bool UpdateThreadToQuit = false;
        // A flag that will decide if the window should be displayed as transparent or not. If transparent, the text
        // will turn the shaded color so it can be distinguished from the non-transparent background color.
        private bool _TransparentEngaded;
        // Old span, used to prevent the span text box from showing wierd zeros at times, which will only be 
        // changed the second time a wierd zero value occurs.
        private decimal _oldSpan = 0;
        // A count that will define how many zero's exist and when to display them.
        private int spanAtZeroCount = 0;
        // Display text.
        private string _SpanText;
        // Color of the background of the control.
        private Color _BackColor;

        /// <summary>
        /// Create the user control with links to all of the data elements
        /// </summary>
        /// <param name="currentDocument"></param>
        public SpanWindow(
            MSDataViewer.AddInViews.IMSDocument currentDocument)
            : base()
        {
            // While this is null the updater keeps polling without updating anything.
            theDocument = currentDocument;
            // Load the page
            InitializeComponent();
            // Set the transparency settings.
            TransparentEngaged = SpanAddIn.Properties.Settings.Default.Transparent;

            // Provide this object as the data context for binding changes.
            this.DataContext = this;

            // Set the initial display values.
            _SpanText = "-";
            _BackColor = Colors.White;

            // Start the update thread.
            UpdateThread = DataViewerPipelineCommon.ThreadWrapper.StartThread(SpanWindowUpdater, this);
        }

        public double BoundOpacity { get { return (_TransparentEngaded == true ? 0.5 : 1.0); } }
        public bool TransparentEngaged
        {
            get { return (_TransparentEngaded); }
            set
            {
                _TransparentEngaded = value;
                // BoundOpacity is computed from this flag, so both change notifications are needed
                // for the Opacity binding to refresh.
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("TransparentEngaged"));
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("BoundOpacity"));
            }
        }

        private void SpanWindowUpdater(object value)
        {
            bool updatePerformed = false;
            Thread.CurrentThread.IsBackground = true; // Run in the background so it doesn't keep the process alive.
            while (!UpdateThreadToQuit)
            {
                // Until the first successful update the loop polls every 100 ms, and after that
                // every second. The wait is split into 100 ms slices so the quit flag is seen
                // within about 100 ms.
                if (updatePerformed) // Sleep 1 second if an update already exists
                {
                    for (int i = 0; i < 10; i++)
                    {
                        Thread.Sleep(100);
                        if (UpdateThreadToQuit == true) return;
                    }
                }
                else
                {
                    Thread.Sleep(100);
                    if (UpdateThreadToQuit == true) return;
                }
                // Start and compare a maximum and minimum value for this current time.
                if (theDocument != null)
                {
                    IMSReadingFormat theFormat = theDocument.RequestDisplayFormat();
                    IList<IProbeInformation> pi = theDocument.RequestListOfProbes();
                    // These start at the opposite extremes so the first valid reading replaces
                    // both of them.
                    decimal displayMaximum = decimal.MinValue, displayMinimum = decimal.MaxValue;

                    // This is never below 1. It takes the largest precision of any current-year
                    // gas probe, including probes whose reading is later rejected.
                    int numDecimalPlaces = 1;
                    // Iterate through each of the readings, finding the minimum and maximum readings.
                    foreach (IProbeInformation probe in pi)
                        if (probe.ProbeTypeClass == (int)ProbeTypeClass.Gas) // Skip pressure, temperature and flow probes.
                        {
                            // A reading whose timestamp is from another year counts as stale and
                            // is excluded.
                            if (probe.LastReadingTime.Year == DateTime.Now.Year) // Only if the reading timestamp is still correct.
                            {
                                if (probe.ProbeType.MaximumNoDecimalPlaces > numDecimalPlaces)
                                    numDecimalPlaces = probe.ProbeType.MaximumNoDecimalPlaces;
                                // The reading is rounded to the probe's precision before the range
                                // check, so a value just outside a bound can round into it.
                                decimal dprobe = Decimal.Round(probe.LastReading, probe.ProbeType.MaximumNoDecimalPlaces, MidpointRounding.AwayFromZero);

                                // Verify that the reading is legal, or if no legal value is given, that it's between -500 and +2000.
                                bool validReading = false;
                                // The probe's own range, which includes both ends, applies only
                                // when both bounds are set. Otherwise the reading must fall
                                // strictly between -500 and 2000.
                                if (probe.ProbeType.HighestLegalValue != null && probe.ProbeType.LowestLegalValue != null)
                                {
                                    if (dprobe <= probe.ProbeType.HighestLegalValue.GetValueOrDefault() && dprobe >= probe.ProbeType.LowestLegalValue.GetValueOrDefault())
                                        validReading = true;
                                }
                                else
                                    if (dprobe < 2000.0M && dprobe > -500.0M)
                                    validReading = true;

                                if (validReading == true)
                                {
                                    if (dprobe > displayMaximum)
                                        displayMaximum = dprobe;
                                    if (dprobe < displayMinimum)
                                        displayMinimum = dprobe;
                                }
                            }
                            else Trace.WriteLine("Rejecting probe " + probe.SerialNumber + "as LastReadingTime year is " + probe.LastReadingTime.Year.ToString());
                        }
                    // Both values are still at their sentinels when no gas probe passed the
                    // checks. In that case nothing is updated and the previous text stays on
                    // screen.
                    if (displayMaximum == decimal.MinValue || displayMinimum == decimal.MaxValue)
                        Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss") + ": Attempting to updated span but no valid probes [" + pi.Count.ToString() + "reported]");
                    else
                    {
                        updatePerformed = true;
                        // End of the loop, display the span.
                        decimal maxConverted = theFormat.ConvertReading(ProbeTypeClass.Gas, displayMaximum, true);
                        decimal minConverted = theFormat.ConvertReading(ProbeTypeClass.Gas, displayMinimum, true);
                        decimal newSpan = maxConverted - minConverted;
                        // A span inside ±0.01 right after a larger span is held at the old value
                        // for three cycles and only shown as zero on the fourth in a row. For
                        // example, with an old span of 1.5 followed by 0.004, the display shows
                        // 1.5, 1.5, 1.5 and then 0. Once zero has been shown, further near-zero
                        // spans pass straight through and reset the count.
                        if (newSpan > -0.01M && newSpan < 0.01M)
                        {
                            if ((_oldSpan > 0.01M || _oldSpan < -0.01M))
                            {
                                spanAtZeroCount++;
                                if (spanAtZeroCount > 3) newSpan = 0.0M; // The span appears to be wrong, force update.
                                else newSpan = _oldSpan;
                            }
                            else spanAtZeroCount = 0;
                        }
                        else spanAtZeroCount = 0;
                        // When a near-zero reading is held back, this stores the held value and
                        // not the raw one, so the hold lasts across cycles.
                        _oldSpan = newSpan;

                        StringBuilder formatBuilder = new StringBuilder();
                        // For example, two decimal places and a span of 1.5 give "001.50" followed
                        // by the units. The decimal separator follows the current culture.
                        formatBuilder.Append("000.");
                        for (int i = 0; i < numDecimalPlaces; i++)
                            formatBuilder.Append("0");

                        SpanText = newSpan.ToString(formatBuilder.ToString(), CultureInfo.CurrentCulture) + theFormat.Units;
                        Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss") + ": Updated span " + SpanText);
                    }
                }
            }
        }
        /// <summary>
        /// The span text to store in the display.
        /// </summary>
        public string SpanText
        {
            get { return _SpanText; }
            set { _SpanText = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("SpanText")); }
        }

        public System.Windows.Media.Color BackColorSet
        {
            get { return (_BackColor); }
            // The XAML binds to BackColor, which builds a new brush on each read, so that name
            // must be raised as well.
            set { _BackColor = value; PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BackColor")); PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BackColorSet")); }
        }
        public System.Windows.Media.Brush BackColor { get { return (new System.Windows.Media.SolidColorBrush(_BackColor)); } }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shut everything down when we get unloaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // The flag is set before Join so the updater leaves within about one 100 ms slice and
            // the UI thread is not blocked for long.
            UpdateThreadToQuit = true;
            UpdateThread.Join();
            UpdateThread = null;
        }

        /// <summary>
        /// Reload the transparency setting when loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Set the transparency settings.
            TransparentEngaged = SpanAddIn.Properties.Settings.Default.Transparent;
            // Restart the update thread if it was stopped by an earlier unload.
            if (UpdateThread == null)
            {
                UpdateThreadToQuit = false;
                UpdateThread = DataViewerPipelineCommon.ThreadWrapper.StartThread(SpanWindowUpdater, this);
            }
        }
    }
}
