/*
 * Shows a data grid with one EmailFilterItem per probe the host reports, leaving out profile
 * probes. Four tri-state "select all" values cover entering and leaving the high and low limits.
 * Items live both in an observable list for binding and in a dictionary keyed by serial number, so
 * a reload adds only unseen probes and refreshes known ones. A change on any row recounts its
 * flags and updates the matching select-all value. Setting a select-all value pushes it onto every
 * row while a flag suppresses that recount. Saving commits any pending grid edit and then asks
 * each row to save itself; it also runs when the control unloads.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TORLANOR.ThermaDataStudio.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Microsoft.Win32;
using MSDataViewer.AddInViews;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    /// <summary>
    /// Interaction logic for EmailFilters.xaml
    /// </summary>
    public partial class EmailFilters : System.Windows.Controls.UserControl, ISaveable, INotifyPropertyChanged
    {
        /// <summary>
        /// Maps serial number to row. It is used to skip duplicate serials from the host and to
        /// find existing rows on reload; every entry here is also in items.
        /// </summary>
        private ConcurrentDictionary<string, EmailFilterItem> snLookup = new ConcurrentDictionary<string, EmailFilterItem>();
        private ObservableCollection<EmailFilterItem> items = new ObservableCollection<EmailFilterItem>();
        private ObservableCollection<TimeSpan> timeSpanItems = new ObservableCollection<TimeSpan>();
        private IAlertViewerHost theHost = null;
        /// <summary>
        /// True while a select-all setter writes to the rows, so the PropertyChanged raised by each
        /// write does not recount and reassign the select-all values mid-loop.
        /// </summary>
        private bool IgnoreFIPropertyChanged;

        #region Fields & Properties

        public EmailFilters(IAlertViewerHost host, EmailAlertsDataSource theAddIn)
        {
            theHost = host;
            _theAddIn = theAddIn;
            ObservableCollection<TimeSpan> timeSpanItems = new ObservableCollection<TimeSpan>();
            // Delay choices from zero up to 45 minutes, published to the grid through
            // TimeSpanItemsZ.
            timeSpanItems.Add(TimeSpan.FromSeconds(0));
            timeSpanItems.Add(TimeSpan.FromSeconds(30));
            timeSpanItems.Add(TimeSpan.FromMinutes(1));
            timeSpanItems.Add(TimeSpan.FromMinutes(2));
            timeSpanItems.Add(TimeSpan.FromMinutes(5));
            timeSpanItems.Add(TimeSpan.FromMinutes(10));
            timeSpanItems.Add(TimeSpan.FromMinutes(15));
            timeSpanItems.Add(TimeSpan.FromMinutes(30));
            timeSpanItems.Add(TimeSpan.FromMinutes(45));
            SetValue(TimeSpanItemsZProperty, timeSpanItems);
            InitializeComponent();
            foreach (var probeInformation in host.RequestListOfProbes())
            {
                // Profile probes are excluded, and a serial number already seen is skipped, so a
                // host list with repeats yields one row per serial.
                if (probeInformation.ProbeTypeClass != (int)ProbeTypeClass.ProfileProbe && !snLookup.ContainsKey(probeInformation.SerialNumber))//The Temperature profile probe should not be emailed
                {
                    var filterItem = new EmailFilterItem(probeInformation.SerialNumber, probeInformation.ProbeType.TypeName, probeInformation.Name);
                    // Subscribing lets a checkbox change on any row refresh the select-all states.
                    filterItem.PropertyChanged += Fi_PropertyChanged;
                    items.Add(filterItem);
                    snLookup[probeInformation.SerialNumber] = filterItem;
                }
                //else do not add to collection
            }
        }

        private void Fi_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(IgnoreFIPropertyChanged)
                return;
            // Counts how many rows have each flag set, then turns each count into a tri-state
            // select-all value via CheckCounts.
            int ehlCount = 0;
            int lhlCount = 0;
            int ellCount = 0;
            int lllCount = 0;
            foreach (var filterItem in items)
            {
              if(filterItem.EnterHighLimit)
                  ehlCount++;
              if(filterItem.EnterLowLimit)
                  ellCount++;
              if(filterItem.LeaveHighLimit)
                  lhlCount++;
              if(filterItem.LeaveLowLimit)
                  lllCount++;
            }
            AllSelectedEHL = CheckCounts(ehlCount, items.Count);
            AllSelectedELL = CheckCounts(ellCount, items.Count);
            AllSelectedLHL = CheckCounts(lhlCount, items.Count);
            AllSelectedLLL = CheckCounts(lllCount, items.Count);
        }

        /// <summary>
        /// Maps a count to a header state: none selected gives false, all selected gives true, and
        /// some selected gives null (indeterminate). With 3 rows, counts of 0, 2 and 3 give false,
        /// null and true. With no rows the count is 0, so the result is false.
        /// </summary>
        private bool? CheckCounts(int count, int itemsCount)
        {
            if(count > 0)
            {
                if(count == itemsCount)
                    return true;
                return null;
            }
            return false;
        }

        /// <summary>
        /// Each get creates a new read-only wrapper: callers cannot add or remove rows but see
        /// changes made here.
        /// </summary>
        public ReadOnlyObservableCollection<EmailFilterItem> Items => new ReadOnlyObservableCollection<EmailFilterItem>(items);

        public Color GradientColour
        {
            get
            {
                if (theHost == null)
                    return Colors.White;

                return theHost.GetOptionsGradientColour().ConvertToColor();
            }
        }
        private RegistryKey GetCacheRegistry()
        {
            return Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Email\Filters");
        }

        /// <summary>
        /// On the first read while the field list is empty, fills it with options from 30 seconds
        /// to 30 minutes, then returns a read-only view of it.
        /// </summary>
        public IEnumerable TimeSpanItems
        {
            get
            {
                if (timeSpanItems.Count == 0)
                {
                    timeSpanItems.Add(TimeSpan.FromSeconds(30));
                    timeSpanItems.Add(TimeSpan.FromMinutes(1));
                    timeSpanItems.Add(TimeSpan.FromMinutes(2));
                    timeSpanItems.Add(TimeSpan.FromMinutes(5));
                    timeSpanItems.Add(TimeSpan.FromMinutes(10));
                    timeSpanItems.Add(TimeSpan.FromMinutes(15));
                    timeSpanItems.Add(TimeSpan.FromMinutes(30));
                }
                return new ReadOnlyObservableCollection<TimeSpan>(timeSpanItems);
            }
        }

        private bool? _allSelectedEhl;
        /// <summary>
        /// The setter raises its own change first. When the value is true or false it copies that
        /// value to every row's EnterHighLimit; null, the indeterminate state set by the recount,
        /// leaves the rows unchanged.
        /// </summary>
        public bool? AllSelectedEHL
        {
            get { return _allSelectedEhl; }
            set
            {
                _allSelectedEhl = value;
                OnPropertyChanged();
                // Suppresses the per-row recount so these writes do not feed back into the
                // select-all values; it is reset after the loop.
                IgnoreFIPropertyChanged = true;
                if(value.HasValue)
                    foreach (var emailFilterItem in items)
                    {
                        emailFilterItem.EnterHighLimit = value.Value;
                    }
                IgnoreFIPropertyChanged = false;
            }
        }
        private bool? _allSelectedLhl;
        /// <summary>
        /// Same pattern as AllSelectedEHL, applied to each row's LeaveHighLimit.
        /// </summary>
        public bool? AllSelectedLHL
        {
            get { return _allSelectedLhl; }
            set
            {
                _allSelectedLhl = value;
                OnPropertyChanged();
                IgnoreFIPropertyChanged = true;
                if (value.HasValue)
                    foreach (var emailFilterItem in items)
                    {
                        emailFilterItem.LeaveHighLimit = value.Value;
                    }
                IgnoreFIPropertyChanged = false;
            }
        }
        private bool? _allSelectedEll;
        /// <summary>
        /// Same pattern as AllSelectedEHL, applied to each row's EnterLowLimit.
        /// </summary>
        public bool? AllSelectedELL
        {
            get { return _allSelectedEll; }
            set
            {
                _allSelectedEll = value;
                OnPropertyChanged();
                IgnoreFIPropertyChanged = true;
                if (value.HasValue)
                    foreach (var emailFilterItem in items)
                    {
                        emailFilterItem.EnterLowLimit = value.Value;
                    }
                IgnoreFIPropertyChanged = false;
            }
        }
        private bool? _allSelectedLll;
        /// <summary>
        /// Same pattern as AllSelectedEHL, applied to each row's LeaveLowLimit.
        /// </summary>
        public bool? AllSelectedLLL
        {
            get { return _allSelectedLll; }
            set
            {
                _allSelectedLll = value;
                OnPropertyChanged();
                IgnoreFIPropertyChanged = true;
                if (value.HasValue)
                    foreach (var emailFilterItem in items)
                    {
                        emailFilterItem.LeaveLowLimit = value.Value;
                    }
                IgnoreFIPropertyChanged = false;
            }
        }

        /// <summary>
        /// Holds the delay choices set by the constructor; the default is null until then.
        /// </summary>
        public static readonly DependencyProperty TimeSpanItemsZProperty =
            DependencyProperty.Register("TimeSpanItemsZ", typeof(IEnumerable), typeof(EmailFilters), new PropertyMetadata(null));

        public ObservableCollection<TimeSpan> TimeSpanItemsZ
        {
            get { return (ObservableCollection<TimeSpan>) GetValue(TimeSpanItemsZProperty); }
            set { SetValue(TimeSpanItemsZProperty, value); }
        }

        #endregion
        #region ISaveable Members

        public void SaveChanges()
        {
            //The last of the DataGrid has not been saved so there may be events waiting to fire
            dataGrid1.CommitEdit();
            // Rows save only after the commit, so a value still being edited in the grid is
            // included.
            foreach (EmailFilterItem emailFilterItem in items)
            {
                emailFilterItem.Save();
            }
        }

        private void WholeUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloading also saves, so leaving the view without an explicit Save still keeps the
            // grid's values.
            SaveChanges();
        }

        private readonly EmailAlertsDataSource _theAddIn;

        private void WholeUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The heading text depends on whether the control sits inside an EmailSettingsHostForm
            // window.
            EmailSettingsHostForm hostWindow = Window.GetWindow(this) as EmailSettingsHostForm;
            if (hostWindow != null) 
                TopOptionBox.Text = "Alarm Filters";
            else 
                TopOptionBox.Text = "Choose Alarms to Send Email";

            // Repeats the constructor's scan: rows for known serials are refreshed through
            // UpdateFromRegistry, and new serials get a row. Rows for probes the host no longer
            // lists are left in place.
            foreach (IProbeInformation probeInformation in theHost.RequestListOfProbes())
            {
                if(probeInformation.ProbeTypeClass != (int)ProbeTypeClass.ProfileProbe)//The Temperature profile probe should not be emailed
                {
                    EmailFilterItem filterItem;
                    if (snLookup.TryGetValue(probeInformation.SerialNumber, out filterItem))
                    {
                        filterItem.UpdateFromRegistry();
                    }
                    else
                    {
                        filterItem = new EmailFilterItem(probeInformation.SerialNumber, probeInformation.ProbeType.TypeName, probeInformation.Name);
                        filterItem.PropertyChanged += Fi_PropertyChanged;
                        items.Add(filterItem);
                        snLookup[probeInformation.SerialNumber] = filterItem;
                    }
                }
                //else do not add to collection
            }
            // Same recount as Fi_PropertyChanged, run once after the refresh so the headers match
            // the reloaded rows.
            int ehlCount = 0; int lhlCount = 0; int ellCount = 0; int lllCount = 0;
            foreach (var filterItem in items)
            {
                if (filterItem.EnterHighLimit)
                    ehlCount++;
                if (filterItem.EnterLowLimit)
                    ellCount++;
                if (filterItem.LeaveHighLimit)
                    lhlCount++;
                if (filterItem.LeaveLowLimit)
                    lllCount++;
            }
            AllSelectedEHL = CheckCounts(ehlCount, items.Count);
            AllSelectedELL = CheckCounts(ellCount, items.Count);
            AllSelectedLHL = CheckCounts(lhlCount, items.Count);
            AllSelectedLLL = CheckCounts(lllCount, items.Count);
        }

        private void DataGrid1_OnBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Only edits in the Delay column are checked; a row whose delay display is disabled
            // cannot be edited there.
            if (e.Column.DisplayIndex == Delay.DisplayIndex)
            {
                EmailFilterItem efi = e.Row.DataContext as EmailFilterItem;
                if (efi != null )
                {
                    if (efi.DisplayDelayDisabled)
                    {
                        e.Cancel = true;
                    }
                    if(e.Column.Header.ToString().Contains("Delay") == false && efi.IsManagedByAutoArchive)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// ISaveable entry point; it does the same work as SaveChanges.
        /// </summary>
        public void Save()
        {
            SaveChanges();
        }


        /// <summary>
        /// Always false: changes are written on Save or on unload, not tracked.
        /// </summary>
        public bool HasPendingChanges => false;

        #endregion ISaveable Members
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each select-all setter raises
        /// a notification under its own name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged Members

        
    }
}
