/*
 * Lets the user view and edit default logger settings. These are kept per logger type code and per
 * named application, under two registry roots in the current user hive. Initialise loads the
 * application entries from the registry and builds the logger-type list, and Settings exposes one
 * of the two lists depending on _isAppSettings. Selecting a setting pushes it into the embedded
 * commonSettingUpLogger editor, whose SettingChanged event enables or disables saving. Save copies
 * the editor's values back into the selected object and writes them as strings under a subkey
 * named by title or type code. GetSettingFromRegistry and the ObjectTo helpers read those strings
 * back, with a fallback for each value.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using Microsoft.Win32;
using MSDataSource.AddInViews;
using PSTaskDialog;
using ThermaDataLoggerAddIn.Properties;

namespace ThermaDataLoggerAddIn
{
    /// <summary>
    /// Interaction logic for DefaultSettings.xaml
    /// </summary>
    public partial class DefaultSettings :
        System.Windows.Controls.UserControl,
        System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Holds one entry per logger type code, rebuilt by Initialise. It is readonly and only
        /// cleared and refilled, so a binding to Settings keeps pointing at the same collection
        /// instance.
        /// </summary>
        private readonly ObservableCollection<LoggerSettings> _loggerTypeSettings = new ObservableCollection<LoggerSettings>();
        /// <summary>
        /// Holds one entry per application subkey found in the registry. Like the logger-type list,
        /// it is cleared and refilled in place rather than replaced.
        /// </summary>
        private readonly ObservableCollection<LoggerSettings> _appSettings = new ObservableCollection<LoggerSettings>();

        /// <summary>
        /// Used only by GradientColour. It may be null, in which case a fallback colour is
        /// returned.
        /// </summary>
        private readonly IMSDataSourceHost _host;

        /// <summary>
        /// Passed to the editor every time it is initialised with a setting.
        /// </summary>
        private readonly ReadingFormat _readingFormat;

        private DefaultSettigsOptions _defaultSettingsOptions;

        /// <summary>
        /// Chooses which list Settings returns and which registry root SaveButton_Click writes to.
        /// It is set from the options here and switched by the two radio-button handlers.
        /// </summary>
        private bool _isAppSettings;

        /// <summary>
        /// Backing field read directly by the button handlers. Delete and Save return early when it
        /// is null, but Reset does not check it.
        /// </summary>
        private LoggerSettings _selectedSetting;

        private bool _isSaveButtonEnabled;

        /// <summary>
        /// Picks the starting layout. All shows the header and both radio buttons. User hides them
        /// and starts on the logger-type list. Application hides them and starts on the application
        /// list, with add and delete enabled.
        /// </summary>
        public enum DefaultSettigsOptions
        {
            All,
            User,
            Application,
        }

        public DefaultSettings(IMSDataSourceHost host, ReadingFormat readingFormat, DefaultSettigsOptions defaultSettingsOptions)
        {
            _host = host;
            _readingFormat = readingFormat;
            _defaultSettingsOptions = defaultSettingsOptions;

            // Only Application mode starts in application mode. All and User both begin on the
            // logger-type list.
            _isAppSettings = _defaultSettingsOptions == DefaultSettigsOptions.Application;
            
            InitializeComponent();
            
            // From here on, every edit in the editor re-evaluates whether the save button is
            // enabled.
            commonSettingUpLogger.SettingChanged += commonSettingUpLogger_SettingChanged;

            switch (_defaultSettingsOptions)
            {
                case DefaultSettigsOptions.All:
                    // In All mode the user switches lists with the radio buttons; checking the
                    // logger-type button makes that list the starting view.
                    loggerTypeRadioButton.IsChecked = true;
                    break;
                case DefaultSettigsOptions.User:
                    headerTextBlock.Visibility = Visibility.Collapsed;
                    loggerTypeRadioButton.Visibility = Visibility.Collapsed;
                    applicationRadioButton.Visibility = Visibility.Collapsed;
                    addApplicatonButton.Visibility = Visibility.Collapsed;
                    resetToFactoryDefaultsButton.IsEnabled = true;
                    break;

                case DefaultSettigsOptions.Application:
                    headerTextBlock.Visibility = Visibility.Collapsed;
                    loggerTypeRadioButton.Visibility = Visibility.Collapsed;
                    applicationRadioButton.Visibility = Visibility.Collapsed;
                    addApplicatonButton.IsEnabled = true;
                    deleteApplicationButton.IsEnabled = true;
                    break;
            }
            
            // At construction both lists are still empty, because they are filled only by
            // Initialise. So this selection has an effect only if the lists were filled earlier;
            // Initialise repeats the same choice after loading.
            if (_isAppSettings)
            {
                if (_appSettings.Count > 0)
                {
                    SelectedSetting = _appSettings[0];
                }
            }
            else
            {
                if (_loggerTypeSettings.Count > 0)
                {
                    SelectedSetting = _loggerTypeSettings[0];
                }
            }

            OnPropertyChanged("Settings");
            OnPropertyChanged("SelectedSetting");

        }

        /// <summary>
        /// Save stays enabled only while the editor reports unsaved changes. SaveButton_Click also
        /// calls this handler directly after re-initialising the editor.
        /// </summary>
        private void commonSettingUpLogger_SettingChanged(object sender, EventArgs e)
        {
            IsSaveButtonEnabled = commonSettingUpLogger.IsChanged;
        }

        /// <summary>
        /// Rebuilds both lists and resets the selection to the first entry of the active list. It
        /// runs on Loaded, after a reset and after a delete. Because it clears both lists first,
        /// calling it repeatedly never produces duplicate entries.
        /// </summary>
        public void Initialise()
        {
            // Opening with write access, or creating the key when it is absent, makes sure the
            // application root exists before its subkeys are listed.
            using (var application = Registry.CurrentUser.OpenSubKey(Properties.Resources.RegistrySubKey_ApplicationDefaults, true) ?? Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistrySubKey_ApplicationDefaults))
            {
                if (application != null)
                {
                    _appSettings.Clear();

                    // Each subkey under the application root is one application setting. The list
                    // order follows the order GetSubKeyNames returns.
                    foreach (var key in application.GetSubKeyNames())
                    {
                        using (var use = application.OpenSubKey(key))
                        {
                            if (use != null)
                            {
                                var loggerSetting = new LoggerSettings();

                                // Entries are added only when parsing reports success. With a
                                // non-null key that is every entry, since values that are missing
                                // or unreadable fall back to defaults instead of failing.
                                if (GetSettingFromRegistry(use, ref loggerSetting))
                                {
                                    _appSettings.Add(loggerSetting);
                                }
                            }
                        }
                    }
                }
            }

            // Twelve fixed type codes, added in this order. The first one, 255, is therefore the
            // entry selected by default in logger-type mode.
            _loggerTypeSettings.Clear();
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(255));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(16));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(17));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(18));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(19));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(20));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(25));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(144));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(145));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(146));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(147));
            _loggerTypeSettings.Add(LoggerSettings.GetUserDefaults(148));

            // Selection is reset after every reload. Callers that want to keep a particular entry
            // must select it again afterwards, as ResetToDefaultsButton_Click does.
            if (_isAppSettings)
            {
                if (_appSettings.Count > 0)
                {
                    SelectedSetting = _appSettings[0];
                }
            }
            else
            {
                if (_loggerTypeSettings.Count > 0)
                {
                    SelectedSetting = _loggerTypeSettings[0];
                }
            }

            // Raising Settings makes bound views re-read the property. This is how they pick up a
            // list switch as well as the new contents.
            OnPropertyChanged("Settings");
            OnPropertyChanged("SelectedSetting");
        }

        /// <summary>
        /// Returns one of the two readonly lists, so views bound to it see additions and removals
        /// through ObservableCollection notifications.
        /// </summary>
        public ObservableCollection<LoggerSettings> Settings => _isAppSettings
            ? _appSettings
            : _loggerTypeSettings;

        public LoggerSettings SelectedSetting
        {
            get => _selectedSetting;

            // Assigning null clears the field but leaves the editor showing the previous setting
            // and raises no notification. Only a non-null value re-initialises the editor and
            // notifies.
            set
            {
                _selectedSetting = value;
                if (_selectedSetting != null)
                {
                    commonSettingUpLogger.Initialise(_selectedSetting, true, _readingFormat);
                    OnPropertyChanged("SelectedSetting");
                }
            }
        }

        public bool IsSaveButtonEnabled
        {
            get => _isSaveButtonEnabled;
            
            // Raises the notification on every assignment, even when the value does not change.
            set
            {
                _isSaveButtonEnabled = value;
                OnPropertyChanged("IsSaveButtonEnabled");
            }
        }

        /// <summary>
        /// WPF can raise Loaded more than once, for example when the control is re-attached to the
        /// visual tree. Initialise clears the lists first, so each load simply reloads them.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Initialise();
        }

        /// <summary>
        /// Creates a new application setting from the dialog. Both alarm groups start disabled and
        /// the log interval starts at 60 seconds. The setting is added, selected and written to the
        /// registry immediately.
        /// </summary>
        private void AddApplication_Click(object sender, RoutedEventArgs e)
        {
            var form = new NewApplicationSettings { Owner = Window.GetWindow(this) };

            // ShowDialog returns a nullable bool, so only an explicit true counts as confirmation.
            // Cancelling or closing the dialog adds nothing.
            if (form.ShowDialog() == true)
            {
                var loggerSetting = new LoggerSettings
                {
                    Title = form.ApplicationName,
                    InternalAlarmsEnabled = false,
                    InternalAlarmHighLimit = form.InternalHighLimit,
                    InternalAlarmLowLimit = form.InternalLowLimit,
                    ExternalAlarmsEnabled = false,
                    ExternalAlarmHighLimit = form.ExternalHighLimit,
                    ExternalAlarmLowLimit = form.ExternalLowLimit,
                    Type = new LoggerType(form.Sensor1Type, form.InternalHighLimit, form.InternalLowLimit, form.Sensor2Type,
                        form.ExternalHighLimit, form.ExternalLowLimit),
                    LogIntervalInSeconds = 60
                };
                // Selecting the new entry loads it into the editor before it is stored.
                _appSettings.Add(loggerSetting);
                SelectedSetting = loggerSetting;

                // The subkey is named after the title. For example, "Freezer" becomes the
                // ApplicationDefaults root, a backslash, then Freezer. If that key already exists,
                // it is opened and its values are overwritten.
                var key = string.Format("{0}\\{1}", Properties.Resources.RegistrySubKey_ApplicationDefaults, loggerSetting.Title);
                var application = Registry.CurrentUser.OpenSubKey(key, true) ?? Registry.CurrentUser.CreateSubKey(key);
                if (application != null)
                {
                    application.SetValue("Title", loggerSetting.Title);
                    application.SetValue("SyncToPC", loggerSetting.SyncToPC.ToString());
                    application.SetValue("TypeCode", (0).ToString());
                    application.SetValue("Input1Type", loggerSetting.Type.Input1.ToString());
                    application.SetValue("InternalAlarmsEnabled", loggerSetting.InternalAlarmsEnabled.ToString());
                    // Limits are stored converted to degrees Celsius, because ObjectToDecimal
                    // treats any stored temperature as Celsius when reading it back.
                    application.SetValue("InternalAlarmHighLimit",loggerSetting.InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC).ToString());
                    application.SetValue("InternalAlarmLowLimit", loggerSetting.InternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC).ToString());
                    application.SetValue("Input2Type", loggerSetting.Type.Input2.ToString());
                    application.SetValue("ExternalAlarmsEnabled", loggerSetting.ExternalAlarmsEnabled.ToString());
                    application.SetValue("ExternalAlarmHighLimit", loggerSetting.ExternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC).ToString());
                    application.SetValue("ExternalAlarmLowLimit",loggerSetting.ExternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC).ToString());
                    application.SetValue("Wrappable", loggerSetting.Wrappable);
                    application.SetValue("LogIntervalInSeconds", loggerSetting.LogIntervalInSeconds.ToString());
                    application.SetValue("StartDelayInSeconds", loggerSetting.StartDelayInSeconds.ToString());
                    application.Close();
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call means raising a change with no subscribers does nothing.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Deletes the stored override for the selected type code, then rebuilds the lists and
        /// selects the same row again.
        /// </summary>
        private void ResetToDefaultsButton_Click(object sender, RoutedEventArgs e)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(Properties.Resources.RegistrySubKey_LoggerDefaults, true))
            {
                if (key != null)
                {
                    // The subkey is named by the numeric type code. For example, code 17 gives the
                    // LoggerDefaults root, a backslash, then 17. Passing false means a subkey that
                    // does not exist raises no error.
                    string subKeyToDelete = string.Format("{0}\\{1}", Properties.Resources.RegistrySubKey_LoggerDefaults, _selectedSetting.TypeCode);
                    Registry.CurrentUser.DeleteSubKey(subKeyToDelete, false);
                }
            }

            // remember the index of the select type code.
            var index = -1;
            foreach (var loggerType in _loggerTypeSettings)
            {
                if (loggerType.TypeCode == _selectedSetting.TypeCode)
                {
                    index = _loggerTypeSettings.IndexOf(loggerType);
                    break;
                }
            }

            // Initialise clears and refills the list and moves the selection to index 0. The
            // position found above is what lets the same row be re-selected.
            Initialise();

            // need to reset the _selectedSetting for the UI to get the updated selection.
            if (index > -1)
            {
                SelectedSetting = _loggerTypeSettings[index];
            }
        }

        /// <summary>
        /// Removes the selected application's registry subkey after a Yes/No confirmation, then
        /// reloads everything. Any answer other than Yes leaves both the registry and the lists
        /// unchanged.
        /// </summary>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedSetting == null)
            {
                return;
            }

            if (MessageBox.Show($"Are you sure you want to delete application settings '{_selectedSetting.Title}'?", "Delete Application Settings", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.Yes)
            {
                using (var key = Registry.CurrentUser.OpenSubKey(Properties.Resources.RegistrySubKey_ApplicationDefaults, true))
                {
                    if (key != null)
                    {
                        // The subkey is located by the selected setting's current title, the same
                        // name that Save and AddApplication use when writing.
                        string subKeyToDelete = string.Format("{0}\\{1}", Properties.Resources.RegistrySubKey_ApplicationDefaults, _selectedSetting.Title);
                        Registry.CurrentUser.DeleteSubKey(subKeyToDelete, false);
                    }
                }

                // Reloading rebuilds the application list from the registry without the deleted
                // key, and moves the selection to the first remaining entry.
                Initialise();
            }
        }

        /// <summary>
        /// Validates the editor's limits, copies the editor's values into the selected setting,
        /// persists them, and then refreshes the editor and the save button.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedSetting == null)
            {
                return;
            }

            // Each pair is checked only when both limits are present, and equal values are
            // rejected. For example, high 5 with low 5 shows the error and nothing is saved.
            if (commonSettingUpLogger.SelectedHighLimit1 != null && commonSettingUpLogger.SelectedLowLimit1 != null)
            {
                if (commonSettingUpLogger.SelectedHighLimit1.Value <= commonSettingUpLogger.SelectedLowLimit1.Value)
                {
                    MessageBox.Show("Cannot have over/under alarm levels overlapping!", "Sending Settings Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            if (commonSettingUpLogger.SelectedHighLimit2 != null && commonSettingUpLogger.SelectedLowLimit2 != null)
            {
                if (commonSettingUpLogger.SelectedHighLimit2.Value <= commonSettingUpLogger.SelectedLowLimit2.Value)
                {
                    MessageBox.Show("Cannot have over/under alarm levels overlapping!", "Sending Settings Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            // The old title is kept so that an application renamed in the editor can have its old
            // registry key removed after the new one is written.
            var previousTitle = _selectedSetting.Title;
            _selectedSetting.Title = commonSettingUpLogger.Title;
            _selectedSetting.SyncToPC = commonSettingUpLogger.SyncToPC;
            _selectedSetting.InternalAlarmsEnabled = commonSettingUpLogger.IsSensor1AlarmsEnabled;
            // A limit left empty in the editor falls back to the type's default for that input.
            // This means the stored setting never holds a null limit.
            _selectedSetting.InternalAlarmHighLimit = commonSettingUpLogger.SelectedHighLimit1 ?? _selectedSetting.Type.DefaultInternalHighLimit;
            _selectedSetting.InternalAlarmLowLimit = commonSettingUpLogger.SelectedLowLimit1 ?? _selectedSetting.Type.DefaultInternalLowLimit;
            _selectedSetting.ExternalAlarmsEnabled = commonSettingUpLogger.IsSensor2AlarmsEnabled;
            _selectedSetting.ExternalAlarmHighLimit = commonSettingUpLogger.SelectedHighLimit2 ?? _selectedSetting.Type.DefaultExternalHighLimit;
            _selectedSetting.ExternalAlarmLowLimit = commonSettingUpLogger.SelectedLowLimit2 ?? _selectedSetting.Type.DefaultExternalLowLimit;
            _selectedSetting.Wrappable = commonSettingUpLogger.Overwrite;
            // TimeSpans are truncated to whole seconds. For example, 2 minutes 30.7 seconds
            // becomes 150 and is stored as "150".
            _selectedSetting.LogIntervalInSeconds = (int)commonSettingUpLogger.LogInterval.TotalSeconds;
            _selectedSetting.StartDelayInSeconds = (int)commonSettingUpLogger.StartDelay.TotalSeconds;

            // Application settings are keyed by title and logger-type settings by type code.
            // Switching modes therefore also switches both the registry root and how the subkey is
            // named.
            var key = _isAppSettings ? Properties.Resources.RegistrySubKey_ApplicationDefaults : Properties.Resources.RegistrySubKey_LoggerDefaults;
            var subKeyToUpdate = _isAppSettings ? $"{key}\\{_selectedSetting.Title}" : $"{key}\\{_selectedSetting.TypeCode.ToString()}";
            using (var baseKey = Registry.CurrentUser.OpenSubKey(key, true) ?? Registry.CurrentUser.CreateSubKey(key))
            {
                if (baseKey != null)
                {
                        using (var skey = Registry.CurrentUser.OpenSubKey(subKeyToUpdate, true) ?? Registry.CurrentUser.CreateSubKey(subKeyToUpdate))
                        {
                            if (skey != null)
                            {
                                skey.SetValue("Title", _selectedSetting.Title);
                                skey.SetValue("SyncToPC", _selectedSetting.SyncToPC.ToString());
                                skey.SetValue("TypeCode", _selectedSetting.TypeCode.ToString());
                                skey.SetValue("Input1Type", _selectedSetting.Type.Input1.ToString());
                                skey.SetValue("InternalAlarmsEnabled", _selectedSetting.InternalAlarmsEnabled.ToString());
                                // Temperatures are converted to Celsius and written with the
                                // invariant culture, so the first parse attempt in ObjectToDecimal
                                // reads them back regardless of the user's locale.
                                skey.SetValue("InternalAlarmHighLimit", _selectedSetting.InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC).ToString(CultureInfo.InvariantCulture));
                                skey.SetValue("InternalAlarmLowLimit", _selectedSetting.InternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC).ToString(CultureInfo.InvariantCulture));
                                skey.SetValue("Input2Type", _selectedSetting.Type.Input2.ToString());
                                skey.SetValue("ExternalAlarmsEnabled", _selectedSetting.ExternalAlarmsEnabled.ToString());
                                skey.SetValue("ExternalAlarmHighLimit", _selectedSetting.ExternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC).ToString(CultureInfo.InvariantCulture));
                                skey.SetValue("ExternalAlarmLowLimit", _selectedSetting.ExternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC).ToString(CultureInfo.InvariantCulture));
                                skey.SetValue("Wrappable", _selectedSetting.Wrappable.ToString());
                                skey.SetValue("LogIntervalInSeconds", _selectedSetting.LogIntervalInSeconds.ToString(CultureInfo.InvariantCulture));
                                skey.SetValue("StartDelayInSeconds", _selectedSetting.StartDelayInSeconds.ToString(CultureInfo.InvariantCulture));
                                skey.Close();
                            }
                        }

                        // A renamed application no longer uses the key under its previous title.
                        if (_isAppSettings && !string.IsNullOrEmpty(previousTitle) && !string.Equals(previousTitle, _selectedSetting.Title, StringComparison.OrdinalIgnoreCase))
                        {
                            // Registry key names are case-insensitive, so a change that only
                            // alters case keeps the same key and is not deleted.
                            Registry.CurrentUser.DeleteSubKey($"{key}\\{previousTitle}", false);
                        }
                    }
                }

            // We need to update secondary unit
            commonSettingUpLogger.Initialise(SelectedSetting, true, _readingFormat);
            // The editor was re-initialised with the saved object just above, so bound views
            // re-read the selection.
            OnPropertyChanged("SelectedSetting");

            // Re-evaluates the save button against the editor's freshly initialised state.
            commonSettingUpLogger_SettingChanged(sender, e);
        }

        /// <summary>
        /// Fills loggerSetting from the string values stored under key, using a fallback for every
        /// value that is missing or unparsable. It returns false only when key is null. It assigns
        /// into loggerSetting.Type, so the caller must pass a setting whose Type is already set.
        /// </summary>
        public static bool GetSettingFromRegistry(RegistryKey key, ref LoggerSettings loggerSetting)
        {
            if (key == null)
            {
                return false;
            }

            loggerSetting.Title = ObjectToString(key.GetValue("Title"), string.Empty);
            loggerSetting.SyncToPC = ObjectToBool(key.GetValue("SyncToPC"), true);
            loggerSetting.TypeCode = ObjectToInt(key.GetValue("TypeCode"), 0);
            loggerSetting.Type.Input1 = ObjectToInputType(key.GetValue("Input1Type"), InputType.Unknown);
            // The defaults for each input type must be set before the alarm limits are read,
            // because those limits fall back to these defaults. Any input type not listed,
            // including Unknown and None, gets 0 for both limits.
            switch (loggerSetting.Type.Input1)
            {
                case InputType.ThermaDataLoggerInput:
                    loggerSetting.Type.DefaultInternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    loggerSetting.Type.DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    break;
                case InputType.MetalTemperature:
                    loggerSetting.Type.DefaultInternalHighLimit = new ThermaDataLoggerTemperature(105.0m, TemperatureIsIn.DegreesC);
                    loggerSetting.Type.DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-20.0m, TemperatureIsIn.DegreesC);
                    break;
                case InputType.Temperature:
                case InputType.RemoteTemperature:
                    loggerSetting.Type.DefaultInternalHighLimit = new ThermaDataLoggerTemperature(125, TemperatureIsIn.DegreesC);
                    loggerSetting.Type.DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    break;
                case InputType.HumidityTemperature:
                    loggerSetting.Type.DefaultInternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    loggerSetting.Type.DefaultInternalLowLimit = new ThermaDataLoggerTemperature(-20, TemperatureIsIn.DegreesC);
                    break;
                case InputType.Humidity:
                    // Humidity defaults use relative-humidity units. This makes ObjectToDecimal
                    // keep stored humidity limits in those units instead of treating them as
                    // Celsius.
                    loggerSetting.Type.DefaultInternalHighLimit = new ThermaDataLoggerTemperature(100, TemperatureIsIn.RelativeHumidity);
                    loggerSetting.Type.DefaultInternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.RelativeHumidity);
                    break;
                case InputType.Voltage:
                    loggerSetting.Type.DefaultInternalHighLimit = new ThermaDataLoggerTemperature(5, TemperatureIsIn.Unknown);
                    loggerSetting.Type.DefaultInternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.Unknown);
                    break;
                default:
                    loggerSetting.Type.DefaultInternalHighLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    loggerSetting.Type.DefaultInternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    break;
            }

            // The second input follows the same table as the first, but fills the external
            // defaults.
            loggerSetting.Type.Input2 = ObjectToInputType(key.GetValue("Input2Type"), InputType.Unknown);
            switch (loggerSetting.Type.Input2)
            {
                case InputType.ThermaDataLoggerInput:
                    loggerSetting.Type.DefaultExternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    loggerSetting.Type.DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    break;
                case InputType.MetalTemperature:
                    loggerSetting.Type.DefaultExternalHighLimit = new ThermaDataLoggerTemperature(105.0m, TemperatureIsIn.DegreesC);
                    loggerSetting.Type.DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-20.0m, TemperatureIsIn.DegreesC);
                    break;
                case InputType.Temperature:
                case InputType.RemoteTemperature:
                    loggerSetting.Type.DefaultExternalHighLimit = new ThermaDataLoggerTemperature(125, TemperatureIsIn.DegreesC);
                    loggerSetting.Type.DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-40, TemperatureIsIn.DegreesC);
                    break;
                case InputType.HumidityTemperature:
                    loggerSetting.Type.DefaultExternalHighLimit = new ThermaDataLoggerTemperature(85, TemperatureIsIn.DegreesC);
                    loggerSetting.Type.DefaultExternalLowLimit = new ThermaDataLoggerTemperature(-20, TemperatureIsIn.DegreesC);
                    break;
                case InputType.Humidity:
                    loggerSetting.Type.DefaultExternalHighLimit = new ThermaDataLoggerTemperature(100, TemperatureIsIn.RelativeHumidity);
                    loggerSetting.Type.DefaultExternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.RelativeHumidity);
                    break;
                case InputType.Voltage:
                    loggerSetting.Type.DefaultExternalHighLimit = new ThermaDataLoggerTemperature(5, TemperatureIsIn.Unknown);
                    loggerSetting.Type.DefaultExternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.Unknown);
                    break;
                default:
                    loggerSetting.Type.DefaultExternalHighLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    loggerSetting.Type.DefaultExternalLowLimit = new ThermaDataLoggerTemperature(0, TemperatureIsIn.DegreesC);
                    break;
            }

            loggerSetting.InternalAlarmsEnabled = ObjectToBool(key.GetValue("InternalAlarmsEnabled"), false);
            // If no high limit is stored for a Humidity input, the result is 100 in
            // RelativeHumidity. If "30.5" is stored for a Temperature input, the result is 30.5
            // degrees C.
            loggerSetting.InternalAlarmHighLimit = ObjectToDecimal(key.GetValue("InternalAlarmHighLimit"), loggerSetting.Type.DefaultInternalHighLimit);
            loggerSetting.InternalAlarmLowLimit = ObjectToDecimal(key.GetValue("InternalAlarmLowLimit"), loggerSetting.Type.DefaultInternalLowLimit);
            loggerSetting.ExternalAlarmsEnabled = ObjectToBool(key.GetValue("ExternalAlarmsEnabled"), false);
            loggerSetting.ExternalAlarmHighLimit = ObjectToDecimal(key.GetValue("ExternalAlarmHighLimit"), loggerSetting.Type.DefaultExternalHighLimit);
            loggerSetting.ExternalAlarmLowLimit = ObjectToDecimal(key.GetValue("ExternalAlarmLowLimit"), loggerSetting.Type.DefaultExternalLowLimit);
            loggerSetting.Wrappable = ObjectToBool(key.GetValue("Wrappable"), true);
            // If no interval is stored, or it is not an integer string, the interval becomes 60
            // seconds.
            loggerSetting.LogIntervalInSeconds = ObjectToInt(key.GetValue("LogIntervalInSeconds"), 60);
            loggerSetting.StartDelayInSeconds = ObjectToInt(key.GetValue("StartDelayInSeconds"), 0);

            return true;
        }

        private static string ObjectToString(object value, string defaultValue)
        {
            // RegistryKey.GetValue returns null for a missing value. Null and non-string values
            // both yield the default.
            return value is string ? (string)value : defaultValue;
        }

        private static bool ObjectToBool(object value, bool defaultValue)
        {
            // bool.TryParse accepts "True" or "False" in any letter case, as written by
            // Boolean.ToString. Any other text, or a value that is not a string, gives the
            // default.
            return value is string && bool.TryParse((string)value, out var result) ? result : defaultValue;
        }

        private static int ObjectToInt(object value, int defaultValue)
        {
            // Parses with the current culture. A missing value, text that is not an integer, or a
            // number outside the Int32 range all give the default.
            return value is string && int.TryParse((string)value, out var result) ? result : defaultValue;
        }
        
        private static ThermaDataLoggerTemperature ObjectToDecimal(object value, ThermaDataLoggerTemperature defaultValue)
        {
            // The invariant culture is tried first, matching how Save writes limits. The current
            // culture is tried second, so a value written with a local decimal separator can still
            // be read.
            if (value is string && (decimal.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) || decimal.TryParse((string)value, out result)))
            {
                // The default's units decide how a parsed number is interpreted. If they count as
                // temperature, the number is taken as Celsius. Otherwise the default's units are
                // kept, so "60" for a humidity default gives 60 in RelativeHumidity.
                return defaultValue.Units.IsTemperature() ? new ThermaDataLoggerTemperature(result, TemperatureIsIn.DegreesC) : new ThermaDataLoggerTemperature(result, defaultValue.Units);
            }

            return defaultValue;
        }

        /// <summary>
        /// Matches the exact stored text, including the spaced spellings of the two multi-word
        /// types. Any other string gives Unknown, and only a missing or non-string value returns
        /// defaultValue.
        /// </summary>
        private static InputType ObjectToInputType(object value, InputType defaultValue)
        {
            if (value is string)
            {
                switch ((string)value)
                {
                    case "ThermaDataLoggerInput":
                        return InputType.ThermaDataLoggerInput;
                    case "Temperature":
                        return InputType.Temperature;
                    case "Humidity Temperature":
                    case "HumidityTemperature":
                        return InputType.HumidityTemperature;
                    case "Metal Temperature":
                    case "MetalTemperature":
                        return InputType.MetalTemperature;
                    case "RemoteTemperature":
                        return InputType.RemoteTemperature;
                    case "Humidity":
                        return InputType.Humidity;
                    case "Voltage":
                        return InputType.Voltage;
                    case "None":
                        return InputType.None;
                    default:
                        return InputType.Unknown;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Switches the view to the logger-type list. Reset is enabled and delete is disabled,
        /// because only application entries can be deleted.
        /// </summary>
        private void loggerTypeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _isAppSettings = false;
            resetToFactoryDefaultsButton.IsEnabled = true;
            deleteApplicationButton.IsEnabled = false;

            if (_loggerTypeSettings.Count > 0)
            {
                SelectedSetting = _loggerTypeSettings[0];
            }

            // Settings must be raised so bound lists swap to the other collection. SelectedSetting
            // is raised again even when the list is empty and the selection was left unchanged.
            OnPropertyChanged("Settings");
            OnPropertyChanged("SelectedSetting");
        }

        /// <summary>
        /// Switches the view to the application list. Delete is enabled and reset is disabled,
        /// because only logger-type entries have stored overrides to reset.
        /// </summary>
        private void applicationRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            _isAppSettings = true;
            resetToFactoryDefaultsButton.IsEnabled = false;
            deleteApplicationButton.IsEnabled = true;

            // If no applications exist, the previous logger-type selection stays in the editor.
            if (_appSettings.Count > 0)
            {
                SelectedSetting = _appSettings[0];
            }

            OnPropertyChanged("Settings");
            OnPropertyChanged("SelectedSetting");
        }


        /// <summary>
        /// Returns the host's options gradient colour, converted to a WPF colour. Without a host it
        /// falls back to black.
        /// </summary>
        public System.Windows.Media.Color GradientColour
        {
            get
            {
                return _host != null
                    ? TORLANOR.ThermaDataStudio.AddInViews.ContractHelper.ConvertToColor(_host.GetOptionsGradientColour())
                    : System.Windows.Media.Colors.Black;
            }
        }
    }
}
