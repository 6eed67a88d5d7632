/*
 * A WPF window that shows one status snapshot of a logger as text and battery values, and offers
 * pop-ups for reading trim and clock settings. It is built with one of two fetch delegates, a
 * plain one or one that takes a connection string, and only the one it was given is ever called.
 * The constructor fetches the snapshot before InitializeComponent, so the first reads of the
 * properties already see it. If that fetch returns null, Window_Loaded closes the window. Refresh
 * fetches again and raises PropertyChanged for the three public properties; the two info buttons
 * build their message text from the same snapshot.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ThermaDataLoggerAddIn
{
    /// <summary>
    /// Interaction logic for StatusDialog.xaml
    /// </summary>
    public partial class StatusDialog : Window, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Current snapshot, replaced on each refresh; null when the last fetch returned nothing,
        /// which every reader checks first.
        /// </summary>
        private ILogger _logger;
        /// <summary>
        /// Set only by the plain constructor and null otherwise; RefreshButton_Click uses which
        /// delegate is non-null to choose the fetch path.
        /// </summary>
        private readonly GetLoggerStatusDelegate _getLoggerStatus;
        private readonly ReadingFormat _readingFormat;

        /// <summary>
        /// Set only by the connection constructor, which also stores _connection so a refresh can
        /// repeat the same call.
        /// </summary>
        private GetLoggerStatusConnectionDelegate _getLoggerStatusConnected;
        private string _connection;

        #endregion

        #region Constructors

        /// <summary>
        /// Fetches the status right away with the same text and flag the refresh handler passes,
        /// then loads the XAML, so the data exists before the view is built.
        /// </summary>
        public StatusDialog(GetLoggerStatusDelegate getLoggerStatus, ReadingFormat readingFormat)
        {
            _getLoggerStatus = getLoggerStatus;
            _readingFormat = readingFormat;
            _logger = _getLoggerStatus("Getting logger status", false);
            InitializeComponent();

            Title = Properties.Resources.AddInName + " - Status";
        }

        /// <summary>
        /// Same steps as the plain constructor, but the fetch goes through the connection delegate
        /// and the connection string is kept for later refreshes.
        /// </summary>
        public StatusDialog(string connection, GetLoggerStatusConnectionDelegate getLoggerStatus, ReadingFormat readingFormat)
        {
            _getLoggerStatusConnected = getLoggerStatus;
            _readingFormat = readingFormat;

            _connection = connection;
            _logger = _getLoggerStatusConnected(connection, "Getting logger status", false);
            InitializeComponent();

            Title = Properties.Resources.AddInName + " - Status";
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Builds a multi-line report from _logger.Info, with a blank line after each section;
        /// returns an empty string when there is no logger or its Info is not filled.
        /// </summary>
        public string LoggerStatusString
        {
            get
            {
                if (_logger != null && _logger.Info.IsFilled)
                {
                    var builder = new StringBuilder();

                    builder.Append("Status for: ");
                    builder.AppendLine(_logger.Info.Title);
                    builder.AppendLine();

                    builder.Append("Logger Serial Number: ");
                    builder.AppendLine(_logger.Info.SerialNumber);
                    builder.AppendLine();

                    builder.Append("Status = ");
                    // Stopped and Unknown print the same text; any other status value adds
                    // nothing, and the AppendLine below ends the line.
                    switch (_logger.Info.Status)
                    {
                        case LoggerStatus.Logging: builder.AppendLine("active"); break;
                        case LoggerStatus.Waiting: builder.AppendLine("waiting to start (in Start Delay)"); break;
                        case LoggerStatus.Stopped: builder.AppendLine("not active (NOT recording samples)"); break;
                        case LoggerStatus.Unknown: builder.AppendLine("not active (NOT recording samples)"); break;
                    }
                    builder.AppendLine();

                    DateTime sampleTime;

                    // A start time equal to 1 Jan 2005 00:00 is reported as having no start date.
                    if (_logger.Info.LogStartTime != new DateTime(2005, 1, 1, 0, 0, 0))
                    {
                        // When more readings were taken than the memory holds, the oldest kept
                        // sample is start + (total − capacity) × interval seconds; e.g. 1200
                        // readings, capacity 1000, interval 60 gives 200 × 60 = 12000 s, three
                        // hours twenty minutes after the start.
                        if (_logger.Info.TotalLogReadings > _logger.Info.Type.Capacity)
                        {
                            builder.Append("Oldest Sample ");
                            sampleTime = _logger.Info.LogStartTime + new TimeSpan(0, 0,
                                (_logger.Info.TotalLogReadings - _logger.Info.Type.Capacity) * _logger.Info.LogIntervalInSeconds);
                            // The date part comes from ReadingFormat with a "-" separator, and the
                            // time is added as ", HH:mm".
                            builder.Append(_readingFormat.ConvertDateTime(sampleTime, "-"));
                            builder.AppendLine(sampleTime.ToString(", HH:mm"));
                        }
                        else
                        {
                            builder.Append("Log Started at ");
                            builder.Append(_readingFormat.ConvertDateTime(_logger.Info.LogStartTime, "-"));
                            builder.AppendLine(_logger.Info.LogStartTime.ToString(", HH:mm"));
                        }
                    }
                    else
                    {
                        builder.AppendLine("No start date to report");
                    }
                    builder.AppendLine();

                    builder.Append("Interval = ");
                    // A positive interval is split with integer division and remainder: 90 s
                    // prints "1 Min30 Sec", 60 s prints "1 Min", and 45 s prints "45 Sec".
                    if (_logger.Info.LogIntervalInSeconds <= 0)
                    {
                        builder.Append("none");
                    }
                    else
                    {
                        if (_logger.Info.LogIntervalInSeconds / 60 > 0)
                        {
                            builder.Append(_logger.Info.LogIntervalInSeconds / 60);
                            builder.Append(" Min");
                        }

                        if (_logger.Info.LogIntervalInSeconds % 60 > 0)
                        {
                            builder.Append(_logger.Info.LogIntervalInSeconds % 60);
                            builder.Append(" Sec");
                        }
                    }
                    builder.AppendLine();
                    builder.AppendLine();

                    // The count shown is capped at the capacity, but singular or plural is chosen
                    // from the uncapped total.
                    if (_logger.Info.TotalLogReadings > _logger.Info.Type.Capacity)
                    {
                        builder.Append(_logger.Info.Type.Capacity);
                    }
                    else
                    {
                        builder.Append(_logger.Info.TotalLogReadings);
                    }
                    builder.AppendLine(_logger.Info.TotalLogReadings == 1 ? " Sample in memory" : " Samples in memory");
                    builder.AppendLine();

                    builder.Append("Start Delay = ");
                    // The start delay is shown in raw seconds, with no split into minutes.
                    if (_logger.Info.StartDelayInSeconds == 0)
                    {
                        builder.AppendLine("none");
                    }
                    else
                    {
                        builder.Append(_logger.Info.StartDelayInSeconds.ToString());
                        builder.AppendLine(" Sec");
                    }
                    builder.AppendLine();

                    // The Wrappable flag selects which of the two memory-full texts is shown.
                    builder.AppendLine(_logger.Info.Wrappable ? "Set to OVERWRITE when memory full" : "Set to STOP when memory full");
                    builder.AppendLine();

                    // Each sensor gets its own alarm lines only when both inputs are real types;
                    // otherwise only the first input's limits are shown, without the sensor
                    // number.
                    if (_logger.Info.Type.Input1 != InputType.None &&
                        _logger.Info.Type.Input1 != InputType.Unknown &&
                        _logger.Info.Type.Input2 != InputType.None &&
                        _logger.Info.Type.Input2 != InputType.Unknown)
                    {
                        builder.Append("Sensor 1 High Alarm = ");
                        // Limits are converted to degrees C before FormatReading, which gets the
                        // input type to format them; a null limit leaves only the label, and the
                        // next label follows on the same line.
                        if (_logger.Info.InternalAlarmHighLimit != null)
                        {
                            builder.AppendLine(_logger.Info.InternalAlarmsEnabled ? _readingFormat.FormatReading(_logger.Info.Type.Input1, _logger.Info.InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC)) : "Disabled");
                        }

                        builder.Append("Sensor 1 Low Alarm = ");
                        if (_logger.Info.InternalAlarmLowLimit != null)
                        {
                            builder.AppendLine(_logger.Info.InternalAlarmsEnabled ? _readingFormat.FormatReading(_logger.Info.Type.Input1, _logger.Info.InternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC)) : "Disabled");
                        }

                        builder.Append("Sensor 2 High Alarm = ");
                        if (_logger.Info.ExternalAlarmHighLimit != null)
                        {
                            builder.AppendLine(_logger.Info.ExternalAlarmsEnabled ? _readingFormat.FormatReading(_logger.Info.Type.Input2, _logger.Info.ExternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC)) : "Disabled");
                        }

                        builder.Append("Sensor 2 Low Alarm = ");
                        if (_logger.Info.ExternalAlarmLowLimit != null)
                        {
                            builder.AppendLine(_logger.Info.ExternalAlarmsEnabled ? _readingFormat.FormatReading(_logger.Info.Type.Input2, _logger.Info.ExternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC)) : "Disabled");
                        }
                        builder.AppendLine();
                    }
                    else
                    {
                        builder.Append("High Alarm = ");
                        if (_logger.Info.InternalAlarmHighLimit != null)
                        {
                            builder.AppendLine(_logger.Info.InternalAlarmsEnabled ? _readingFormat.FormatReading(_logger.Info.Type.Input1, _logger.Info.InternalAlarmHighLimit.GetValueAs(TemperatureIsIn.DegreesC)) : "Disabled");
                        }

                        builder.Append("Low Alarm = ");
                        if (_logger.Info.InternalAlarmLowLimit != null)
                        {
                            builder.AppendLine(_logger.Info.InternalAlarmsEnabled ? _readingFormat.FormatReading(_logger.Info.Type.Input1, _logger.Info.InternalAlarmLowLimit.GetValueAs(TemperatureIsIn.DegreesC)) : "Disabled");
                        }
                        builder.AppendLine();
                    }

                    // Any non-zero count among the four high and low counters, on either sensor,
                    // triggers the warning line.
                    if (_logger.Info.NumberOfHighAlarmsInternal > 0 || _logger.Info.NumberOfLowAlarmsInternal > 0 ||
                        _logger.Info.NumberOfHighAlarmsExternal > 0 || _logger.Info.NumberOfLowAlarmsExternal > 0)
                    {
                        builder.AppendLine("ALARMS HAVE OCCURRED!");
                    }
                    else
                    {
                        builder.AppendLine("Alarms have not occurred");
                    }
                    builder.AppendLine();

                    // A single-sensor layout is used when Input2 is None; any other Input2 value,
                    // Unknown included, gives the two-sensor layout.
                    if (_logger.Info.TotalLogReadings > 0)
                    {
                        if (_logger.Info.Type.Input2 == InputType.None)
                        {
                            builder.Append("Last ");
                            builder.Append(InputToString(_logger.Info.Type.Input1));
                            builder.Append(" read = ");
                            // The trim is added to the raw last reading before the conversion, so
                            // the value shown is the trimmed reading.
                            if (_logger.Info.Sensor1LastReading != null)
                                builder.Append(_readingFormat.FormatReading(_logger.Info.Type.Input1, (_logger.Info.Sensor1LastReading + _logger.Info.InternalTrim).GetValueAs(TemperatureIsIn.DegreesC)));
                        }
                        else
                        {
                            builder.Append("Sensor 1 Last ");
                            builder.Append(InputToString(_logger.Info.Type.Input1));
                            builder.Append(" read = ");
                            // AppendLine here ends the sensor 1 line before the sensor 2 text
                            // starts.
                            if (_logger.Info.Sensor1LastReading != null)
                                builder.AppendLine(_readingFormat.FormatReading(_logger.Info.Type.Input1, (_logger.Info.Sensor1LastReading + _logger.Info.InternalTrim).GetValueAs(TemperatureIsIn.DegreesC)));
                            builder.Append("Sensor 2 Last ");
                            builder.Append(InputToString(_logger.Info.Type.Input2));
                            builder.Append(" read = ");
                            if (_logger.Info.Sensor2LastReading != null)
                                builder.Append(_readingFormat.FormatReading(_logger.Info.Type.Input2, (_logger.Info.Sensor2LastReading + _logger.Info.ExternalTrim).GetValueAs(TemperatureIsIn.DegreesC)));
                        }
                    }
                    else
                    {
                        // With zero readings there is no last value, so this text is shown
                        // instead.
                        builder.Append("No last sample to show");
                    }
                    builder.AppendLine();

                    return builder.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gives the measured quantity for the "Last … read" label: every temperature variant maps
        /// to "Temperature", and None, Unknown and any unlisted value give an empty string.
        /// </summary>
        private static string InputToString(InputType inputType)
        {
            switch (inputType)
            {
                case InputType.ThermaDataLoggerInput :
                case InputType.Temperature :
                case InputType.RemoteTemperature :
                case InputType.HumidityTemperature :
                case InputType.MetalTemperature :
                    return "Temperature";
                    
                case InputType.Humidity :
                    return "Humidity";

                case InputType.Voltage :
                    return "Voltage";

                case InputType.Unknown :
                case InputType.None :
                default :
                    return string.Empty;
            }
        }

        /// <summary>
        /// Raw battery level from the snapshot, or 0 when there is no logger.
        /// </summary>
        public double BatteryLevel
        {
            get
            {
                if (_logger != null)
                {
                    return _logger.Info.BatteryLevel;
                }

                return 0;
            }
        }

        /// <summary>
        /// Same as BatteryLevel, except that a negative level is returned as 100; e.g. −1 gives
        /// 100, while 42 stays 42.
        /// </summary>
        public double BatteryLevelX
        {
            get
            {
                if (_logger == null)
                {
                    return 0;
                }

                if (_logger.Info.BatteryLevel < 0)
                {
                    return 100;
                }

                return _logger.Info.BatteryLevel;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Closes the window at once when the fetch in the constructor returned null.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_logger == null)
            {
                Close();
            }
        }

        /// <summary>
        /// Only one of the two delegates is set, so exactly one fetch runs; if it returns null,
        /// _logger becomes null, no notification is raised, and the bound view keeps its old
        /// values.
        /// </summary>
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            if (_getLoggerStatus != null)
            {
                 _logger = _getLoggerStatus("Getting logger status", false);
            }

            if (_getLoggerStatusConnected != null)
            {
                 _logger = _getLoggerStatusConnected(_connection, "Getting logger status", false);
            }

            if (_logger != null)
            {
                // The names must match the property names exactly, or bound views will not read
                // the new values.
                OnPropertyChanged("LoggerStatusString");
                OnPropertyChanged("BatteryLevel");
                OnPropertyChanged("BatteryLevelX");
            }
        }



        /// <summary>
        /// Shows the trim offsets and the dates they were set, for one or both sensors, in a
        /// message box.
        /// </summary>
        private void ReadingTrimInfoButton_Click(object sender, RoutedEventArgs e)
        {
            if (_logger == null)
            {
                return;
            }

            // The first input must be a real type; otherwise the user is asked to refresh, since
            // there is no valid sensor to describe.
            if (_logger.Info.Type.Input1 == InputType.None || _logger.Info.Type.Input1 == InputType.Unknown)
            {
                MessageBox.Show("Reading Trim error has occurred.\nPlease refresh the logger's status.", "Reading Trim Error", MessageBoxButton.OK);
            }
            else
            {
                var builder = new StringBuilder();

                // Both inputs valid gives two lines, one per sensor, each converted to degrees C
                // and formatted as an offset by FormatOffset.
                if (_logger.Info.Type.Input1 != InputType.None &&
                    _logger.Info.Type.Input1 != InputType.Unknown &&
                    _logger.Info.Type.Input2 != InputType.None &&
                    _logger.Info.Type.Input2 != InputType.Unknown)
                {
                    builder.Append("Sensor 1 Reading Trim = ");
                    builder.Append(_readingFormat.FormatOffset(_logger.Info.Type.Input1, _logger.Info.InternalTrim.GetValueAs(TemperatureIsIn.DegreesC)));
                    builder.Append(", ");
                    // A calibration date equal to 1 Jan 2005 00:00 counts as no date and prints
                    // "date set not specified." instead.
                    if (_logger.Info.DateTimeInternalCalibrated != new DateTime(2005, 1, 1, 0, 0,0))
                    {
                        builder.Append("as set on ");
                        builder.Append(_readingFormat.ConvertDateTime(_logger.Info.DateTimeInternalCalibrated, "-"));
                        builder.Append(" at ");
                        builder.Append(_logger.Info.DateTimeInternalCalibrated.ToString("HH:mm."));
                    }
                    else
                    {
                        builder.Append("date set not specified.");
                    }
                    builder.AppendLine();
            
                    builder.Append("Sensor 2 Reading Trim = ");
                    builder.Append(_readingFormat.FormatOffset(_logger.Info.Type.Input2, _logger.Info.ExternalTrim.GetValueAs(TemperatureIsIn.DegreesC)));
                    builder.Append(", ");
                    if (_logger.Info.DateTimeExternalCalibrated != new DateTime(2005, 1, 1, 0, 0,0))
                    {
                        builder.Append("as set on ");
                        builder.Append(_readingFormat.ConvertDateTime(_logger.Info.DateTimeExternalCalibrated, "-"));
                        builder.Append(" at ");
                        builder.Append(_logger.Info.DateTimeExternalCalibrated.ToString("HH:mm."));
                    }
                    else
                    {
                        builder.Append("date set not specified.");
                    }

                }
                else if (_logger.Info.Type.Input1 != InputType.None && _logger.Info.Type.Input1 != InputType.Unknown)
                {
                    builder.Append("Reading Trim = ");
                    builder.Append(_readingFormat.FormatOffset(_logger.Info.Type.Input1, _logger.Info.InternalTrim.GetValueAs(TemperatureIsIn.DegreesC)));
                    builder.Append(", ");
                    if (_logger.Info.DateTimeInternalCalibrated != new DateTime(2005, 1, 1, 0, 0, 0))
                    {
                        builder.Append("as set on ");
                        builder.Append(_readingFormat.ConvertDateTime(_logger.Info.DateTimeInternalCalibrated, "-"));
                        builder.Append(" at ");
                        builder.Append(_logger.Info.DateTimeInternalCalibrated.ToString("HH:mm."));
                    }
                    else
                    {
                        builder.Append("date set not specified.");
                    }
                }
                else
                {
                    MessageBox.Show("Reading Trim error occured.", "Reading Trim settings...", MessageBoxButton.OK);
                    return;
                }

                // The title is passed here, but no button set, so the default OK button is used.
                MessageBox.Show(builder.ToString(), "Reading Trim settings...");
            }
        }

        /// <summary>
        /// Shows the logger clock, the PC sync flag, the time zone and the daylight saving setting;
        /// it does nothing unless a filled snapshot exists.
        /// </summary>
        private void InternalTimeInfoButton_Click(object sender, RoutedEventArgs e)
        {
            if (_logger == null || !_logger.Info.IsFilled)
            {
                return;
            }

            var builder = new StringBuilder();

            builder.Append("Last clock read = ");
            // The clock value is shown with a fixed day-month-year format, not through
            // ReadingFormat.
            builder.Append(_logger.Info.RTC.ToString("dd-MM-yyyy @ HH:mm:ss"));
            if (_logger.Info.SyncToPC)
            {
                builder.Append(" synchronised to PC");
            }

            builder.Append(" with a timezone setting of GMT");
            // Integer division turns seconds into whole hours, truncating toward zero: 3600 gives
            // "GMT+1", −18000 gives "GMT-5", and 19800 gives "GMT+5", dropping the half hour; zero
            // prints just "GMT".
            var offset = _logger.Info.PCOffsetFromGMTInSeconds / 3600;
            if (offset != 0)
            {
                builder.Append(offset > 0 ? "+" : "-");
                builder.Append(Math.Abs(offset));
            }

            builder.Append(" (daylight saving ");
            // The PC daylight saving flag chooses between the "enabled)." and "disabled)."
            // endings.
            builder.Append(_logger.Info.PCinDST ? "enabled)." : "disabled).");

            MessageBox.Show(builder.ToString());
        }

        #endregion

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Raised by OnPropertyChanged so bound views read the report and battery properties again.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name; if nothing is subscribed, the call does
        /// nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
