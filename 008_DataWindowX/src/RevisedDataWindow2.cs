/*
 * Shows a scrolling, spreadsheet-like grid of a logger document's readings as a WPF user control.
 * It has a fixed row-number column, a date-time column and one StackPanel column per displayable
 * probe. Optional statistic columns (max, min, average and span for temperature, humidity and
 * voltage) are switched on by boolean properties. Every cell is a Border or header whose content,
 * colour and border thickness bind to the backing object's string indexer "[row,column,field]", so
 * UpdateRows only has to keep the number of cells per column equal to the rows that fit the
 * height. The statistic switches and the auto-scroll flag are restored from the document's add-in
 * settings when the control is built and written back on Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DataWindowX
{
    public partial class RevisedDataWindow2 : UserControl, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for FormTitle; it is only set through the property so that bound titles
        /// receive a change notification.
        /// </summary>
        private string formTitle;
        /// <summary>
        /// Identity passed in by the host; it is stored only and exposed through Guid.
        /// </summary>
        private readonly Guid _guid;
        public Guid Guid => _guid;
        internal MSDataViewer.AddInViews.IMSDocument Document { get; private set; }
        internal MSDataViewer.AddInViews.IMSDataViewersHost Host { get; private set; }
        /// <summary>
        /// Backing object that serves every cell binding and holds the scroll position, row count
        /// and auto-scroll flag; it is also this control's DataContext.
        /// </summary>
        private readonly RevisedDataWindowBackingObject dtc;
        /// <summary>
        /// Key under which this viewer's settings string is read from and written to the document,
        /// so saved settings follow the document and not the machine.
        /// </summary>
        private static Guid settingsGuid = new Guid("{363d66e3-15b5-4271-97d4-70ae9f7aaa1c}");
        /// <summary>
        /// Used both as the Name given to the row-number header and as the case label in
        /// DoNotAllowSizeChanges, so the two must stay identical.
        /// </summary>
        private const string NumberGridHeader = "NumberGridHeader";
        /// <summary>
        /// Same pairing as NumberGridHeader, for the date-time column header.
        /// </summary>
        private const string DateTimeGridHeader = "DateTimeGridHeader";
        /// <summary>
        /// Separator for the settings string; ApplySettings splits on it, so field values must
        /// never contain it (bool.ToString gives only "True" or "False").
        /// </summary>
        private static char settingsSplitCharacter = '|';
        /// <summary>
        /// The three Enabled flags record which measurement types the document contains; the
        /// constructor turns them on while scanning probes, and XAML bindings can read them through
        /// the properties below.
        /// </summary>
        private bool _temperatureEnabled;
        private bool _humidityEnabled;
        private bool _voltageEnabled;
        /// <summary>
        /// The twelve statistic flags each mirror whether the matching special column is shown;
        /// their property setters add or remove that column.
        /// </summary>
        private bool _temperatureMax;
        private bool _temperatureMin;
        private bool _temperatureAve;
        private bool _temperatureSpan;
        private bool _humidityMax;
        private bool _humidityMin;
        private bool _humidityAve;
        private bool _humiditySpan;
        private bool _voltageMax;
        private bool _voltageMin;
        private bool _voltageAve;
        private bool _voltageSpan;

        /// <summary>
        /// Sort records for real probe columns only; special statistic columns are inserted at the
        /// front and never enter this list, so an index in it is the slot where the probe column
        /// goes in MainReadings.
        /// </summary>
        private List<ListSortInstance> lsi = new List<ListSortInstance>();

        /// <summary>
        /// Column ids for statistic columns, kept negative so they can share the StackPanel Tag and
        /// binding-path scheme used by real probe ids; the row-number column uses -25 and the
        /// date-time column 0 in their binding paths.
        /// </summary>
        internal enum SpecialProbeItemIDs
        {
            Unknown = 0, TemperatureMax = -1, TemperatureMin = -2, TemperatureAve = -3, TemperatureSpan = -4,
            HumidityMax = -5, HumidityMin = -6, HumidityAve = -7, HumiditySpan = -8, VoltageMax = -9, VoltageMin = -10,
            VoltageAve = -11, VoltageSpan = -12
        }

        /// <summary>
        /// Orders probe columns. It compares by the last character of the serial number when two
        /// probes share the same core serial number. Otherwise it compares by name when both have
        /// one, and falls back to the digit-only core serial.
        /// </summary>
        internal class Sorter : IComparer<ListSortInstance>
        {
            public int Compare(ListSortInstance x, ListSortInstance y)
            {
                // Example: "1234:1" and "1234:2" both reduce to core "1234", so the last
                // characters '1' and '2' decide and the ":1" probe comes first.
                if (x.coreSerialNo == y.coreSerialNo)
                {
                    //sort by probeID
                    char xSerialEnd = x.serialNo[x.serialNo.Length - 1];
                    char ySerialEnd = y.serialNo[y.serialNo.Length - 1];
                    return xSerialEnd.CompareTo(ySerialEnd);
                }
                else if (!string.IsNullOrEmpty(x.Name) && !string.IsNullOrEmpty(y.Name))
                {
                    //sort by name
                    return x.Name.CompareTo(y.Name);
                }
                else
                {
                    // This is a string comparison and not a numeric one, so a core of "100" sorts
                    // before "99".
                    return x.coreSerialNo.CompareTo(y.coreSerialNo);
                }
            }
        }

        /// <summary>
        /// Snapshot of a probe's serial, name and id taken when its column is added, used only for
        /// ordering columns.
        /// </summary>
        internal class ListSortInstance
        {
            public string serialNo;
            public string Name;
            public int probeID;

            public ListSortInstance(MSDataViewer.AddInViews.Standard.IProbeInformation value)
            {
                serialNo = value.SerialNumber;
                Name = value.Name;
                probeID = value.iProbeID;
            }

            /// <summary>
            /// Part of the serial before the first ':' with every non-digit removed. Example:
            /// "AB12-34:2" gives core "AB12-34" and then "1234". A serial without ':' is filtered
            /// whole.
            /// </summary>
            public string coreSerialNo
            {
                get
                {
                    var core = serialNo;
                    if (serialNo.IndexOf(":") != -1)
                    {
                        core = serialNo.Substring(0, serialNo.IndexOf(":"));
                    }
                    var result = new StringBuilder();
                    foreach (char c in core)
                    {
                        if (Char.IsNumber(c)) result.Append(c);
                    }
                    return result.ToString();
                }
            }

        }

        /// <summary>
        /// The order of steps matters. The backing object must be the DataContext before
        /// InitializeComponent so XAML bindings resolve. Probe columns are created before
        /// ApplySettings, so restored statistic columns are inserted ahead of them. The saved
        /// scroll position is loaded before the final refresh fills the cells.
        /// </summary>
        public RevisedDataWindow2(Guid guid, MSDataViewer.AddInViews.IMSDataViewersHost host, MSDataViewer.AddInViews.IMSDocument document)
        {
            _guid = guid;

            _temperatureEnabled = false;
            _humidityEnabled = false;
            _voltageEnabled = false;

            Document = document;
            // Both document events are removed again in Dispose; while subscribed, the document
            // holds a reference to this control.
            Document.ReloadDataViewer += Document_ReloadDataViewer;
            Document.ProbeAdded += Document_ProbeAdded;

            Host = host;

            DataContext = dtc = new RevisedDataWindowBackingObject(Document);
            dtc.Count = Document.GetNumberOfRows();
            GotFocus += RevisedDataWindow_GotFocus;

            // Lets a change of AutoScroll made inside the backing object be re-announced under
            // this control's "autoScroll" property.
            dtc.PropertyChanged += DtcPropertyChanged;

            // Initialize UI
            this.InitializeComponent();

            // add columns for all probes that are of a displayable type
            var probes = Document.RequestListOfProbes();
            // Only displayable probe types get a column. Each type seen switches on its Enabled
            // flag, and repeated types just set the flag again.
            foreach (var probe in probes)
            {
                if (probe.ProbeTypeClass.IsDisplayable())
                {
                    switch ((MSDataViewer.AddInViews.Standard.ProbeTypeClass)probe.ProbeTypeClass)
                    {
                        case MSDataViewer.AddInViews.Standard.ProbeTypeClass.LogTemperature:
                            TemperatureEnabled = true;
                            break;
                        case MSDataViewer.AddInViews.Standard.ProbeTypeClass.LogHumidity:
                            HumidityEnabled = true;
                            break;
                        case MSDataViewer.AddInViews.Standard.ProbeTypeClass.LogVoltage:
                            VoltageEnabled = true;
                            break;
                    }
                    // false appends the column in sorted position and records it in lsi; no rows
                    // are built here because UpdateRows runs later on load and resize.
                    AddNewReadingsColumn(probe.iProbeID, false);
                }
            }

            FormTitle = "Data Window - " + Document.FileNameTitleString;

            // Restoring settings goes through the statistic property setters, which add the
            // matching columns at the front as a side effect.
            ApplySettings(Document.GetAddInSettings(settingsGuid));

            dtc.LoadScrollPosition(); //load the last known scroll position

            dtc.ForceRefresh();
        }

        /// <summary>
        /// Parses the version-1 settings string: a version number, then auto-scroll, then the four
        /// temperature, four humidity and four voltage statistic flags in Ave, Max, Min, Span
        /// order. An empty string, an unparsable version or any other version leaves every setting
        /// unchanged.
        /// </summary>
        private void ApplySettings(string value)
        {
            if (string.IsNullOrEmpty(value)) return;
            var list = value.Split(settingsSplitCharacter);
            int version;
            if (list.Length > 0 && int.TryParse(list[0], NumberStyles.Number, CultureInfo.InvariantCulture, out version))
            {
                if (version == 1)
                {
                    // Each field that is missing or not a valid bool becomes false. A setter given
                    // false calls RemoveReadingsColumn, which does nothing when the column is
                    // absent. Each flag given true inserts its column at index 0, so the last one
                    // applied ends up leftmost (for example VoltageSpan before TemperatureAve).
                    autoScroll = ConvertToBool(list, 1, false);
                    TemperatureAve = ConvertToBool(list, 2, false);
                    TemperatureMax = ConvertToBool(list, 3, false);
                    TemperatureMin = ConvertToBool(list, 4, false);
                    TemperatureSpan = ConvertToBool(list, 5, false);
                    HumidityAve = ConvertToBool(list, 6, false);
                    HumidityMax = ConvertToBool(list, 7, false);
                    HumidityMin = ConvertToBool(list, 8, false);
                    HumiditySpan = ConvertToBool(list, 9, false);
                    VoltageAve = ConvertToBool(list, 10, false);
                    VoltageMax = ConvertToBool(list, 11, false);
                    VoltageMin = ConvertToBool(list, 12, false);
                    VoltageSpan = ConvertToBool(list, 13, false);
                }
            }
        }

        /// <summary>
        /// Writes the same field order that ApplySettings reads, led by version "1". An example
        /// with auto-scroll and only the temperature average on is
        /// "1|True|True|False|False|False|False|False|False|False|False|False|False|False". Any new
        /// field has to be appended at the end or given a new version, so older strings still
        /// parse.
        /// </summary>
        private void SaveSettings()
        {
            var sb = new StringBuilder();
            sb.Append("1");
            sb.Append(settingsSplitCharacter);
            sb.Append(autoScroll.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(TemperatureAve.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(TemperatureMax.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(TemperatureMin.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(TemperatureSpan.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(HumidityAve.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(HumidityMax.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(HumidityMin.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(HumiditySpan.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(VoltageAve.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(VoltageMax.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(VoltageMin.ToString());
            sb.Append(settingsSplitCharacter);
            sb.Append(VoltageSpan.ToString());
            Document.SetAddInSettings(settingsGuid, sb.ToString());
        }

        /// <summary>
        /// Returns the parsed bool at index part, or defaultValue when the array is too short or
        /// the text is not "true" or "false" (case-insensitive).
        /// </summary>
        private bool ConvertToBool(string[] parts, int part, bool defaultValue)
        {
            if (parts.Length > part)
            {
                if (bool.TryParse(parts[part], out bool b))
                {
                    return b;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Only the title is refreshed on a reload; columns and rows are left as they are.
        /// </summary>
        private void Document_ReloadDataViewer(object sender, MSDataViewer.AddInViews.Standard.ReloadDataViewerEventArgs e)
        {
            FormTitle = "Data Window - " + Document.FileNameTitleString;
        }

        public bool TemperatureEnabled { get => _temperatureEnabled; set { _temperatureEnabled = value; OnPropertyChanged(nameof(TemperatureEnabled)); } }
        /// <summary>
        /// Raises PropertyChanged for the named property; the handler is copied by the
        /// null-conditional invoke, so no subscriber means nothing happens.
        /// </summary>
        private void OnPropertyChanged(string value)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(value));
        }

        public bool HumidityEnabled { get => _humidityEnabled; set { _humidityEnabled = value; OnPropertyChanged(nameof(HumidityEnabled)); } }
        public bool VoltageEnabled { get => _voltageEnabled; set { _voltageEnabled = value; OnPropertyChanged(nameof(VoltageEnabled)); } }
        /// <summary>
        /// Each statistic setter stores the flag, notifies bindings, then adds or removes the
        /// matching column, even if the value did not change.
        /// </summary>
        public bool TemperatureMax { get => _temperatureMax; set { _temperatureMax = value; OnPropertyChanged(nameof(TemperatureMax)); ActionColumnChange(SpecialProbeItemIDs.TemperatureMax, value); } }
        public bool TemperatureMin { get => _temperatureMin; set { _temperatureMin = value; OnPropertyChanged(nameof(TemperatureMin)); ActionColumnChange(SpecialProbeItemIDs.TemperatureMin, value); } }
        public bool TemperatureAve { get => _temperatureAve; set { _temperatureAve = value; OnPropertyChanged(nameof(TemperatureAve)); ActionColumnChange(SpecialProbeItemIDs.TemperatureAve, value); } }
        public bool TemperatureSpan { get => _temperatureSpan; set { _temperatureSpan = value; OnPropertyChanged(nameof(TemperatureSpan)); ActionColumnChange(SpecialProbeItemIDs.TemperatureSpan, value); } }
        public bool HumidityMax { get => _humidityMax; set { _humidityMax = value; OnPropertyChanged(nameof(HumidityMax)); ActionColumnChange(SpecialProbeItemIDs.HumidityMax, value); } }
        public bool HumidityMin { get => _humidityMin; set { _humidityMin = value; OnPropertyChanged(nameof(HumidityMin)); ActionColumnChange(SpecialProbeItemIDs.HumidityMin, value); } }
        public bool HumidityAve { get => _humidityAve; set { _humidityAve = value; OnPropertyChanged(nameof(HumidityAve)); ActionColumnChange(SpecialProbeItemIDs.HumidityAve, value); } }
        public bool HumiditySpan { get => _humiditySpan; set { _humiditySpan = value; OnPropertyChanged(nameof(HumiditySpan)); ActionColumnChange(SpecialProbeItemIDs.HumiditySpan, value); } }
        public bool VoltageMax { get => _voltageMax; set { _voltageMax = value; OnPropertyChanged(nameof(VoltageMax)); ActionColumnChange(SpecialProbeItemIDs.VoltageMax, value); } }
        public bool VoltageMin { get => _voltageMin; set { _voltageMin = value; OnPropertyChanged(nameof(VoltageMin)); ActionColumnChange(SpecialProbeItemIDs.VoltageMin, value); } }
        public bool VoltageAve { get => _voltageAve; set { _voltageAve = value; OnPropertyChanged(nameof(VoltageAve)); ActionColumnChange(SpecialProbeItemIDs.VoltageAve, value); } }
        public bool VoltageSpan { get => _voltageSpan; set { _voltageSpan = value; OnPropertyChanged(nameof(VoltageSpan)); ActionColumnChange(SpecialProbeItemIDs.VoltageSpan, value); } }

        /// <summary>
        /// Asks the backing object to scroll to the given log; it does nothing if the DataContext
        /// is no longer a backing object.
        /// </summary>
        internal void JumpToLogNo(int key)
        {
            var dataContext = DataContext as RevisedDataWindowBackingObject;
            dataContext?.ScrollToStartOgLogNo(key);
        }

        /// <summary>
        /// Only AutoScroll is relayed; assigning autoScroll writes the value back to the backing
        /// object and raises this control's "autoScroll" notification.
        /// </summary>
        private void DtcPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RevisedDataWindowBackingObject.AutoScroll))
            {
                autoScroll = dtc.AutoScroll;
            }
        }

        /// <summary>
        /// Queues the column work on the dispatcher that owns MainReadings with BeginInvoke, so it
        /// runs asynchronously there and not inside the document's event call.
        /// </summary>
        private void Document_ProbeAdded(object sender, MSDataViewer.AddInViews.Standard.ProbeInformationEventArgs e)
        {
            this.MainReadings.Dispatcher.BeginInvoke(new Action<object, MSDataViewer.AddInViews.Standard.ProbeInformationEventArgs>(ProbeAddedToDocument), sender, e);
        }

        /// <summary>
        /// Ignores probes whose type is not displayable. It adds a sorted column only if no
        /// StackPanel is already tagged with the probe id, then rebuilds rows so the new column
        /// gets cells at the current height.
        /// </summary>
        private void ProbeAddedToDocument(object sender, MSDataViewer.AddInViews.Standard.ProbeInformationEventArgs e)
        {
            var found = false;
            var probe = Document.RequestProbeInformation(e.probeID);
            if (probe.ProbeTypeClass.IsDisplayable() == false) return;
            foreach (object item in MainReadings.Children)
            {
                StackPanel stackPanel = item as StackPanel;
                if (stackPanel?.Tag is int && (int)stackPanel.Tag == e.probeID)
                {
                    found = true;
                }
            }
            if (found == false)
            {
                this.AddNewReadingsColumn(e.probeID, false);
                UpdateRows(this.ActualHeight);
            }
        }

        /// <summary>
        /// Creates an empty column panel tagged with the probe id. When atFront is true it goes at
        /// index 0 and is not recorded in lsi. Otherwise the probe is added to lsi, lsi is
        /// re-sorted and the panel is inserted at the probe's index in the sorted list. The panel
        /// gets no cells here; a later UpdateRows fills it.
        /// </summary>
        private void AddNewReadingsColumn(int probeID, bool atFront)
        {
            //ok this is a little more involved than i hoped
            //first check if the column already exists

            foreach (object item in MainReadings.Children)
            {
                StackPanel stackPanel = item as StackPanel;
                // The Tag check makes a second call for the same id do nothing, so callers need
                // not test for an existing column first.
                if (stackPanel?.Tag is int && (int)stackPanel.Tag == probeID)
                {
                    return; //column already exists
                }
            }
            //column doesn't exist, add it
            string name = "Probe";

            // A minus sign is not allowed in a WPF element Name, so id -3 gives the name
            // "Probeminus3" and id 7 gives "Probe7".
            int absProbeID = probeID;
            if (absProbeID < 0)
            {
                absProbeID *= -1;
                name += "minus";
            }
            name += absProbeID.ToString();

            StackPanel sp = new StackPanel()
            {
                Orientation = Orientation.Vertical,
                Width = 120,
                Name = name,
                Tag = probeID
            };
            // The probe information is requested even for atFront columns, though only the sorted
            // path keeps it.
            ListSortInstance lsInfo = new ListSortInstance(Document.RequestProbeInformation(probeID));
            if (atFront)
            {
                MainReadings.Children.Insert(0, sp);
                return;
            }
            lsi.Add(lsInfo);

            try
            {
                lsi.Sort(new Sorter());
            }
            catch (Exception)
            {

            }

            //so now work out where we put the new panel into the sort
            for (int i = 0; i < lsi.Count; i++)
            {
                if (lsi[i].probeID == probeID)
                {
                    MainReadings.Children.Insert(i, sp);
                }
            }
        }

        public int GetOrder(int probeID)
        {
            return 0;
        }

        /// <summary>
        /// Reads and writes the flag on the backing object directly, so this control and the
        /// backing object never hold separate values.
        /// </summary>
        public bool autoScroll { get { return dtc.AutoScroll; } set { dtc.AutoScroll = value; OnPropertyChanged("autoScroll"); } }

        /// <summary>
        /// true adds the statistic column at the front and rebuilds rows so it gets cells at once;
        /// false removes the column, which needs no rebuild.
        /// </summary>
        private void ActionColumnChange(SpecialProbeItemIDs value, bool Adding)
        {
            if (Adding == true)
            {
                AddNewReadingsColumn((int)value, true);
                UpdateRows(this.ActualHeight);
            }
            else
            {
                RemoveReadingsColumn((int)value);
            }
        }

        /// <summary>
        /// Removes the first panel tagged with the id. It returns right away, so the Children
        /// collection is not changed while the loop goes on, and an absent id is a no-op.
        /// </summary>
        private void RemoveReadingsColumn(int value)
        {
            foreach (object item in MainReadings.Children)
            {
                StackPanel stackPanel = item as StackPanel;
                if (stackPanel?.Tag is int && (int)stackPanel.Tag == value)
                {
                    MainReadings.Children.Remove(stackPanel);
                    return;
                }
            }
        }

        /// <summary>
        /// Built from the document title in the constructor and on reload; it also names the print
        /// job.
        /// </summary>
        public string FormTitle
        {
            get { return formTitle; }
            set { formTitle = value; OnPropertyChanged("FormTitle"); }
        }

        /// <summary>
        /// GotFocus is a routed event that bubbles, so focus moving to any child also recomputes
        /// the rows from the current height.
        /// </summary>
        private void RevisedDataWindow_GotFocus(object sender, RoutedEventArgs e)
        {
            dtc.VisibleRows = (int)(this.ActualHeight / 20);
            UpdateRows(this.ActualHeight);
        }

        /// <summary>
        /// Each row is 20 units high, and two rows' worth are taken off the fitted count. Example:
        /// height 310 gives 15.5 - 2 = 13.5, so VisibleRows becomes 13 while the loops below build
        /// cells until each column has 14, because a count is compared with the fractional value.
        /// Below 2 rows the cells are left unchanged. Child 0 of every column is a header, and
        /// child n binds to row n.
        /// </summary>
        private void UpdateRows(double height)
        {
            var rows = height / 20;
            rows = rows - 2;
            dtc.VisibleRows = (int)rows;
            // VisibleRows is set before this check, so the backing object gets the smaller count
            // even when the cells are left as they are.
            if (rows < 2) return;

            // Extra cells are trimmed from the end, so the header at index 0 survives any shrink
            // that keeps at least one row.
            while (DateTimeGrid.Children.Count > rows)
            {
                DateTimeGrid.Children.RemoveAt(DateTimeGrid.Children.Count - 1);
            }
            while (DateTimeGrid.Children.Count < rows)
            {
                if (DateTimeGrid.Children.Count == 0)
                {
                    GridViewColumnHeader header = new GridViewColumnHeader()
                    {
                        Width = 150,
                        Height = 20,
                        Foreground = Brushes.Black,
                        Tag = DateTimeGrid,
                        Name = DateTimeGridHeader
                    };
                    header.SizeChanged += DoNotAllowSizeChanges;
                    // The binding path calls the backing object's indexer with row index, column
                    // id and field name; for the date-time column the column id is 0.
                    Binding bindHeader = new Binding("[" + DateTimeGrid.Children.Count.ToString() + ",0,text]");
                    header.SetBinding(GridViewColumnHeader.ContentProperty, bindHeader);

                    Border border = new Border()
                    {
                        Height = 20,
                        ClipToBounds = true,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };
                    border.BorderBrush = Brushes.LightGray;
                    border.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                    border.Child = header;
                    DateTimeGrid.Children.Add(border);
                }
                else
                {
                    TextBlock tb = new TextBlock()
                    {
                        ClipToBounds = true,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        TextAlignment = TextAlignment.Center,
                        Padding = new Thickness(0, 5, 0, 0)
                    };

                    // The same row index feeds all three bindings, so a cell's text, colour and
                    // border always come from the same row.
                    Binding bindText = new Binding("[" + DateTimeGrid.Children.Count.ToString() + ",0,text]");
                    tb.SetBinding(TextBlock.TextProperty, bindText);

                    Binding bindColour = new Binding("[" + DateTimeGrid.Children.Count.ToString() + ",0,backColour]");
                    tb.SetBinding(TextBlock.ForegroundProperty, bindColour);

                    Border border = new Border()
                    {
                        Height = 20,
                        ClipToBounds = true,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };
                    border.BorderBrush = Brushes.LightGray;
                    Binding bindBorder = new Binding("[" + DateTimeGrid.Children.Count.ToString() + ",0,border]");
                    border.SetBinding(Border.BorderThicknessProperty, bindBorder);
                    border.Child = tb;

                    DateTimeGrid.Children.Add(border);
                }
            }

            while (NumberGrid.Children.Count > rows)
            {
                NumberGrid.Children.RemoveAt(NumberGrid.Children.Count - 1);
            }
            while (NumberGrid.Children.Count < rows)
            {
                if (NumberGrid.Children.Count == 0)
                {
                    GridViewColumnHeader header = new GridViewColumnHeader()
                    {
                        Width = 50,
                        Height = 20,
                        Foreground = Brushes.Black,
                        Tag = NumberGrid,
                        Name = NumberGridHeader
                    };
                    header.SizeChanged += DoNotAllowSizeChanges;
                    // The row-number column uses column id -25, which is outside the range of the
                    // statistic ids.
                    Binding bindHeader = new Binding("[" + NumberGrid.Children.Count.ToString() + ",-25,text]");
                    header.SetBinding(GridViewColumnHeader.ContentProperty, bindHeader);

                    Border border = new Border()
                    {
                        Height = 20,
                        ClipToBounds = true,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };
                    border.BorderBrush = Brushes.LightGray;
                    border.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                    border.Child = header;
                    NumberGrid.Children.Add(border);
                }
                else
                {
                    TextBlock tb = new TextBlock()
                    {
                        ClipToBounds = true,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        TextAlignment = TextAlignment.Center,
                        Padding = new Thickness(0, 5, 0, 0)
                    };

                    Binding bindText = new Binding("[" + NumberGrid.Children.Count.ToString() + ",-25,text]");
                    tb.SetBinding(TextBlock.TextProperty, bindText);

                    Binding bindColour = new Binding("[" + NumberGrid.Children.Count.ToString() + ",-25,backColour]");
                    tb.SetBinding(TextBlock.ForegroundProperty, bindColour);

                    Border border = new Border()
                    {
                        Height = 20,
                        ClipToBounds = true,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };
                    border.BorderBrush = Brushes.LightGray;
                    Binding bindBorder = new Binding("[" + NumberGrid.Children.Count.ToString() + ",0,border]");
                    border.SetBinding(Border.BorderThicknessProperty, bindBorder);
                    border.Child = tb;

                    NumberGrid.Children.Add(border);
                }
            }

            // Probe and statistic columns are sized the same way. Non-StackPanel children are
            // skipped, and each column's id comes from its Tag.
            foreach (object item in MainReadings.Children)
            {
                StackPanel stackPanel = item as StackPanel;
                if (stackPanel == null) continue;
                while (stackPanel.Children.Count > rows)
                {
                    stackPanel.Children.RemoveAt(stackPanel.Children.Count - 1);
                }
                while (stackPanel.Children.Count < rows)
                {
                    if (stackPanel.Children.Count == 0)
                    {
                        GridViewColumnHeader header = new GridViewColumnHeader()
                        {
                            Width = 120,
                            Height = 20,
                            MinWidth = 80,
                            Foreground = Brushes.Black,
                            Tag = stackPanel
                        };
                        // Unlike the fixed columns, a probe header can be resized; its handler
                        // copies the new width onto its panel so the cells follow, with MinWidth
                        // keeping it at 80 or wider.
                        header.SizeChanged += tb_SizeChanged;
                        int id = (int)stackPanel.Tag;
                        // Example: the header of probe 5 binds "[0,5,text]", and the cell in row 3
                        // of that column binds "[3,5,text]".
                        Binding bindHeader = new Binding("[" + stackPanel.Children.Count.ToString() + "," + id.ToString() + ",text]");
                        header.SetBinding(GridViewColumnHeader.ContentProperty, bindHeader);

                        Border border = new Border()
                        {
                            Height = 20,
                            ClipToBounds = true,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch
                        };
                        border.BorderBrush = Brushes.LightGray;
                        border.BorderThickness = new Thickness(0, 0, 0.5, 0.5);
                        border.Child = header;

                        stackPanel.Children.Add(border);
                    }
                    else
                    {
                        TextBlock tb = new TextBlock()
                        {
                            ClipToBounds = true,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                            TextAlignment = TextAlignment.Center,
                            Padding = new Thickness(0, 5, 0, 0)
                        };

                        int id = (int)stackPanel.Tag;
                        Binding bindText = new Binding("[" + stackPanel.Children.Count.ToString() + "," + id.ToString() + ",text]");
                        tb.SetBinding(TextBlock.TextProperty, bindText);

                        Binding bindColour = new Binding("[" + stackPanel.Children.Count.ToString() + "," + id.ToString() + ",backColour]");
                        tb.SetBinding(TextBlock.ForegroundProperty, bindColour);

                        Border border = new Border()
                        {
                            Height = 20,
                            ClipToBounds = true,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch
                        };
                        border.BorderBrush = Brushes.LightGray;
                        Binding bindBorder = new Binding("[" + stackPanel.Children.Count.ToString() + "," + id.ToString() + ",border]");
                        border.SetBinding(Border.BorderThicknessProperty, bindBorder);
                        border.Child = tb;

                        stackPanel.Children.Add(border);
                    }
                }
            }
        }

        /// <summary>
        /// Re-entry guard for positionScrollbar_ValueChanged.
        /// </summary>
        bool isResettingSize = false;

        /// <summary>
        /// Height changes are ignored. Any width change is pushed back to the fixed width for the
        /// header's Name: 50 for the row-number header, 150 for the date-time header and 120 for
        /// any other header.
        /// </summary>
        private void DoNotAllowSizeChanges(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
                return;

            GridViewColumnHeader gvch = sender as GridViewColumnHeader;
            if (gvch != null)
            {
                switch (gvch.Name)
                {
                    case NumberGridHeader:
                        gvch.Width = 50;
                        break;
                    case DateTimeGridHeader:
                        gvch.Width = 150;
                        break;
                    default:
                        gvch.Width = 120;
                        break;
                }
            }
        }

        /// <summary>
        /// The header's Tag is its column panel; the panel takes the header's new width unless the
        /// panel's name is "NumberGrid" or "DateTimeGrid", whose widths are fixed at 50 and 150.
        /// </summary>
        private void tb_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            GridViewColumnHeader tb = sender as GridViewColumnHeader;
            if (tb != null)
            {
                StackPanel sp = tb.Tag as StackPanel;
                if (sp != null)
                {
                    switch (sp.Name)
                    {
                        case "NumberGrid":
                            sp.Width = 50;
                            break;
                        case "DateTimeGrid":
                            sp.Width = 150;
                            break;
                        default:
                            sp.Width = e.NewSize.Width;
                            break;
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Moves one row per wheel event, whatever the size of Delta. Wheel up goes back and stops
        /// at 0; wheel down goes forward while Position is below Count.
        /// </summary>
        private void Window_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                if (dtc.Position > 0)
                {
                    dtc.Position--;
                }
            }
            else
            {
                if (dtc.Position < dtc.Count)
                {
                    dtc.Position++;
                }
            }
        }

        /// <summary>
        /// Rebuilds cells from the new height reported by the event and not from ActualHeight.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateRows(e.NewSize.Height);
        }

        internal void ForceRefresh()
        {
            dtc.ForceRefresh();
        }

        /// <summary>
        /// Settings are saved before the handlers are removed, and the document must still be
        /// usable at this point.
        /// </summary>
        public void Dispose()
        {
            SaveSettings();
            Document.ReloadDataViewer -= Document_ReloadDataViewer;
            Document.ProbeAdded -= Document_ProbeAdded;
        }

        /// <summary>
        /// Prints from a separate backing object so pagination does not move the on-screen scroll
        /// position, and the using block disposes it on every path. Nothing is printed if the
        /// dialog is cancelled or the document has no rows. Any exception from building or printing
        /// is reported as a paper-size problem, naming letter paper for a North American audience
        /// and A4 otherwise.
        /// </summary>
        public void Print()
        {
            var pd = new PrintDialog();

            using (var tempdtc = new RevisedDataWindowBackingObject(Document))
            {
                if (pd.ShowDialog() == true)
                {
                    tempdtc.Count = Document.GetNumberOfRows();
                    if (tempdtc.Count > 0)
                    {
                        try
                        {
                            var document = new RevisedDataWindowPaginator(tempdtc, this, new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight));
                            pd.PrintDocument(document, FormTitle);
                        }
                        catch
                        {
                            if (Host is TORLANOR.ThermaDataStudio.Help.ITellYouWhichTargetAudience hostInfo && hostInfo.GetTargetAudience() == TORLANOR.ThermaDataStudio.Help.TargetAudience.NorthAmerica)
                            {
                                System.Windows.Forms.MessageBox.Show("The chosen printer doesn't support letter paper, check your chosen printer");
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("The chosen printer doesn't support A4 paper, check your chosen printer");
                            }
                            return;
                        }
                    }
                }
            }
        }

         /// <summary>
         /// A PrintDialog is created but never shown, so the page size comes from the default
         /// printer's printable area. A false result from PrintHelper.PrintPreview shows the same
         /// regional paper message.
         /// </summary>
         internal void PrintPreview()
        {
            var pd = new PrintDialog();

            using (var tempdtc = new RevisedDataWindowBackingObject(Document))
            {
                tempdtc.Count = Document.GetNumberOfRows();
                if (tempdtc.Count > 0)
                {
                    var document = new RevisedDataWindowPaginator(tempdtc, this, new Size(pd.PrintableAreaWidth, pd.PrintableAreaHeight));
                    if (!PrintHelper.PrintPreview(document, Host as TORLANOR.ThermaDataStudio.Help.ITellYouWhichTargetAudience))
                    {
                        if (Host is TORLANOR.ThermaDataStudio.Help.ITellYouWhichTargetAudience hostInfo && hostInfo.GetTargetAudience() == TORLANOR.ThermaDataStudio.Help.TargetAudience.NorthAmerica)
                        {
                            System.Windows.Forms.MessageBox.Show("The default printer doesn't support letter paper, check your default printer");
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("The default printer doesn't support A4 paper, check your default printer");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When scrollbar marks exist, rows are first built at a slightly taller height and then
        /// rebuilt at the real one. Example: height 400 gives 18 rows, while 405 gives 18.25, so a
        /// 19th cell is built and then trimmed on the second call.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var rbo = this.DataContext as RevisedDataWindowBackingObject;
            if (rbo != null)
            {
                if (rbo.ScrollbarMarks != null)
                    UpdateRows(this.ActualHeight + 5); //this little bump seems to be required for some reason
            }

            UpdateRows(this.ActualHeight);
        }

        /// <summary>
        /// Snaps the scrollbar to whole rows, with midpoints rounded away from zero (12.5 becomes
        /// 13, 12.4 becomes 12). Setting Value raises this event again, and the flag turns that
        /// nested call into a no-op.
        /// </summary>
        private void positionScrollbar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!isResettingSize)
            {
                isResettingSize = true;
                positionScrollbar.Value = Math.Round(e.NewValue, 0, MidpointRounding.AwayFromZero);
                ForceRefresh();
                isResettingSize = false;
            }
        }

        /// <summary>
        /// Clicking a rectangle whose DataContext is a log-start marker scrolls the grid to that
        /// marker's row; clicks on anything else are ignored.
        /// </summary>
        private void elp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Rectangle rect = e.Source as Rectangle;
            if (rect != null)
            {
                var temp = rect.DataContext as TORLANOR.ThermaDataStudio.DataWindow.DisplayLogStartItem;
                if (temp != null)
                {
                    var dataContext = this.DataContext as RevisedDataWindowBackingObject;
                    dataContext?.ScrollToRow(temp.Position);
                }
            }
        }
    }
}
