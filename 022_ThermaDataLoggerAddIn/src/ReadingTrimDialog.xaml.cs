/*
 * A WPF window that shows a logger's current readings and reading trims for two inputs, lets the
 * user pick a new trim from a generated list for each, and can change the calibration password.
 * Initialise derives each input's untrimmed reading, fills the trim choice list around it and
 * preselects the entry matching the stored trim, then refreshes every binding. Each button runs a
 * CommunicationDialog task list against a fresh LoggerBase on the same port; on success the dialog
 * adopts the returned logger and calls Initialise again, and on failure it restores any
 * LoggerInformation fields it had changed. Updating trims and changing the password both require
 * VerifyPassword to pass first.
 */
namespace ThermaDataLoggerAddIn
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using MSDataSource.AddInViews;

    /// <summary>
    ///     Interaction logic for ReadingTrimDialog.xaml
    /// </summary>
    public partial class ReadingTrimDialog : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Not readonly: it is replaced by loggerBase.Logger after every successful refresh, update
        /// or password change.
        /// </summary>
        private ILogger _logger;

        private readonly ReadingFormat _readingFormat;

        private string _password = string.Empty;

        /// <summary>
        /// Reading for input 1 with the stored internal trim removed for input types in isMk2Input,
        /// otherwise the reported reading as is; the trim list is built around this value.
        /// </summary>
        private ThermaDataLoggerTemperature _raw1;

        private readonly ObservableCollection<TrimItem> _trimChoices1 = new ObservableCollection<TrimItem>();

        private TrimItem _selectedTrim1;

        /// <summary>
        /// The ± bound returned by GenerateEntries for input 1; it stays 0 for input types that get
        /// no list, and Limit1String then shows nothing.
        /// </summary>
        private decimal _limit1;

        private ThermaDataLoggerTemperature _raw2;

        private readonly ObservableCollection<TrimItem> _trimChoices2 = new ObservableCollection<TrimItem>();

        private TrimItem _selectedTrim2;

        private decimal _limit2;
        
        public ReadingTrimDialog(ILogger logger, ReadingFormat readingFormat)
        {
            _logger = logger;
            _readingFormat = readingFormat;

            // The XAML-built controls are created before Initialise fills the collections and
            // raises change notification.
            InitializeComponent();
            Initialise();
        }

        /// <summary>
        /// The code treats readings from these five input types as already including the trim:
        /// Initialise subtracts the trim to get the raw value, and CurrentTrimRead shows the
        /// reading unchanged, while other types have the trim added for display.
        /// </summary>
        public bool isMk2Input(InputType value)
        {
            switch (value)
            {
                case InputType.Temperature:
                case InputType.RemoteTemperature:
                case InputType.Humidity:
                case InputType.Voltage:
                case InputType.HumidityTemperature:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Does nothing when there is no logger or its Info is not filled, so the lists and
        /// selections keep their previous contents. Input 1 pairs with InternalTrim and input 2
        /// with ExternalTrim throughout.
        /// </summary>
        public void Initialise()
        {
            if (_logger != null && _logger.Info.IsFilled)
            {
                _raw1 = _logger.Info.CurrentReading1;

                if (isMk2Input(_logger.Info.Type.Input1))
                {
                    _raw1 = _raw1 - _logger.Info.InternalTrim;
                }

                _limit1 = this.GenerateEntries(_logger.Info.Type.Input1, _raw1, _trimChoices1);
                // Preselects the entry matching the trim already stored in the logger; this can be
                // null when that trim lies outside the generated range.
                _selectedTrim1 = this.FindNearest(_logger.Info.Type.Input1, _trimChoices1, _logger.Info.InternalTrim);

                _raw2 = _logger.Info.CurrentReading2;

                if (isMk2Input(_logger.Info.Type.Input2))
                {
                    _raw2 = _raw2 - _logger.Info.ExternalTrim;
                }

                _limit2 = this.GenerateEntries(_logger.Info.Type.Input2, _raw2, _trimChoices2);
                _selectedTrim2 = this.FindNearest(_logger.Info.Type.Input2, _trimChoices2, _logger.Info.ExternalTrim);

                // An empty property name tells WPF bindings that every property has changed, so
                // all displayed values refresh at once.
                this.OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Fills the collection with candidate trims from +limit down to -limit and returns the
        /// limit, or returns 0 and leaves the collection untouched for input types without a case.
        /// </summary>
        private decimal GenerateEntries(InputType inputType, ThermaDataLoggerTemperature referenceValue, ObservableCollection<TrimItem> value)
        {
            decimal limit;

            decimal step = 0;

            switch (inputType)
            {
                case InputType.ThermaDataLoggerInput:
                case InputType.MetalTemperature:
                    // Example: ThermaDataLoggerInput in Celsius gives limit 3 and step 0.5, so the
                    // list is 3, 2.5, … , -3, 13 entries; in Fahrenheit 5.4 and 0.9 also give 13
                    // entries, the same span in the other unit.
                    limit = _readingFormat.UnitsAsEnum == UnitsType.Fahrenheit ? 5.4m : 3m;
                    step = _readingFormat.UnitsAsEnum == UnitsType.Fahrenheit ? 0.9m : 0.5m;
                    break;

                case InputType.Temperature:
                case InputType.RemoteTemperature:
                case InputType.HumidityTemperature:
                    // In Celsius this gives 3 with step 0.1, 61 entries; Humidity gives 121
                    // entries and Voltage 101.
                    limit = _readingFormat.UnitsAsEnum == UnitsType.Fahrenheit ? 5.4m : 3m;
                    step = 0.1m;
                    break;

                case InputType.Humidity:
                    limit = 6m;
                    step = 0.1m;
                    break;

                case InputType.Voltage:
                    limit = 5m;
                    step = 0.1m;
                    break;

                default:
                    return 0;
            }

            value.Clear();

            // Decimal arithmetic keeps each step exact, so the loop lands on -limit exactly and
            // includes it.
            for (decimal trim = limit; trim >= -limit; trim -= step)
            {
                string text = string.Empty;
                // Humidity adds the offset in relative-humidity units for the displayed reading
                // but stores the offset in the reference value's own units; other types use the
                // display unit, Fahrenheit or Celsius.
                if (inputType == InputType.Humidity)
                {
                    // An error reading is not offset, so every row shows the same error reading
                    // alongside its trim.
                    ThermaDataLoggerTemperature reading = referenceValue.IsErrorValue() ? referenceValue : (referenceValue + new ThermaDataLoggerOffset(trim, TemperatureIsIn.RelativeHumidity));
                    text = _readingFormat.FormatReading(inputType, reading.GetValueAs(TemperatureIsIn.DegreesC))
                           + "     [Trim: " + (trim > 0 ? "+" : "") + _readingFormat.FormatOffsetNative(inputType, trim) + "]";
                    value.Add(new TrimItem(new ThermaDataLoggerOffset(trim, referenceValue.Units), text));
                }
                else
                {
                    ThermaDataLoggerTemperature reading = referenceValue.IsErrorValue() ? referenceValue : (referenceValue + new ThermaDataLoggerOffset(trim, _readingFormat.UnitsAsEnum == UnitsType.Fahrenheit ? TemperatureIsIn.Fahrenheit : TemperatureIsIn.DegreesC));
                    text = _readingFormat.FormatReading(inputType, reading.GetValueAs(TemperatureIsIn.DegreesC))
                           + "     [Trim: " + (trim > 0 ? "+" : "") + _readingFormat.FormatOffsetNative(inputType, trim) + "]";
                    value.Add(new TrimItem(new ThermaDataLoggerOffset(trim, _readingFormat.UnitsAsEnum == UnitsType.Fahrenheit ? TemperatureIsIn.Fahrenheit : TemperatureIsIn.DegreesC), text));
                }
            }

            return limit;
        }

        /// <summary>
        /// Uses a tolerance per input type rather than choosing the closest item, and returns null
        /// when no item falls within it; for unlisted types it returns the first item of whatever
        /// the collection holds.
        /// </summary>
        private TrimItem FindNearest(InputType inputType, IEnumerable<TrimItem> trimChoices, ThermaDataLoggerOffset trim)
        {
            decimal step;

            switch (inputType)
            {
                case InputType.ThermaDataLoggerInput:
                    step = 0.5m;
                    break;

                case InputType.Temperature:
                case InputType.RemoteTemperature:
                case InputType.HumidityTemperature:
                case InputType.MetalTemperature:
                    step = 0.1m;
                    break;

                case InputType.Humidity:
                    step = 0.1m;
                    break;

                case InputType.Voltage:
                    step = 0.1m;
                    break;

                default:
                    return trimChoices.FirstOrDefault();
            }

            // The list runs from +limit downward, so when two items both lie within step of the
            // trim, the higher one is returned rather than the closer one.
            return trimChoices.FirstOrDefault(trimItem => Math.Abs(trimItem.Trim.GetDifference(trim)) < step);
        }

        /// <summary>
        /// Keeps the typed password for VerifyPassword; the box's text is read on each change.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;

            if (passwordBox == null)
            {
                return;
            }

            _password = passwordBox.Password;
            this.OnPropertyChanged("IsChangePasswordEnabled");
        }

        /// <summary>
        /// Accepts any input when the logger has no calibration password, compares case- and
        /// culture-sensitively otherwise, and fails when there is no filled logger; every failure
        /// shows the warning before returning false.
        /// </summary>
        public bool VerifyPassword()
        {
            bool correctPassword = false;

            if (_logger != null && _logger.Info.IsFilled)
            {
                if (string.IsNullOrEmpty(_logger.Info.CalPassword))
                {
                    correctPassword = true;
                }
                else
                {
                    correctPassword = string.Compare(_password, _logger.Info.CalPassword, StringComparison.CurrentCulture) == 0;
                }
            }

            if (!correctPassword)
            {
                MessageBox.Show("Incorrect password - Nothing Done.\nTo clear the password use the 'Factory Reset' option - All data will be lost!", "PASSWORD ERROR", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }

            return correctPassword;
        }

        private void ChangePasswordButton_Click(object sender, RoutedEventArgs e)
        {
            if (_logger == null)
            {
                return;
            }
            
            if (!VerifyPassword())
            {
                return;
            }

            NewPasswordDialog passwordDialog = new NewPasswordDialog { Owner = this };

            if (passwordDialog.ShowDialog() != true)
            {
                return;
            }

            // The new password is written into the live Info object so SendInformationTask sends
            // it, and is put back if the communication fails or is cancelled.
            LoggerInformation info = _logger.Info;
            string previousPassword = info.CalPassword;
            info.CalPassword = passwordDialog.Password;
            LoggerBase loggerBase = new LoggerBase(_logger.PortName, _readingFormat);
            // The tasks open the port, read status, reset the logger, send the updated
            // information, read status again and close the port, in that order.
            CommunicationDialog communicationDialog = new CommunicationDialog(new List<Task>
                    {
                        new OpenPortTask(),
                        new GetStatusTask(false),
                        new ResetLoggerTask(),
                        new SendInformationTask(info),
                        new GetStatusTask(false),
                        new ClosePortTask()
                    },
                    loggerBase);

            if (communicationDialog.ShowDialog() == true)
            {
                _logger = loggerBase.Logger;
                this.Initialise();
            }
            else
            {
                info.CalPassword = previousPassword;
            }
        }

        /// <summary>
        /// Input 1 is not adjustable when its type is ThermaDataLoggerInput or Unknown.
        /// </summary>
        public bool IsSensor1Enabled => _logger != null && (_logger.Info.Type.Input1 != InputType.ThermaDataLoggerInput && _logger.Info.Type.Input1 != InputType.Unknown);

        public string Raw1 => _logger != null && _readingFormat != null && _raw1 != null
           ? _readingFormat.FormatReading(_logger.Info.Type.Input1, _raw1.GetValueAs(TemperatureIsIn.DegreesC))
           : string.Empty;

        public string CurrentTrimValue1 => _logger != null && _readingFormat != null
           ? _readingFormat.FormatOffset(_logger.Info.Type.Input1, _logger.Info.InternalTrim.GetValueAs(TemperatureIsIn.DegreesC))
           : string.Empty;

        /// <summary>
        /// Shows the reading with the trim applied, by the same rule as isMk2Input; an error
        /// reading is formatted without adding any trim.
        /// </summary>
        public string CurrentTrimRead1
        {
            get
            {
                if (_logger != null && _readingFormat != null)
                {
                    if (!_logger.Info.CurrentReading1.IsErrorValue())
                    {
                        if (isMk2Input(_logger.Info.Type.Input1))
                        {
                            return _readingFormat.FormatReading(_logger.Info.Type.Input1,
                              _logger.Info.CurrentReading1.GetValueAs(TemperatureIsIn.DegreesC));
                        }
                        else {
                            return _readingFormat.FormatReading(_logger.Info.Type.Input1, (_logger.Info.CurrentReading1 + _logger.Info.InternalTrim).GetValueAs(TemperatureIsIn.DegreesC));
                        }
                    }
                    else {
                        return _readingFormat.FormatReading(_logger.Info.Type.Input1, (_logger.Info.CurrentReading1).GetValueAs(TemperatureIsIn.DegreesC));
                    }
                }

                return string.Empty;
            }
        }


        
        public ObservableCollection<TrimItem> TrimChoices1 => _trimChoices1;

        public TrimItem SelectedTrim1
        {
            get
            {
                return _selectedTrim1;
            }

            // Only IsTrimChanged is notified, so the update state follows the user's choice from
            // the list.
            set
            {
                _selectedTrim1 = value;
                this.OnPropertyChanged("IsTrimChanged");
            }
        }

        public string Limit1String => _logger != null && _limit1 != 0 ? "Limit: ±" + _readingFormat.FormatOffsetNative(_logger.Info.Type.Input1, _limit1) : string.Empty;

        public bool IsSensor2Enabled => _logger != null && (_logger.Info.Type.Input2 != InputType.ThermaDataLoggerInput && _logger.Info.Type.Input2 != InputType.Unknown);

        public string Raw2 => _logger != null && _readingFormat != null && _raw2 != null
           ? _readingFormat.FormatReading(_logger.Info.Type.Input2,
             _raw2.GetValueAs(TemperatureIsIn.DegreesC))
           : string.Empty;

        /// <summary>
        /// Unlike input 1, these checks also require the external trim and second reading to be
        /// non-null before formatting.
        /// </summary>
        public string CurrentTrimValue2 => _logger != null && _readingFormat != null && _logger.Info.ExternalTrim != null
           ? _readingFormat.FormatOffset(_logger.Info.Type.Input2, _logger.Info.ExternalTrim.GetValueAs(TemperatureIsIn.DegreesC))
           : string.Empty;

        public string CurrentTrimRead2
        {
            get
            {
                if (_logger != null && _readingFormat != null && _logger.Info.CurrentReading2 != null)
                {
                    if (!_logger.Info.CurrentReading2.IsErrorValue())
                    {
                        if (isMk2Input(_logger.Info.Type.Input2))
                        {
                            return _readingFormat.FormatReading(_logger.Info.Type.Input2,
                              _logger.Info.CurrentReading2.GetValueAs(TemperatureIsIn.DegreesC));
                        }
                        else {
                            return _readingFormat.FormatReading(_logger.Info.Type.Input2, (_logger.Info.CurrentReading2 + _logger.Info.ExternalTrim).GetValueAs(TemperatureIsIn.DegreesC));
                        }
                    }
                    else {
                        return _readingFormat.FormatReading(_logger.Info.Type.Input2, (_logger.Info.CurrentReading2).GetValueAs(TemperatureIsIn.DegreesC));
                    }
                }

                return string.Empty;
            }
        }

        public ObservableCollection<TrimItem> TrimChoices2 => _trimChoices2;

        public TrimItem SelectedTrim2
        {
            get
            {
                return _selectedTrim2;
            }

            set
            {
                _selectedTrim2 = value;
                this.OnPropertyChanged("IsTrimChanged");
            }
        }

        public string Limit2String => _logger != null && _limit2 != 0 ? "Limit: ±" + _readingFormat.FormatOffsetNative(_logger.Info.Type.Input2, _limit2) : string.Empty;

        /// <summary>
        /// True when either input has a selection that differs from the trim stored in the logger,
        /// using the offset type's != operator; a null selection never counts as a change.
        /// </summary>
        public bool IsTrimChanged
        {
            get
            {
                if (_logger == null)
                {
                    return false;
                }

                if (_selectedTrim1 != null && _selectedTrim1.Trim != _logger.Info.InternalTrim)
                {
                    return true;
                }

                if (_selectedTrim2 != null && _selectedTrim2.Trim != _logger.Info.ExternalTrim)
                {
                    return true;
                }

                return false;
            }
        }

        private void InformationButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("The Reading Trim of a ThermaData Logger must be carried out by authorised personnel only.\n\nThe ThermaData Logger must be allowed time to equilibrate in a controlled environment before the Reading Trim can be adjusted. The 'Actual temperature' of the controlled environment should be read from a certified, calibrated instrument and then selected in the 'Reference Value' box.", "IMPORTANT READING TRIM INFORMATION", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
        }

        /// <summary>
        /// Reads the current status only; no reset or settings are sent, and nothing changes if the
        /// dialog does not succeed.
        /// </summary>
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            if (_logger == null)
            {
                return;
            }

            LoggerBase loggerBase = new LoggerBase(_logger.PortName, _readingFormat);
            CommunicationDialog communicationDialog = new CommunicationDialog(new List<Task>
                    {
                        new OpenPortTask(),
                        new GetStatusTask("Getting Current Reading", true),
                        new ClosePortTask()
                    },
                    loggerBase)
            { Owner = this };

            if (communicationDialog.ShowDialog() == true)
            {
                _logger = loggerBase.Logger;
                this.Initialise();
            }
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            if (_logger == null)
            {
                return;
            }

            // The confirmation defaults to No, and the password is checked only after the user
            // agrees.
            if (MessageBox.Show("This will erase data currently held within the logger.\nDo you wish to continue?",
                "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) == MessageBoxResult.No)
            {
                return;
            }

            if (!VerifyPassword())
            {
                return;
            }

            // One timestamp is used for both inputs so their calibration dates match.
            var time = DateTime.Now;

            LoggerInformation info = _logger.Info;
            // Previous trims and calibration dates are kept so the live Info can be restored if
            // the communication fails.
            var previousInternalTrim = info.InternalTrim;
            var previousInternalCalibrated = info.DateTimeInternalCalibrated;
            var previousExternalTrim = info.ExternalTrim;
            var previousExternalCalibrated = info.DateTimeExternalCalibrated;

            // An input with no selection keeps its stored trim and calibration date.
            if (_selectedTrim1 != null)
            {
                info.InternalTrim = _selectedTrim1.Trim;
                info.DateTimeInternalCalibrated = time;
            }

            if (_selectedTrim2 != null)
            {
                info.ExternalTrim = _selectedTrim2.Trim;
                info.DateTimeExternalCalibrated = time;
            }

            string serialNumber = _logger.Info.SerialNumber;

            LoggerBase loggerBase = new LoggerBase(_logger.PortName, _readingFormat);
            // The logger is reset with its own serial number before the new information is sent,
            // then the settings are read back before the port closes.
            CommunicationDialog communicationDialog = new CommunicationDialog(new List<Task>
                    {
                        new OpenPortTask(),
                        new GetStatusTask(false),
                        new ResetLoggerTask(serialNumber),
                        new SendInformationTask(info),
                        new GetStatusTask("Getting Logger Settings", true),
                        new ClosePortTask()
                    },
                    loggerBase)
            {
                Owner = this
            };

            if (communicationDialog.ShowDialog() == true)
            {
                _logger = loggerBase.Logger;
                this.Initialise();
                MessageBox.Show("Reading Trim was successfully updated.", "Update Reading Trim", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                info.InternalTrim = previousInternalTrim;
                info.DateTimeInternalCalibrated = previousInternalCalibrated;
                info.ExternalTrim = previousExternalTrim;
                info.DateTimeExternalCalibrated = previousExternalCalibrated;
                // The restore puts the logger's trims back, so the comparison with the
                // still-selected items is raised again to refresh the update state.
                this.OnPropertyChanged("IsTrimChanged");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name only when there is a subscriber.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
