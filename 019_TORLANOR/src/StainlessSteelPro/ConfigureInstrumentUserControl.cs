/*
 * Windows Forms editor for one logger's configuration: name, instruction lines, sensor 0 alarm
 * limits, reading interval, and start and stop modes. Initialise(IMSDataSourceHost) must run
 * first, because it supplies the display format that unit conversion and UpdateScreen read.
 * Initialise(ILoggerSettings, ...) then copies the caller's settings into a private backing
 * object, clamps limits, interval and dates, fills the selectors, and calls UpdateScreen(true) to
 * push that state into the controls. After that, event handlers write user edits back into the
 * backing object. The startup flag and the "being changed by code" flags keep programmatic control
 * writes from being taken as user choices.
 */
namespace TORLANOR.StainlessSteelPro
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using DevExpress.XtraEditors;

    using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol;
    using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
    using TORLANOR.ThermaDataStudio.CommonInterfaces2;
    using TORLANOR.ThermaDataStudio.MK1Logger2018Support;

    using MSDataSource.AddInViews;

    using StartModeEnum = TORLANOR.ThermaDataStudio.CommonInterfaces2.StartModeEnum;
    using StopModeEnum = TORLANOR.ThermaDataStudio.CommonInterfaces2.StopModeEnum;
    using DateTimeOrNotSpecifiedState = TORLANOR.ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecifiedState;

    /// <summary>
    /// the class contains the processing logic of ConfigureInstrumentUserControl.Designer.cs file
    /// </summary>
    public sealed partial class ConfigureInstrumentUserControl : UserControl
    {
        /// <summary>
        /// Gets a value indicating whether the Settings have been loaded and are accessable, otherwise gets a value indicating
        /// that Settings will cause an InvalidOperationException when requested.
        /// </summary>
        public bool SettingsIsValid => _settings != null;

        /// <summary>
        /// Gets the current logger settings that this control is configured to output.
        /// </summary>
        public IWriteableLoggerSettings Settings
        {
            // Throws until Initialise(ILoggerSettings, ...) has built the backing object. Each
            // read then copies values that live only in controls or fields into it before
            // returning. StopMode is assigned through the property, whose setter calls
            // UpdateScreen, so reading Settings can refresh the whole control.
            get
            {
                // SettingsIsValid lets callers test this condition without catching the exception.
                if (this._settings == null)
                {
                    throw new InvalidOperationException();
                }

                if (this._settings.StartMode == StartModeEnum.StartWhenPassingLimit 
                    || this._settings.StartMode == StartModeEnum.StartWhenPassingLimitFalling)
                {
                    // In both threshold start modes the delay comes from startInTargetStart, the
                    // stored delay or the last value picked in delayWhenSelector, not from
                    // delaySelector.
                    this._settings.StartDelay = this.startInTargetStart;
                }

                // For a scheduled start, the picker's current value replaces the stored start time
                // on every read, so edits the picker holds but no handler stored are still
                // captured.
                if (this._settings.StartMode == StartModeEnum.StartScheduled)
                {
                    this._settings.LogStartsAutomaticallyAt = this.StartTimePickerValue.ToDateTimeOrNotSpecified();
                }

                // Same as the start time, for the scheduled stop picker.
                if (this._settings.StopMode == StopModeEnum.StopScheduled)
                {
                    this._settings.LogStopsAutomaticallyAt = this.StopTimePickerValue.ToDateTimeOrNotSpecified();
                }

                // For a manual start, the delay comes from delaySelector. When its SelectedItem is
                // not an IntervalWrapItem (for example null), the StartDelay stored earlier is
                // kept.
                if (_settings.StartMode == StartModeEnum.StartManually)
                {
                    if (this.delaySelector.SelectedItem is IntervalWrapItem)
                    {
                        this._settings.StartDelay = (this.delaySelector.SelectedItem as IntervalWrapItem).Value;
                    }
                }

                // Each "...OrButton" stop mode is mapped to its plain counterpart before the
                // settings leave the control; any other stop mode is left as it is.
                switch (this.StopMode)
                {
                    case StopModeEnum.StopSoftwareOrButton:
                        {
                            this.StopMode = StopModeEnum.StopSoftware;
                            break;
                        }

                    case StopModeEnum.StopWhenFullOrButton:
                        {
                            this.StopMode = StopModeEnum.StopWhenFull;
                            break;
                        }

                    case StopModeEnum.StopScheduledOrButton:
                        {
                            this.StopMode = StopModeEnum.StopScheduled;
                            break;
                        }

                    case StopModeEnum.StopAfterXReadingsOrButton:
                        {
                            this.StopMode = StopModeEnum.StopAfterXReadings;
                            break;
                        }
                }

                // A limit whose alarm is off keeps what it holds (a disabled limit stays disabled).
                if (this.Input1HighAlarmEnabled)
                {
                    ((IWriteableSensorSettings)this._settings.Sensors[0]).HighLimit = this.DisplayInput1High.Value;
                }

                if (this.Input1LowAlarmEnabled)
                {
                    ((IWriteableSensorSettings)this._settings.Sensors[0]).LowLimit = this.DisplayInput1Low.Value;
                }

                return this._settings;
            }

            private set
            {
                this._settings = value;
            }
        }

        /// <summary>
        /// the current logger settings that will be applied to the logger when the user clicks OK.
        /// </summary>
        private IWriteableLoggerSettings _settings;

        /// <summary>
        /// Direction of the threshold start. Initialise derives it from the start mode, and
        /// DelayValueChanged sets it from gradientBox, where index 0 ("below") is Falling and index
        /// 1 ("above") is Rising.
        /// </summary>
        private TargetTemperatureGradient gradient = TargetTemperatureGradient.Unknown;

        /// <summary>
        /// Stores the reference to the host.
        /// </summary>
        private IMSDataSourceHost theHost;

        /// <summary>
        /// Set while code writes the date pickers, so their change handlers neither select radio
        /// buttons nor overwrite the stored times, and CheckMinValuesForStartStop returns at once.
        /// </summary>
        private bool startStopAtBeingChangedByCode;
        /// <summary>
        /// Set while UpdateScreen writes numericUpDown1, so NumericUpDown1ValueChanged stores the
        /// count without selecting rbStopAfter or changing the stop mode.
        /// </summary>
        private bool noReadingsBeingChangedByCode;
        /// <summary>
        /// Set while code selects an item in timeInterval, so the under-6-second battery warning
        /// appears only for a user's choice.
        /// </summary>
        private bool timeIntervalBeingSelectedByCode;

        /// <summary>
        /// Host display format read by DisplayTemperatureUnits. It is set in
        /// Initialise(IMSDataSourceHost) and re-read when the host reports an application-wide
        /// format change.
        /// </summary>
        private IMSReadingFormat readingDisplayFormat;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Initializes a new instance of the ConfigureInstrumentUserControl class.
        /// </summary>
        public ConfigureInstrumentUserControl()
        {
            // Builds the controls and wires the designer's event handlers; the fields used below
            // must exist before anything else runs.
            this.InitializeComponent();

            // Characters in this list are rejected by textBox1_KeyPress. The list starts with the
            // platform's invalid file name characters.
            this.filterCharacters.AddRange(Path.GetInvalidFileNameChars());

            // Punctuation, symbols and control characters are added on top of that base list, so
            // the instrument name is limited to letters, digits and the remaining characters.
            this.filterCharacters.AddIfNotExist('\"');
            this.filterCharacters.AddIfNotExist('<');
            this.filterCharacters.AddIfNotExist('>');
            this.filterCharacters.AddIfNotExist('|');
            this.filterCharacters.AddIfNotExist('¦');
            this.filterCharacters.AddIfNotExist('=');
            this.filterCharacters.AddIfNotExist('\x8');
            this.filterCharacters.AddIfNotExist('\x0');
            this.filterCharacters.AddIfNotExist('\t');
            this.filterCharacters.AddIfNotExist('°');
            this.filterCharacters.AddIfNotExist('!');
            this.filterCharacters.AddIfNotExist('”');
            this.filterCharacters.AddIfNotExist('£');
            this.filterCharacters.AddIfNotExist('$');
            this.filterCharacters.AddIfNotExist('%');
            this.filterCharacters.AddIfNotExist('^');
            this.filterCharacters.AddIfNotExist('&');
            this.filterCharacters.AddIfNotExist('(');
            this.filterCharacters.AddIfNotExist(')');
            this.filterCharacters.AddIfNotExist('+');
            this.filterCharacters.AddIfNotExist('=');
            this.filterCharacters.AddIfNotExist('@');
            this.filterCharacters.AddIfNotExist('[');
            this.filterCharacters.AddIfNotExist(']');
            this.filterCharacters.AddIfNotExist('{');
            this.filterCharacters.AddIfNotExist('}');
            this.filterCharacters.AddIfNotExist(';');
            this.filterCharacters.AddIfNotExist('~');
            this.filterCharacters.AddIfNotExist('#');
            this.filterCharacters.AddIfNotExist('‘');
            this.filterCharacters.AddIfNotExist(',');
            this.filterCharacters.AddIfNotExist('¬');
            this.filterCharacters.AddIfNotExist('`');
            this.filterCharacters.AddIfNotExist('¦');
            this.filterCharacters.AddIfNotExist(',');
            this.filterCharacters.AddIfNotExist('.');
            this.filterCharacters.AddIfNotExist('\\');
            this.filterCharacters.AddIfNotExist('/');
            this.filterCharacters.AddIfNotExist(':');
            this.filterCharacters.AddIfNotExist('*');
            this.filterCharacters.AddIfNotExist('?');
            this.filterCharacters.AddIfNotExist('<');
            this.filterCharacters.AddIfNotExist('>');
            this.filterCharacters.AddIfNotExist('|');
            this.filterCharacters.AddIfNotExist(')');
            this.filterCharacters.AddIfNotExist('(');
        }

        /// <summary>
        /// Stores the host, subscribes to its format-change event and fills timeInterval with a
        /// default list. A null host throws ArgumentException at run time; in design mode it is
        /// accepted and the host steps are skipped.
        /// </summary>
        public void Initialise(IMSDataSourceHost theHost)
        {
            this.theHost = theHost;

            // theHost is assigned before this check, so a null host is already stored when the
            // exception is thrown.
            if (this.theHost == null && !this.DesignMode)
            {
                throw new ArgumentException("theHost");
            }

            if (this.theHost != null)
            {
                this.readingDisplayFormat = theHost.RequestDisplayFormat();
                // Dispose removes this subscription, so the host stops calling into a disposed
                // control.
                this.theHost.ApplicationWideDisplayFormatChanged += this.ApplicationWideDisplayFormatChanged;
            }

            // Adds 6, 12, ..., 54 seconds, nine items, since the loop stops before 60.
            for (int i = 6; i < 60; i += 6)
            {
                this.timeInterval.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(i)));
            }

            // Adds 1 to 255 minutes, giving 264 items in all. Initialise(ILoggerSettings, ...)
            // clears this list and rebuilds it from the instrument's interval bounds.
            for (int i = 1; i <= 255; i++)
            {
                this.timeInterval.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(i)));
            }

            // Selecting index 0 (6 seconds) raises TimeIntervalSelectedValueChanged. That handler
            // adjusts the stop picker's bounds, then returns before touching settings because
            // startup is still true.
            this.timeIntervalBeingSelectedByCode = true;
            this.timeInterval.SelectedIndex = 0;
            this.timeIntervalBeingSelectedByCode = false;
        }

        /// <summary>
        /// True from construction, and again at each Initialise(ILoggerSettings, ...), until
        /// UpdateScreen(true) finishes. Handlers check it to ignore events raised while controls
        /// are being filled.
        /// </summary>
        private bool startup = true;
        /// <summary>
        /// Delay used by the two threshold-start modes, kept apart from delaySelector. It defaults
        /// to 10 minutes, is loaded from the stored StartDelay by UpdateScreen(true), and is
        /// updated from delayWhenSelector.
        /// </summary>
        private TimeSpan startInTargetStart = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Used as a re-entry flag on the UI thread rather than for cross-thread locking.
        /// UpdateLimitNumberics holds the write lock while it writes both limit controls. The
        /// ValueChanged handlers return while it is held, so those writes do not loop back into
        /// them.
        /// </summary>
        private ReaderWriterLockSlim ulnLock = new ReaderWriterLockSlim();
        private List<char> filterCharacters = new List<char>();

        /// <summary>
        /// Each property from here to StopAfterXReadings reads or writes the backing settings and
        /// needs them loaded. Every setter calls UpdateScreen, so one assignment refreshes all
        /// controls.
        /// </summary>
        private string DeviceName
        {
            get
            {
                return this._settings.InstrumentName;
            }

            set
            {
                this._settings.InstrumentName = value;
                this.UpdateScreen();
            }
        }

        /// <summary>
        /// These four properties address only sensor 0. Writes cast it to IWriteableSensorSettings,
        /// which throws InvalidCastException if the sensor object does not implement that
        /// interface.
        /// </summary>
        private bool Input1HighAlarmEnabled
        {
            get
            {
                return this._settings.Sensors[0].HighAlarmEnabled;
            }

            set
            {
                ((IWriteableSensorSettings)this._settings.Sensors[0]).HighAlarmEnabled = value;
                this.UpdateScreen();
            }
        }

        private ReadingValue Input1HighLimit
        {
            get
            {
                return this._settings.Sensors[0].HighLimit;
            }

            set
            {
                ((IWriteableSensorSettings)this._settings.Sensors[0]).HighLimit = value;
                this.UpdateScreen();
            }
        }

        private bool Input1LowAlarmEnabled
        {
            get
            {
                return this._settings.Sensors[0].LowAlarmEnabled;
            }

            set
            {
                ((IWriteableSensorSettings)this._settings.Sensors[0]).LowAlarmEnabled = value;
                this.UpdateScreen();
            }
        }

        private ReadingValue Input1LowLimit
        {
            get
            {
                return this._settings.Sensors[0].LowLimit;
            }

            set
            {
                ((IWriteableSensorSettings)this._settings.Sensors[0]).LowLimit = value;
                this.UpdateScreen();
            }
        }

        private TimeSpan IntervalBetweenReadings
        {
            get
            {
                return this._settings.IntervalBetweenReadings;
            }

            set
            {
                this._settings.IntervalBetweenReadings = value;
                this.UpdateScreen();
            }
        }

        /// <summary>
        /// The getter returns null when the stored start time is not specified. The setter ignores
        /// null, leaving the stored time unchanged, but still refreshes the screen.
        /// </summary>
        private DateTime? LogStartsAutomaticallyAt
        {
            get
            {
                return this._settings.LogStartsAutomaticallyAt.ToNullableDateTime();
            }

            set
            {
                if (value != null)
                {
                    this._settings.LogStartsAutomaticallyAt = value.Value.ToDateTimeOrNotSpecified();
                }

                this.UpdateScreen();
            }
        }

        /// <summary>
        /// Same null handling as LogStartsAutomaticallyAt, applied to the stop time.
        /// </summary>
        private DateTime? LogStopsAutomaticallyAt
        {
            get
            {
                return this._settings.LogStopsAutomaticallyAt.ToNullableDateTime();
            }

            set
            {
                if (value != null)
                {
                    this._settings.LogStopsAutomaticallyAt = value.Value.ToDateTimeOrNotSpecified();
                }

                this.UpdateScreen();
            }
        }

        /// <summary>
        /// The sensor count comes from the length of the Sensors array; it cannot be set.
        /// </summary>
        private int NumberOfInputs
        {
            get
            {
                return this._settings.Sensors.Length;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        private TimeSpan StartDelay
        {
            get
            {
                return this._settings.StartDelay;
            }

            set
            {
                this._settings.StartDelay = value;
                this.UpdateScreen();
            }
        }

        private StartModeEnum StartMode
        {
            get
            {
                return this._settings.StartMode;
            }

            set
            {
                this._settings.StartMode = value;
                this.UpdateScreen();
            }
        }

        private StopModeEnum StopMode
        {
            get
            {
                return this._settings.StopMode;
            }

            set
            {
                this._settings.StopMode = value;
                this.UpdateScreen();
            }
        }

        private int StopAfterXReadings
        {
            get
            {
                return this._settings.StopAfterXReadings;
            }

            set
            {
                this._settings.StopAfterXReadings = value;
                this.UpdateScreen();
            }
        }

        /// <summary>
        /// Returns F only when the host format is DegF; every other unit maps to C. It needs
        /// readingDisplayFormat from Initialise(IMSDataSourceHost).
        /// </summary>
        private ReadingValueUnitsOrSpecialEnum DisplayTemperatureUnits
        {
            get
            {
                if (this.readingDisplayFormat.UnitsAsEnum == UnitsType.DegF)
                {
                    return ReadingValueUnitsOrSpecialEnum.F;
                }

                return ReadingValueUnitsOrSpecialEnum.C;
            }
        }

        /// <summary>
        /// Raised on each read of TotalLogLengthString, before the text is built.
        /// </summary>
        public event EventHandler UpdateStatusChanged;

        /// <summary>
        /// Builds the "(Total of ...)" or "(Up to ...)" text for the totalLength label. It picks a
        /// reading count from memory size and the start and stop modes, multiplies by the interval,
        /// trims the result to a scheduled stop, and formats days, hours, minutes and seconds.
        /// </summary>
        private string TotalLogLengthString
        {
            get
            {
                // The event is copied to a local before the null test, so an unsubscribe between
                // the test and the call cannot leave a null delegate to invoke.
                var uStatusChanged = this.UpdateStatusChanged;

                if (uStatusChanged != null)
                {
                    uStatusChanged(this, new EventArgs());
                }

                // Starts from the instrument's memory size in readings; two sensors share that
                // memory. For example, 32000 becomes 16000.
                int finalHowManyReadings = this.InputType.NumberOfReadingsInMemory;

                if (this._settings.Sensors.Length == 2)
                {
                    finalHowManyReadings = this.InputType.NumberOfReadingsInMemory / 2;
                }

                // With both a scheduled start and a scheduled stop, the count is the whole number
                // of intervals between the two times. For example, 10:00 to 12:00 at 60 seconds
                // gives 7200 / 60 = 120. If either time is unset, GetDifference returns zero, so
                // the count is 0.
                if (this._settings.StartMode.Equals(StartModeEnum.StartScheduled))
                {
                    if (this._settings.StopMode.Equals(StopModeEnum.StopScheduled))
                    {
                        finalHowManyReadings = (int)
                                               (
                                                   this.GetDifference(
                                                          this._settings.LogStopsAutomaticallyAt, 
                                                          this._settings.LogStartsAutomaticallyAt).TotalSeconds
                                                   / this._settings.IntervalBetweenReadings.TotalSeconds);
                    }
                }

                // A fixed reading count overrides every estimate above.
                if (this._settings.StopMode.Equals(StopModeEnum.StopAfterXReadings))
                {
                    finalHowManyReadings = this._settings.StopAfterXReadings;
                }

                // Stop-when-full uses 16000 readings, whatever the memory size or sensor count.
                if (this._settings.StopMode.Equals(StopModeEnum.StopWhenFull))
                {
                    finalHowManyReadings = 16000;
                }

                // Total length is count × interval; for example, 120 readings × 60 seconds = 7200
                // seconds, which prints as 2 Hours.
                TimeSpan finalTotalLength = TimeSpan.FromSeconds(
                    finalHowManyReadings * this._settings.IntervalBetweenReadings.TotalSeconds);

                // Runs only when a scheduled stop comes before the end that the reading count
                // would reach if logging began now.
                if (this._settings.StopMode.Equals(StopModeEnum.StopScheduled)
                    && DateTime.Now + finalTotalLength > this._settings.LogStopsAutomaticallyAt.Value)
                {
                    // For a manual start, the length is the time from now to the stop time, less
                    // the start delay.
                    if (this._settings.StartMode.Equals(StartModeEnum.StartManually))
                    {
                        finalTotalLength = this.GetDifference(
                                               this._settings.LogStopsAutomaticallyAt, 
                                               DateTimeOrNotSpecified.UtcNow) - this._settings.StartDelay;
                    }
                    else
                    {
                        // If no stop time is stored, it is taken from stopTimePicker. Invoke
                        // marshals that read onto the control's thread when this getter runs on
                        // another thread.
                        if (this._settings.LogStopsAutomaticallyAt.State == DateTimeOrNotSpecifiedState.NotSpecified)
                        {
                            if (this.stopTimePicker.InvokeRequired)
                            {
                                this.stopTimePicker.Invoke(
                                    (Action)
                                    (() =>
                                    this._settings.LogStopsAutomaticallyAt =
                                    this.StopTimePickerValue.ToDateTimeOrNotSpecified()));
                            }
                            else
                            {
                                this._settings.LogStopsAutomaticallyAt =
                                    this.StopTimePickerValue.ToDateTimeOrNotSpecified();
                            }
                        }

                        // For scheduled or threshold starts, the length runs from the start
                        // picker's value to the stop time.
                        finalTotalLength = this.GetDifference(
                            this._settings.LogStopsAutomaticallyAt, 
                            new DateTimeOrNotSpecified
                                {
                                    Value = this.StartTimePickerValue, 
                                    State = DateTimeOrNotSpecifiedState.IsSet
                                });

                        // Rounds down to a whole number of intervals; for example, 1000 seconds at
                        // 60 seconds gives 16 readings, so 960 seconds.
                        finalTotalLength = TimeSpan.FromSeconds(
                            ((int)(finalTotalLength.TotalSeconds / this._settings.IntervalBetweenReadings.TotalSeconds))
                            * this._settings.IntervalBetweenReadings.TotalSeconds);
                    }
                }

                var resultTotalLengthString = new StringBuilder();

                // && binds tighter than ||. So "Up to" is used for a scheduled stop without a
                // scheduled start, or for a software stop; every other case reads "Total of".
                resultTotalLengthString.Append(
                                               (this._settings.StopMode.Equals(StopModeEnum.StopScheduled) 
                                                && !this._settings.StartMode.Equals(StartModeEnum.StartScheduled)
                                                || this._settings.StopMode.Equals(StopModeEnum.StopSoftware))
                                                   ? "(Up to "
                                                   : "(Total of ");

                // Prints each nonzero unit from largest to smallest, adding a comma when the next
                // unit is nonzero. For example, 1 day, 2 hours gives "(Total of 1 Day, 2 Hours )".
                // A zero or negative length prints no units, only the prefix and ")".
                if (finalTotalLength.Days >= 1)
                {
                    int t = finalTotalLength.Days;
                    resultTotalLengthString.Append(t.ToString(CultureInfo.InvariantCulture));
                    resultTotalLengthString.Append(
                                                   finalTotalLength.Hours > 0
                                                       ? t == 1 ? " Day, " : " Days, "
                                                       : t == 1 ? " Day " : " Days ");
                }

                if (finalTotalLength.Hours >= 1)
                {
                    int t = finalTotalLength.Hours;
                    resultTotalLengthString.Append(t.ToString(CultureInfo.InvariantCulture));
                    resultTotalLengthString.Append(
                                                   finalTotalLength.Minutes > 0
                                                       ? t == 1 ? " Hour, " : " Hours, "
                                                       : t == 1 ? " Hour " : " Hours ");
                }

                if (finalTotalLength.Minutes >= 1)
                {
                    int t = finalTotalLength.Minutes;
                    resultTotalLengthString.Append(t.ToString(CultureInfo.InvariantCulture));
                    resultTotalLengthString.Append(
                                                   finalTotalLength.Seconds > 0
                                                       ? t == 1 ? " Minute, " : " Minutes, "
                                                       : t == 1 ? " Minute " : " Minutes ");
                }

                // Seconds are printed last and get no trailing separator.
                if (finalTotalLength.Seconds > 0)
                {
                    int t = finalTotalLength.Seconds;
                    resultTotalLengthString.Append(t.ToString(CultureInfo.InvariantCulture));
                    resultTotalLengthString.Append(t == 1 ? " second" : " seconds");
                }

                resultTotalLengthString.Append(")");

                return resultTotalLengthString.ToString();
            }
        }

        /// <summary>
        /// Writing this property changes startTimePicket. Once Initialise has subscribed
        /// StartTimePicketValueChanged, that write raises the handler, unless startup or
        /// startStopAtBeingChangedByCode is set.
        /// </summary>
        public DateTime StartTimePickerValue
        {
            get
            {
                return this.startTimePicket.DateTime;
            }

            set
            {
                this.startTimePicket.DateTime = value;
            }
        }

        /// <summary>
        /// Picker bounds are set by Initialise and TimeIntervalSelectedValueChanged, and read back
        /// by UpdateScreen when it limits the stored start and stop times.
        /// </summary>
        public DateTime StartTimePickerMaxDate
        {
            get
            {
                return this.startTimePicket.Properties.MaxValue;
            }

            set
            {
                this.startTimePicket.Properties.MaxValue = value;
            }
        }

        public DateTime StartTimePickerMinDate
        {
            get
            {
                return this.startTimePicket.Properties.MinValue;
            }

            set
            {
                this.startTimePicket.Properties.MinValue = value;
            }
        }

        /// <summary>
        /// Writing this property raises stopTimePicker_DateTimeChanged, which the designer wires.
        /// Code paths set startStopAtBeingChangedByCode first, so the write is not taken as a user
        /// choice.
        /// </summary>
        public DateTime StopTimePickerValue
        {
            get
            {
                return this.stopTimePicker.DateTime;
            }

            set
            {
                this.stopTimePicker.DateTime = value;
            }
        }

        public DateTime StopTimePickerMaxDate
        {
            get
            {
                return this.stopTimePicker.Properties.MaxValue;
            }

            set
            {
                this.stopTimePicker.Properties.MaxValue = value;
            }
        }

        public DateTime StopTimePickerMinDate
        {
            get
            {
                return this.stopTimePicker.Properties.MinValue;
            }

            set
            {
                this.stopTimePicker.Properties.MinValue = value;
            }
        }

        /// <summary>
        /// Returns value1 − value2, or zero when either value is not IsSet. For example, 12:00 −
        /// 10:00 gives 2 hours.
        /// </summary>
        private TimeSpan GetDifference(DateTimeOrNotSpecified value1, DateTimeOrNotSpecified value2)
        {
            if (value1.State != DateTimeOrNotSpecifiedState.IsSet || value2.State != DateTimeOrNotSpecifiedState.IsSet)
            {
                return TimeSpan.Zero;
            }

            return value1.Value - value2.Value;
        }

        /// <summary>
        /// Converts Celsius to Fahrenheit only when the display unit is F; for example, 100 becomes
        /// 212. Otherwise the value is returned unchanged.
        /// </summary>
        internal decimal MakeF(decimal value)
        {
            if (this.DisplayTemperatureUnits == ReadingValueUnitsOrSpecialEnum.F)
            {
                return value * 1.8M + 32.0M;
            }

            return value;
        }

        /// <summary>
        /// Instrument description passed to Initialise. It supplies memory size, interval bounds
        /// and alarm-limit bounds, and stays null until Initialise is called.
        /// </summary>
        private ILoggerType InputType;

        public bool IsDefaultConfiguring;

        /// <summary>
        /// Stores the low-alarm enable flag on sensor 0 and enables the low-limit editor to match.
        /// This also runs when Initialise sets the checkbox from the loaded settings.
        /// </summary>
        private void underAlarm1Enable_CheckedChanged(object sender, System.EventArgs e)
        {
            ((IWriteableSensorSettings)this._settings.Sensors[0]).LowAlarmEnabled = (sender as CheckEdit).Checked;
            this.CommonAlarmCheckBoxChange(sender as CheckEdit, this.DisplayInput1Low);
        }

        /// <summary>
        /// High-alarm counterpart of the handler above.
        /// </summary>
        private void overAlarm1Enable_CheckedChanged(object sender, System.EventArgs e)
        {
            ((IWriteableSensorSettings)this._settings.Sensors[0]).HighAlarmEnabled = (sender as CheckEdit).Checked;
            this.CommonAlarmCheckBoxChange(sender as CheckEdit, this.DisplayInput1High);
        }

        private void CommonAlarmCheckBoxChange(CheckEdit cb, Control matchingNumberic)
        {
            matchingNumberic.Enabled = cb.Checked;
        }

        /// <summary>
        /// Ignored while UpdateLimitNumberics is writing the controls. Otherwise it stores the new
        /// high limit and caps the low editor 0.1 below it, in the high limit's own units; for
        /// example, 30.0 °C caps the low at 29.9 °C. It then re-syncs both editors.
        /// </summary>
        private void highAlarm1_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.ulnLock.IsWriteLockHeld)
            {
                return;
            }

            ((IWriteableSensorSettings)this._settings.Sensors[0]).HighLimit = this.DisplayInput1High.Value;
            this.DisplayInput1Low.HighLimitCantGoAbove = this.IncreaseByInNativeUnits(
                this._settings.Sensors[0].HighLimit, -0.1M);
            this.UpdateLimitNumberics();
        }

        /// <summary>
        /// Mirror of the high handler: a low limit of 5.0 gives the high editor a floor of 5.1 in
        /// the same units.
        /// </summary>
        private void lowAlarm1_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.ulnLock.IsWriteLockHeld)
            {
                return;
            }

            ((IWriteableSensorSettings)this._settings.Sensors[0]).LowLimit = this.DisplayInput1Low.Value;
            this.DisplayInput1High.LowLimitCantGoBelow = this.IncreaseByInNativeUnits(
                this._settings.Sensors[0].LowLimit, 0.1M);
            this.UpdateLimitNumberics();
        }

        private void textBox1_TextChanged(object sender, System.EventArgs e)
        {
            // Every text change is stored at once. The designer caps the box at 31 characters, and
            // textBox1_KeyPress rejects filtered characters as they are typed.
            this._settings.InstrumentName = this.textBox1.Text;
        }

        /// <summary>
        /// Walks the control tree depth first and gives each System.Windows.Forms.TableLayoutPanel
        /// it finds single-line cell borders.
        /// </summary>
        private void SetBorder(Control control)
        {
            TableLayoutPanel tableLayoutPanel = control as TableLayoutPanel;
            if (tableLayoutPanel != null)
            {
                tableLayoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
            }

            if (control.HasChildren)
            {
                foreach (Control child in control.Controls)
                {
                    this.SetBorder(child);
                }
            }
        }

        private void ConfigureInstrumentUserControl_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Each of the seven instruction boxes writes its own slot in InstructionText, indices 0 to
        /// 6, on every text change.
        /// </summary>
        private void instructions1_TextChanged(object sender, System.EventArgs e)
        {
            this._settings.InstructionText[0] = ((TextEdit)sender).Text;
        }

        private void instruction2_TextChanged(object sender, System.EventArgs e)
        {
            this._settings.InstructionText[1] = ((TextEdit)sender).Text;
        }

        private void instructions3_TextChanged(object sender, System.EventArgs e)
        {
            this._settings.InstructionText[2] = ((TextEdit)sender).Text;
        }

        private void instructions4_TextChanged(object sender, System.EventArgs e)
        {
            this._settings.InstructionText[3] = ((TextEdit)sender).Text;
        }

        private void instructions5_TextChanged(object sender, System.EventArgs e)
        {
            this._settings.InstructionText[4] = ((TextEdit)sender).Text;
        }

        private void instructions6_TextChanged(object sender, System.EventArgs e)
        {
            this._settings.InstructionText[5] = ((TextEdit)sender).Text;
        }

        private void instructions7_TextChanged(object sender, System.EventArgs e)
        {
            this._settings.InstructionText[6] = ((TextEdit)sender).Text;
        }

        /// <summary>
        /// Loads one instrument's settings into the control. It must follow
        /// Initialise(IMSDataSourceHost), because MakeF and UpdateScreen read the host format. The
        /// method finishes with UpdateScreen(true), which clears startup.
        /// </summary>
        internal void Initialise(ILoggerSettings value, ILoggerType instrumentType, decimal? batteryLevel)
        {
            // Set again so that a repeated call also ignores the handler events raised while the
            // controls are refilled.
            this.startup = true;
            this.InputType = instrumentType;
            // Both limit editors take sensor 0's description, which they use for range and units.
            this.DisplayInput1High.InputType = instrumentType.SensorInformation[0];
            this.DisplayInput1Low.InputType = instrumentType.SensorInformation[0];

            // A fresh backing object with one sensor is created, and the sensor reports changes
            // through the backing object's SetIsDirty. After CopySettingsFrom, the dirty flag is
            // cleared so that only later edits mark the settings as changed.
            this._settings = new ConfigureInstrumentUserControlBacking();
            this._settings.Sensors = new ISensorSettings[]
                                         {
                                             new ConfigureInstrumentUserControlBackingSensorSettings(
                                                 ((ConfigureInstrumentUserControlBacking)this._settings).SetIsDirty)
                                         };
            this._settings.CopySettingsFrom(value);
            ((ConfigureInstrumentUserControlBacking)this._settings).SetIsDirty(false);
            // Only StartWhenPassingLimit gives Rising; every other mode gives Falling.
            // UpdateScreen(true) sets the value again for the two threshold modes.
            this.gradient = this._settings.StartMode == StartModeEnum.StartWhenPassingLimit
                                ? TargetTemperatureGradient.Rising
                                : TargetTemperatureGradient.Falling;

            // The checkboxes copy the caller's enable flags. A limit whose units are Off forces
            // its box off. Each change raises the checkbox handler, which writes the flag into the
            // new backing sensor.
            bool limitValueChanged = false;
            this.OverAlarmEnabled.Checked = value.Sensors[0].HighAlarmEnabled;
            this.UnderAlarmEnabled.Checked = value.Sensors[0].LowAlarmEnabled;

            if (value.Sensors[0].HighLimit.Units == ReadingValueUnitsOrSpecialEnum.Off)
            {
                this.OverAlarmEnabled.Checked = false;
            }

            if (value.Sensors[0].LowLimit.Units == ReadingValueUnitsOrSpecialEnum.Off)
            {
                this.UnderAlarmEnabled.Checked = false;
            }

            // A limit outside the instrument's range, compared in °C, is replaced. The high
            // becomes 4000 / 10 = 400 by integer division, or 752 through MakeF when the display
            // is °F. The low becomes −100, or −148 in °F.
            if (value.Sensors[0].HighLimit.ToDegreesC() > instrumentType.SensorInformation[0].MaximumAlarmLimitInC)
            {
                limitValueChanged = true;

                ((IWriteableSensorSettings)this._settings.Sensors[0]).HighLimit =
                    new ReadingValue(this.DisplayTemperatureUnits, this.MakeF(4000 / 10));
            }

            if (value.Sensors[0].LowLimit.ToDegreesC() < instrumentType.SensorInformation[0].MinimumAlarmLimitInC)
            {
                limitValueChanged = true;

                ((IWriteableSensorSettings)this._settings.Sensors[0]).LowLimit =
                    new ReadingValue(this.DisplayTemperatureUnits, this.MakeF(-1000 / 10));
            }

            // A limit marked Unavailable is replaced by the instrument's own bound in display
            // units. Because this runs after the range check, it wins if both conditions apply.
            if (value.Sensors[0].HighLimit.Units == ReadingValueUnitsOrSpecialEnum.Unavailable)
            {
                ((IWriteableSensorSettings)this._settings.Sensors[0]).HighLimit = new ReadingValue(
                    this.DisplayTemperatureUnits, this.MakeF(instrumentType.SensorInformation[0].MaximumAlarmLimitInC));
            }

            if (value.Sensors[0].LowLimit.Units == ReadingValueUnitsOrSpecialEnum.Unavailable)
            {
                ((IWriteableSensorSettings)this._settings.Sensors[0]).LowLimit = new ReadingValue(
                    this.DisplayTemperatureUnits, this.MakeF(instrumentType.SensorInformation[0].MinimumAlarmLimitInC));
            }

            // One message covers either replacement; Unavailable substitutions alone show none.
            if (limitValueChanged)
            {
                XtraMessageBox.Show(
                    @"The limits have been changed so that they fit between the allowable values for your instrument");
            }

            // A stored interval below the instrument's minimum is raised to that minimum.
            if (this._settings.IntervalBetweenReadings < instrumentType.MinimumReadingInterval)
            {
                this._settings.IntervalBetweenReadings = instrumentType.MinimumReadingInterval;
            }

            // Rebuilds the interval list from the instrument's bounds, replacing the defaults.
            // With a 10-second minimum it adds 10, 16, ..., 58 seconds. With a 2-second minimum it
            // adds 2 seconds, then 6, 12, ..., 54. A maximum above 2 minutes adds every whole
            // minute from 1 up to that maximum.
            this.timeInterval.Properties.Items.Clear();

            if (this.InputType.MinimumReadingInterval < TimeSpan.FromMinutes(1))
            {
                var seconds = (int)this.InputType.MinimumReadingInterval.TotalSeconds;

                if (seconds < 6)
                {
                    this.timeInterval.Properties.Items.Add(
                        new IntervalWrapItem(
                            TimeSpan.FromSeconds(this.InputType.MinimumReadingInterval.TotalSeconds)));
                    seconds = 6;
                }

                for (int i = seconds; i < 60; i += 6)
                {
                    this.timeInterval.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(i)));
                }
            }

            if (this.InputType.MaximumReadingInterval > TimeSpan.FromMinutes(2))
            {
                for (int i = 1; i <= this.InputType.MaximumReadingInterval.TotalMinutes; i++)
                {
                    this.timeInterval.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(i)));
                }
            }

            // Copies up to seven instruction lines; fewer stored lines leave the remaining boxes
            // as they are. Setting Text raises the TextChanged handlers, which write the same text
            // back into the backing settings.
            if (value.InstructionText.Count > 0)
            {
                this.instructions1.Text = value.InstructionText[0];
            }

            if (value.InstructionText.Count > 1)
            {
                this.instruction2.Text = value.InstructionText[1];
            }

            if (value.InstructionText.Count > 2)
            {
                this.instructions3.Text = value.InstructionText[2];
            }

            if (value.InstructionText.Count > 3)
            {
                this.instructions4.Text = value.InstructionText[3];
            }

            if (value.InstructionText.Count > 4)
            {
                this.instructions5.Text = value.InstructionText[4];
            }

            if (value.InstructionText.Count > 5)
            {
                this.instructions6.Text = value.InstructionText[5];
            }

            if (value.InstructionText.Count > 6)
            {
                this.instructions7.Text = value.InstructionText[6];
            }

            // A stored start time is moved to at least 10 minutes from now, and a stored stop time
            // to at least 20 minutes from now. These property setters already call
            // UpdateScreen(false) here, before SetupSelector runs.
            if (this.LogStartsAutomaticallyAt != null)
            {
                if (this.LogStartsAutomaticallyAt < DateTime.Now + TimeSpan.FromMinutes(10))
                {
                    this.LogStartsAutomaticallyAt = DateTime.Now + TimeSpan.FromMinutes(10);
                }
            }

            if (this.LogStopsAutomaticallyAt != null)
            {
                if (this.LogStopsAutomaticallyAt < DateTime.Now + TimeSpan.FromMinutes(20))
                {
                    this.LogStopsAutomaticallyAt = DateTime.Now + TimeSpan.FromMinutes(20);
                }
            }

            if (batteryLevel != null)
            {
                // A known battery level is shown as level + 1. An unknown level disables the
                // battery group and shows 1.
                this.batteryMeter.Value = batteryLevel.Value + (decimal)1.0;
            }
            else
            {
                this.groupBox2.Enabled = false;
                this.batteryMeter.Enabled = false;
                this.batteryMeter.Value = (decimal)1.0;
            }

            // The delay lists must be filled before UpdateScreen(true) selects the stored delay in
            // them.
            this.SetupSelector();

            // The start picker allows 10 minutes to 24 hours from now. The stop picker's earliest
            // time is the start plus three intervals, or 90 seconds when no interval is selected,
            // and its latest is that plus 16000 intervals. For example, a 12:00 start at 60
            // seconds allows a stop from 12:03 to about 11 days later.
            this.StartTimePickerMaxDate = DateTime.Now + TimeSpan.FromHours(24);
            this.StartTimePickerMinDate = DateTime.Now + TimeSpan.FromMinutes(10);
            this.StopTimePickerMaxDate = DateTime.Now + TimeSpan.FromHours(16000 * 24);
            this.StopTimePickerMinDate = DateTime.Now;
            if (this.StartTimePickerValue < DateTime.Now)
            {
                this.StartTimePickerValue = DateTime.Now;
            }

            this.StopTimePickerMinDate = this.StartTimePickerValue + TimeSpan.FromSeconds(
                (this.timeInterval.SelectedItem != null) ? (this.timeInterval.SelectedItem
                                                                as IntervalWrapItem).Value.TotalSeconds * 3 : 90);

            this.StopTimePickerMaxDate = (this.timeInterval.SelectedItem != null) ? 
                                            this.StopTimePickerMinDate + TimeSpan.FromSeconds(16000 * (this.timeInterval.SelectedItem as IntervalWrapItem).Value.TotalSeconds) : 
                                            this.StopTimePickerMinDate + TimeSpan.FromHours(16000 * 24);
            // Subscribed only now, so the start picker writes made during loading do not reach the
            // handler.
            this.startTimePicket.DateTimeChanged += this.StartTimePicketValueChanged;

            // The first-time pass sets the radios, delay selectors and threshold value, wires the
            // delay handlers and clears startup.
            this.UpdateScreen(true);
        }

        /// <summary>
        /// delaySelector gets 21 choices from 0 seconds to 12 hours, and delayWhenSelector gets 5
        /// choices from 30 minutes to 12 hours; both start at index 0. DelayValueChanged is not yet
        /// attached, so these selections raise nothing.
        /// </summary>
        private void SetupSelector()
        {
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 0, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 0, 6)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 0, 12)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 0, 18)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 0, 24)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 0, 30)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 1, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 2, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 3, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 4, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 5, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 6, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 7, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 8, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 9, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 10, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 30, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 1, 0, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 2, 0, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 4, 0, 0)));
            this.delaySelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 12, 0, 0)));
            this.delaySelector.SelectedIndex = 0;

            this.delayWhenSelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 0, 30, 0)));
            this.delayWhenSelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 1, 0, 0)));
            this.delayWhenSelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 2, 0, 0)));
            this.delayWhenSelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 4, 0, 0)));
            this.delayWhenSelector.Properties.Items.Add(new IntervalWrapItem(new TimeSpan(0, 12, 0, 0)));

            this.delayWhenSelector.SelectedIndex = 0;
        }

        /// <summary>
        /// Besides disposing the designer components, it unsubscribes from the host's format event
        /// and disposes the lock, then sets it to null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            if (this.theHost != null)
            {
                this.theHost.ApplicationWideDisplayFormatChanged -= this.ApplicationWideDisplayFormatChanged;
            }

            if (this.ulnLock != null)
            {
                this.ulnLock.Dispose();
                this.ulnLock = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the reading unchanged when its units already match the display. Otherwise it
        /// converts and rounds to one decimal place, and the timestamp becomes NotSpecified. For
        /// example, 212 °F becomes 100.0 °C, and 37 °C becomes 98.6 °F.
        /// </summary>
        private SavedReading ConvertToDisplayTemperature(SavedReading value)
        {
            if (this.AreEqual(value.Units, this.DisplayTemperatureUnits))
            {
                return value;
            }

            switch (this.DisplayTemperatureUnits)
            {
                case ReadingValueUnitsOrSpecialEnum.C:
                    {
                        return new SavedReading(
                            SavedReading.UnitsEnum.DegC, 
                            Math.Round((value.Reading - (decimal)32.0) / (decimal)1.8, 1), 
                            UtcDateTimeOrNotSpecified.NotSpecified);
                    }

                case ReadingValueUnitsOrSpecialEnum.F:
                    {
                        return new SavedReading(
                            SavedReading.UnitsEnum.DegF, 
                            Math.Round(value.Reading * (decimal)1.8 + (decimal)32.0, 1), 
                            UtcDateTimeOrNotSpecified.NotSpecified);
                    }

                default:
                    // DisplayTemperatureUnits returns only C or F, so through it this branch is
                    // not reached.
                    throw new ArgumentException("value");
            }
        }

        /// <summary>
        /// True only for the pairs DegC/C and DegF/F; every other unit, including the special
        /// values, compares as unequal.
        /// </summary>
        private bool AreEqual(SavedReading.UnitsEnum units, ReadingValueUnitsOrSpecialEnum displayTemperatureUnits)
        {
            switch (displayTemperatureUnits)
            {
                case ReadingValueUnitsOrSpecialEnum.Unknown:
                    return false;

                case ReadingValueUnitsOrSpecialEnum.C:
                    {
                        if (units == SavedReading.UnitsEnum.DegC)
                        {
                            return true;
                        }

                        break;
                    }

                case ReadingValueUnitsOrSpecialEnum.F:
                    {
                        if (units == SavedReading.UnitsEnum.DegF)
                        {
                            return true;
                        }

                        break;
                    }

                case ReadingValueUnitsOrSpecialEnum.InUse:
                    return false;
                case ReadingValueUnitsOrSpecialEnum.Off:
                    return false;
                case ReadingValueUnitsOrSpecialEnum.Unavailable:
                    return false;
                case ReadingValueUnitsOrSpecialEnum.OutOfRange:
                    return false;
                default:
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Builds the date mask from the host's time settings. UTC display uses a 24-hour clock,
        /// and local time uses 12-hour with an AM/PM designator. The date is month-first when the
        /// time choice is June30th2015_2359, and day-first otherwise.
        /// </summary>
        private string GenerateCustomFormatForDateTimePicker()
        {
            DataViewerPipelineCommon.TimeServices.TimeDisplayFormat displayFormat =
                DataViewerPipelineCommon.TimeServices.GetTimeDisplayFormat();

            DataViewerPipelineCommon.TimeServices.TimeChoices timeFormat =
                DataViewerPipelineCommon.TimeServices.GetTimeFormat();

            switch (displayFormat)
            {
                case DataViewerPipelineCommon.TimeServices.TimeDisplayFormat.TimeInUTC:
                    {
                        if (timeFormat != DataViewerPipelineCommon.TimeServices.TimeChoices.June30th2015_2359)
                        {
                            return "dd/MM/yyyy HH:mm:ss";
                        }

                        return "MM/dd/yyyy HH:mm:ss";
                    }

                case DataViewerPipelineCommon.TimeServices.TimeDisplayFormat.TimeInLocalTimeZone:
                    {
                        if (timeFormat != DataViewerPipelineCommon.TimeServices.TimeChoices.June30th2015_2359)
                        {
                            return "dd/MM/yyyy hh:mm:ss tt";
                        }

                        return "MM/dd/yyyy hh:mm:ss tt";
                    }

                default:
                    {
                        return "dd/MM/yyyy HH:mm:ss";
                    }
            }
        }

        /// <summary>
        /// The count is stored on every change. Only a user edit selects rbStopAfter and switches
        /// the mode to StopAfterXReadings; a write by UpdateScreen just stores the value.
        /// </summary>
        private void NumericUpDown1ValueChanged(object sender, System.EventArgs e)
        {
            this._settings.StopAfterXReadings = (int)this.numericUpDown1.Value;
            if (!this.noReadingsBeingChangedByCode)
            {
                this.rbStopAfter.Checked = true; 
                this.StopAfterXReadingsRadioCheckedChanged();
            }

            this.totalLength.Text = this.TotalLogLengthString;
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Sets a manual start directly on the backing object. The delay then goes through the
        /// StartDelay property, whose setter also refreshes the screen.
        /// </summary>
        private void StartManuallyCheckedChanged(object sender, System.EventArgs e)
        {
            this._settings.StartMode = StartModeEnum.StartManually;
            this.StartDelay = TimeSpan.Zero;
            this.totalLength.Text = this.TotalLogLengthString;
        }

        /// <summary>
        /// Ignored during loading. A user edit selects rbStartAt and stores the picker value as the
        /// start time. CheckMinValuesForStartStop then pushes both pickers forward if needed, and
        /// the summary text is rebuilt.
        /// </summary>
        private void StartTimePicketValueChanged(object sender, System.EventArgs e)
        {
            if (this.startup)
            {
                return;
            }

            if (!this.startStopAtBeingChangedByCode)
            {
                this.rbStartAt.Checked = true; 
            }

            if (!this.startStopAtBeingChangedByCode)
            {
                this._settings.LogStartsAutomaticallyAt = this.StartTimePickerValue.ToDateTimeOrNotSpecified();
            }

            this.CheckMinValuesForStartStop();
            this.totalLength.Text = this.TotalLogLengthString;
        }

        /// <summary>
        /// Switches to a software stop once loading is over, then rebuilds the summary text.
        /// </summary>
        private void StopWithSoftwareCheckedChanged(object sender, System.EventArgs e)
        {
            if (this.startup)
            {
                return;
            }

            this._settings.StopMode = StopModeEnum.StopSoftware;
            this.totalLength.Text = this.TotalLogLengthString;
        }

        /// <summary>
        /// Warns, for user choices only, when the interval is under 6 seconds. It then recomputes
        /// the stop picker's window as Initialise does, with the start picker moved up to now if it
        /// lies in the past. Once loading is over, it stores the interval and rebuilds the summary
        /// text.
        /// </summary>
        private void TimeIntervalSelectedValueChanged(object sender, System.EventArgs e)
        {
            bool wasWarning = false;

            // The flag is saved and restored, not just cleared, so a call made while code already
            // holds the flag leaves it set.
            bool currentStartStopChangedByCode = this.startStopAtBeingChangedByCode;

            IntervalWrapItem selectedItem = this.timeInterval.SelectedItem as IntervalWrapItem;
            if (selectedItem != null && selectedItem.Value < TimeSpan.FromSeconds(6))
            {
                wasWarning = true;

                // warn them
                if (!this.timeIntervalBeingSelectedByCode)
                {
                    XtraMessageBox.Show(
                        "Choosing a time interval of less than 6 seconds will significantly reduce the battery life of this instrument.", 
                        "Battery Life Warning", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Warning, 
                        MessageBoxDefaultButton.Button1);
                }
            }

            // Held while the picker bounds and values change, so the picker handlers do not treat
            // these writes as user edits.
            this.startStopAtBeingChangedByCode = true;

            this.StopTimePickerMaxDate = DateTime.Now + TimeSpan.FromHours(16000 * 24);
            this.StopTimePickerMinDate = DateTime.Now;
            if (this.StartTimePickerValue < DateTime.Now)
            {
                this.StartTimePickerValue = DateTime.Now;
            }

            this.StopTimePickerMinDate = this.StartTimePickerValue + TimeSpan.FromSeconds(
                (this.timeInterval.SelectedItem != null) ? (this.timeInterval.SelectedItem
                                                                as IntervalWrapItem).Value.TotalSeconds * 3 : 90);

            this.StopTimePickerMaxDate = (this.timeInterval.SelectedItem != null) ? 
                                             this.StopTimePickerMinDate + TimeSpan.FromSeconds(
                                                 16000
                                                 * (this.timeInterval.SelectedItem as IntervalWrapItem).Value
                                                 .TotalSeconds) : this.StopTimePickerMinDate + TimeSpan.FromHours(
                                                     16000 * 24);

            this.startStopAtBeingChangedByCode = currentStartStopChangedByCode;

            if (this.startup)
            {
                return;
            }

            IntervalWrapItem value = this.timeInterval.SelectedItem as IntervalWrapItem;

            if (value != null)
            {
                this._settings.IntervalBetweenReadings = value.Value;
            }

            this.totalLength.Text = wasWarning ? this.TotalLogLengthString : this.TotalLogLengthString;
        }

        /// <summary>
        /// Converts Celsius to whole Fahrenheit; for example, 85 becomes 185, and 4.5 gives 40.1,
        /// which rounds to 40.
        /// </summary>
        private decimal CtoFforLimits(decimal value)
        {
            return decimal.Round(value * 1.8M + 32.0M);
        }

        /// <summary>
        /// The same mask string drives display, editing and input masking, so all three stay
        /// consistent.
        /// </summary>
        private void SetDateEditFormat(DateEdit control, string formatMask)
        {
            control.Properties.DisplayFormat.FormatString = formatMask;
            control.Properties.EditFormat.FormatString = formatMask;
            control.Properties.EditMask = formatMask;
            control.Properties.MaskSettings.MaskExpression = formatMask;
        }

        /// <summary>
        /// Pushes the backing settings into every control and rebuilds the summary text. firstTime
        /// adds the one-time radio, selector and threshold setup. The host must implement
        /// IMSDataSourceHost8; otherwise the "as" cast yields null and the call throws
        /// NullReferenceException.
        /// </summary>
        private void UpdateScreen(bool firstTime = false)
        {
            UnitsType displayUnits = ((IMSDataSourceHost2)(this.theHost as IMSDataSourceHost8)).RequestDisplayFormat2().UnitsAsEnum;
            this.SetDateEditFormat(this.startTimePicket, this.GenerateCustomFormatForDateTimePicker());
            this.SetDateEditFormat(this.stopTimePicker, this.GenerateCustomFormatForDateTimePicker());

            this.totalLength.Text = this.TotalLogLengthString;

            // Both bounds are read in °C from sensor 0's description.
            decimal maxFahrenheit = this.InputType.SensorInformation[0].MaximumAlarmLimitInC;

            decimal minFahrenheit = this.InputType.SensorInformation[0].MinimumAlarmLimitInC;

            // The threshold editor's range sits 2 units inside the instrument's range, in the
            // host's display units. For example, an 85 °C maximum gives 83 in °C, or 185 − 2 = 183
            // in °F.
            this.delayLimit.Properties.MaxValue = (displayUnits == UnitsType.DegC)
                                                      ? maxFahrenheit - (decimal)2
                                                      : this.CtoFforLimits(maxFahrenheit) - (decimal)2;

            this.delayLimit.Properties.MinValue = (displayUnits == UnitsType.DegC)
                                                      ? minFahrenheit + (decimal)2
                                                      : this.CtoFforLimits(minFahrenheit) + (decimal)2;

            if (firstTime)
            {
                if (displayUnits == UnitsType.DegC)
                {
                    this.tempLabel.Text = "°C";
                }
                else
                {
                    this.tempLabel.Text = "°F";
                }

                // gradientBox lists "below" then "above", so Rising selects index 1. Its handler
                // returns here because startup is still true.
                this.gradientBox.SelectedIndex = this.gradient == TargetTemperatureGradient.Rising ? 1 : 0;

                // Setting Checked in code raises no Click event, so these selections update the
                // radios without running the mode handlers.
                switch (this._settings.StartMode)
                {
                    case StartModeEnum.StartWhenFull:
                    case StartModeEnum.StartManually:
                        this.rbStartDelay.Checked = true;
                        break;
                    case StartModeEnum.StartScheduled:
                        {
                            this.rbStartAt.Checked = true; 
                            this.stopTimePicker.Enabled = true;
                            this.rbStopAt.Enabled = true;
                            break;
                        }

                    case StartModeEnum.StartWhenPassingLimitFalling:
                        {
                            this.rbStartWhen.Checked = true;
                            this.gradient = TargetTemperatureGradient.Falling;
                            break;
                        }

                    case StartModeEnum.StartWhenPassingLimit:
                        {
                            this.rbStartWhen.Checked = true;
                            this.gradient = TargetTemperatureGradient.Rising;
                            break;
                        }

                    default:
                        this.rbStartDelay.Checked = true;
                        break;
                }

                // Plain and "OrButton" variants of each stop mode select the same radio.
                switch (this._settings.StopMode)
                {
                    case StopModeEnum.StopWhenFull:
                    case StopModeEnum.StopSoftware:
                        this.rbStopWhen.Checked = true;
                        break;
                    case StopModeEnum.StopScheduled:
                        this.rbStopAt.Checked = true;
                        break;
                    case StopModeEnum.StopAfterXReadings:
                        this.rbStopAfter.Checked = true;
                        break;
                    case StopModeEnum.StopScheduledOrButton:
                        this.rbStopAt.Checked = true;
                        break;
                    case StopModeEnum.StopAfterXReadingsOrButton:
                        this.rbStopAfter.Checked = true;
                        break;
                    case StopModeEnum.StopWhenFullOrButton:
                        this.rbStopWhen.Checked = true;
                        break;
                    default:
                        this.rbStopWhen.Checked = true;
                        break;
                }

                // In threshold modes, the stored delay becomes startInTargetStart and is selected
                // in delayWhenSelector, while delaySelector goes back to its first entry. Other
                // modes select it in delaySelector instead. When no entry matches, the index-0
                // choice from SetupSelector remains.
                if (this._settings.StartMode == StartModeEnum.StartWhenPassingLimitFalling
                    || this._settings.StartMode == StartModeEnum.StartWhenPassingLimit)
                {
                    this.startInTargetStart = this._settings.StartDelay;
                    foreach (IntervalWrapItem item in
                        this.delayWhenSelector.Properties.Items.Cast<IntervalWrapItem>().Where(
                            item => item.Value == this._settings.StartDelay))
                    {
                        this.delayWhenSelector.SelectedItem = item;
                    }

                    this.delaySelector.SelectedIndex = 0;
                }
                else
                {
                    foreach (IntervalWrapItem item in
                        this.delaySelector.Properties.Items.Cast<IntervalWrapItem>().Where(
                            item => item.Value == this._settings.StartDelay))
                    {
                        this.delaySelector.SelectedItem = item;
                    }

                    this.delayWhenSelector.SelectedIndex = 0;
                }

                // The stored threshold is converted to display units, then clamped into the
                // editor's range. For example, 212 °F shown in °C gives (212 − 32) × 50 / 90 =
                // 100, and 100 °C shown in °F gives 100 × 90 / 50 + 32 = 212.
                decimal newLimitValue = this._settings.StartWhenPassingLimit.Reading;
                if (displayUnits == UnitsType.DegC
                    && this._settings.StartWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.F)
                {
                    newLimitValue = (this._settings.StartWhenPassingLimit.Reading - (decimal)32.0) * (decimal)50.0
                                    / (decimal)90.0;
                }
                else if (displayUnits == UnitsType.DegF
                         && this._settings.StartWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.C)
                {
                    newLimitValue = this._settings.StartWhenPassingLimit.Reading * (decimal)90.0 / (decimal)50.0
                                    + (decimal)32.0;
                }

                if (newLimitValue < this.delayLimit.Properties.MinValue)
                {
                    newLimitValue = this.delayLimit.Properties.MinValue;
                }

                if (newLimitValue > this.delayLimit.Properties.MaxValue)
                {
                    newLimitValue = this.delayLimit.Properties.MaxValue;
                }

                this.delayLimit.Value = newLimitValue < this.delayLimit.Properties.MinValue
                                            ? this.delayLimit.Properties.MinValue
                                            : newLimitValue;
                // Attached only after the stored values are in place, so loading them does not
                // trigger DelayValueChanged; startup is cleared right after.
                this.delaySelector.SelectedIndexChanged += this.DelayValueChanged;
                this.delayWhenSelector.SelectedIndexChanged += this.DelayValueChanged;

                this.startup = false;
            }

            // Runs on every call, so a display-unit change also re-renders both limit editors.
            this.DisplayInput1High.DisplayUnits = this.DisplayTemperatureUnits;
            this.DisplayInput1Low.DisplayUnits = this.DisplayTemperatureUnits;

            this.DisplayInput1High.Value = this._settings.Sensors[0].HighLimit;
            this.DisplayInput1Low.Value = this._settings.Sensors[0].LowLimit;

            this.UpdateLimitNumberics();

            // Selects the list entry equal to the stored interval; if none matches, the previous
            // selection stays.
            this.timeIntervalBeingSelectedByCode = true;

            foreach (IntervalWrapItem item in this.timeInterval.Properties.Items.Cast<IntervalWrapItem>().Where(
                item => item.Value == this._settings.IntervalBetweenReadings))
            {
                this.timeInterval.SelectedItem = item;
            }

            this.timeIntervalBeingSelectedByCode = false;

            this.noReadingsBeingChangedByCode = true;

            // A count below 1 becomes 1, then it is clamped to the editor's range of 3 to 16000;
            // for example, 0 becomes 1, then 3. If the shown value changes,
            // NumericUpDown1ValueChanged writes it back into the settings.
            if (this._settings.StopAfterXReadings < 1)
            {
                this._settings.StopAfterXReadings = 1;
            }

            this.numericUpDown1.Value = this.FitWithinLimits(this.numericUpDown1, this._settings.StopAfterXReadings);

            this.noReadingsBeingChangedByCode = false;

            // Held while both pickers are written, so their handlers neither select radios nor
            // overwrite the stored times. Exceptions from the writes are swallowed, so a rejected
            // value leaves the picker as it was.
            this.startStopAtBeingChangedByCode = true;

            try
            {
                // A stored start earlier than the picker's minimum is raised to it; with no stored
                // start, the picker shows now + 10 minutes. The shown value is then stored back as
                // a set time.
                var wip2 = this._settings.LogStartsAutomaticallyAt.ToNullableDateTime();
                if (wip2 != null)
                {
                    if (wip2.Value < this.StartTimePickerMinDate)
                    {
                        wip2 = this.StartTimePickerMinDate;
                    }

                    this.StartTimePickerValue = wip2.Value;
                }
                else
                {
                    this.StartTimePickerValue = DateTime.Now + TimeSpan.FromMinutes(10);
                }

                this._settings.LogStartsAutomaticallyAt = new DateTimeOrNotSpecified
                                                              {
                                                                  Value = this.StartTimePickerValue, 
                                                                  State = DateTimeOrNotSpecifiedState.IsSet
                                                              };
            }
            catch (Exception)
            {
            }

            try
            {
                // A stored stop time is raised to now, then to the picker's minimum; with none,
                // the picker shows now + 10 minutes. Unlike the start time, the result is not
                // stored back.
                var wip2 = this._settings.LogStopsAutomaticallyAt.ToNullableDateTime();

                if (wip2 != null)
                {
                    if (wip2.Value < DateTime.Now)
                    {
                        wip2 = DateTime.Now;
                    }

                    if (wip2.Value < this.StopTimePickerMinDate)
                    {
                        wip2 = this.StopTimePickerMinDate;
                    }

                    this.StopTimePickerValue = wip2.Value;
                }
                else
                {
                    this.StopTimePickerValue = DateTime.Now + TimeSpan.FromMinutes(10);
                }
            }
            catch (Exception)
            {
            }

            this.startStopAtBeingChangedByCode = false;

            // Runs after the flag is cleared, so it can act on the pickers.
            this.CheckMinValuesForStartStop();

            this.textBox1.Text = this._settings.InstrumentName;
            this.totalLength.Text = this.TotalLogLengthString;
        }

        /// <summary>
        /// Returns "immediately" for zero. Otherwise it joins the hours, minutes and seconds
        /// components; the days component is not included. For example, 1 hour and 30 seconds gives
        /// "1 Hour, 30 Seconds".
        /// </summary>
        private string MakeHumanizeString(TimeSpan value)
        {
            if (value == TimeSpan.Zero)
            {
                return "immediately";
            }

            bool hasDone = false;

            StringBuilder result = new StringBuilder();
            if (value.Hours > 0)
            {
                if (value.Hours > 1)
                {
                    result.Append(value.Hours);
                    result.Append(" Hours");
                    hasDone = true;
                }
                else
                {
                    result.Append("1 Hour");
                    hasDone = true;
                }
            }

            if (value.Minutes > 0)
            {
                if (hasDone)
                {
                    result.Append(", ");
                }

                if (value.Minutes > 1)
                {
                    result.Append(value.Minutes);
                    result.Append(" Minutes");
                    hasDone = true;
                }
                else
                {
                    result.Append("1 Minute");
                }
            }

            if (value.Seconds > 0)
            {
                if (hasDone)
                {
                    result.Append(", ");
                }

                if (value.Seconds > 1)
                {
                    result.Append(value.Seconds);
                    result.Append(" Seconds");
                    hasDone = true;
                }
                else
                {
                    result.Append("1 Second");
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Moves a past start up to now and keeps the stop at least one interval after the start.
        /// For example, at 10:00 with a 60-second interval, a 09:00 start and a 10:00:30 stop
        /// become 10:00 and 10:01. Failures are shown only when a debugger is attached.
        /// </summary>
        private void CheckMinValuesForStartStop()
        {
            if (this.startStopAtBeingChangedByCode)
            {
                return;
            }

            bool currentStartStopChangedByCode = this.startStopAtBeingChangedByCode;
            try
            {
                // Set while both pickers are written, so their change handlers do not re-enter
                // here or change the modes.
                this.startStopAtBeingChangedByCode = true;
                DateTime start = this.StartTimePickerValue;
                DateTime stop = this.StopTimePickerValue;

                if (start < DateTime.Now)
                {
                    start = DateTime.Now;
                }

                if (stop < (start + this._settings.IntervalBetweenReadings))
                {
                    stop = start + this._settings.IntervalBetweenReadings;
                }

                this.StartTimePickerValue = start;
                this.StopTimePickerValue = stop;
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                {
                    XtraMessageBox.Show("Unable to update start/stop timepickers");
                }
            }

            this.startStopAtBeingChangedByCode = currentStartStopChangedByCode;
        }

        /// <summary>
        /// Don't allow invalid combinations of values and limits to exist
        /// High must always be greater than low.
        /// High must always be greater than LowLimitCantGoBelow.
        /// Low must always be less than HighLimitCantGoAbove.
        /// HighLimitCantGoAbove and LowLimitCantGoBelow default to instrument maximum and minimums.
        /// </summary>
        private void UpdateLimitNumberics()
        {
            // Returns when already inside, for example when called from a ValueChanged handler
            // that this method's own writes raised. A second EnterWriteLock on the same thread
            // would throw instead.
            if (this.ulnLock.IsWriteLockHeld)
            {
                return;
            }

            // A missing limit defaults to the instrument's bound in °C.
            if (this._settings.Sensors[0].HighLimit == null)
            {
                ((IWriteableSensorSettings)this._settings.Sensors[0]).HighLimit = new ReadingValue(
                    ReadingValueUnitsOrSpecialEnum.C, this.InputType.SensorInformation[0].MaximumAlarmLimitInC);
            }

            if (this._settings.Sensors[0].LowLimit == null)
            {
                ((IWriteableSensorSettings)this._settings.Sensors[0]).LowLimit = new ReadingValue(
                    ReadingValueUnitsOrSpecialEnum.C, this.InputType.SensorInformation[0].MinimumAlarmLimitInC);
            }

            this.ulnLock.EnterWriteLock();

            // Both values are written first; then each editor's bound is set 0.1 inside the other
            // limit. For example, a low of 5.0 and a high of 30.0 give a high floor of 5.1 and a
            // low ceiling of 29.9.
            this.DisplayInput1High.Value = this._settings.Sensors[0].HighLimit;
            this.DisplayInput1Low.Value = this._settings.Sensors[0].LowLimit;
            this.DisplayInput1High.LowLimitCantGoBelow = this.IncreaseByInNativeUnits(
                this._settings.Sensors[0].LowLimit, 0.1M);
            this.DisplayInput1Low.HighLimitCantGoAbove = this.IncreaseByInNativeUnits(
                this._settings.Sensors[0].HighLimit, -0.1M);

            Trace.WriteLine("High 1 value " + this.DisplayInput1High.Value.Reading.ToString());
            Trace.WriteLine("High 1 Min Value " + this.DisplayInput1High.LowLimitCantGoBelow.Reading.ToString());

            this.ulnLock.ExitWriteLock();
        }

        /// <summary>
        /// Adds to the reading and keeps its units, so −0.1 on 30.0 °C gives 29.9 °C. The
        /// SavedReading overload also keeps the timestamp.
        /// </summary>
        private ReadingValue IncreaseByInNativeUnits(ReadingValue src, decimal v)
        {
            return new ReadingValue(src.Units, src.Reading + v);
        }

        private SavedReading IncreaseByInNativeUnits(SavedReading src, decimal v)
        {
            return new SavedReading(src.Units, src.Reading + v, src.IndicatedDateTime);
        }

        /// <summary>
        /// Clamps to the editor's range. The minimum is checked last, so it wins if the minimum
        /// exceeds the maximum.
        /// </summary>
        private decimal FitWithinLimits(SpinEdit numericUpDown, decimal p)
        {
            decimal returnValue = p;
            if (p > numericUpDown.Properties.MaxValue)
            {
                returnValue = numericUpDown.Properties.MaxValue;
            }

            if (p < numericUpDown.Properties.MinValue)
            {
                returnValue = numericUpDown.Properties.MinValue;
            }

            return returnValue;
        }

        /// <summary>
        /// Ignored during loading. Otherwise it re-reads the host format and refreshes every
        /// control in the new units.
        /// </summary>
        private void ApplicationWideDisplayFormatChanged(object sender, DisplayFormatEventArgs e)
        {
            if (this.startup)
            {
                return;
            }

            this.readingDisplayFormat = this.theHost.RequestDisplayFormat();
            this.readingDisplayFormat = this.theHost.RequestDisplayFormat();
            this.UpdateScreen();
        }

        /// <summary>
        /// A scheduled stop is offered only with a scheduled start, so the stop picker and rbStopAt
        /// are disabled and a stop-at choice moves to rbStopWhen. After loading, the
        /// delayWhenSelector value sets both StartDelay and startInTargetStart, and the start mode
        /// follows the gradient.
        /// </summary>
        private void startAtTemperature_CheckedChanged(object sender, System.EventArgs e)
        {
            this.stopTimePicker.Enabled = false;
            this.rbStopAt.Enabled = false;
            if (this.rbStopAt.Checked)
            {
                this.rbStopWhen.Checked = true;
            }

            if (this.startup)
            {
                return;
            }

            this.StartDelay = this.startInTargetStart = (this.delayWhenSelector.SelectedItem as IntervalWrapItem).Value;

            if (this.rbStartWhen.Checked)
            {
                this._settings.StartMode = this.gradient == TargetTemperatureGradient.Rising
                                               ? StartModeEnum.StartWhenPassingLimit
                                               : StartModeEnum.StartWhenPassingLimitFalling;
                this.totalLength.Text = this.TotalLogLengthString;
            }
        }

        /// <summary>
        /// Shared by gradientBox, delayLimit, delaySelector and delayWhenSelector. While
        /// rbStartWhen is checked, every change re-derives the threshold start mode from the
        /// gradient, then applies the one value the sender changed.
        /// </summary>
        private void DelayValueChanged(object sender, System.EventArgs e)
        {
            if (this.startup)
            {
                return;
            }

            if (sender == this.gradientBox)
            {
                this.gradient = this.gradientBox.SelectedIndex == 0
                                    ? TargetTemperatureGradient.Falling
                                    : TargetTemperatureGradient.Rising;
            }

            if (this.rbStartWhen.Checked)
            {
                this._settings.StartMode = this.gradient == TargetTemperatureGradient.Rising
                                               ? StartModeEnum.StartWhenPassingLimit
                                               : StartModeEnum.StartWhenPassingLimitFalling;
                this.totalLength.Text = this.TotalLogLengthString;
            }

            if (sender == this.delayLimit)
            {
                // The threshold is stored in the host's current display units. It goes through the
                // Settings getter, which also copies the picker and selector values into the
                // backing object first.
                this.Settings.StartWhenPassingLimit = new ReadingValue(
                    ((IMSDataSourceHost2)(this.theHost as IMSDataSourceHost8)).RequestDisplayFormat2().UnitsAsEnum
                    == UnitsType.DegC ? ReadingValueUnitsOrSpecialEnum.C : ReadingValueUnitsOrSpecialEnum.F, 
                    this.delayLimit.Value);
            }

            if (sender == this.delaySelector)
            {
                this.StartDelay = (this.delaySelector.SelectedItem as IntervalWrapItem).Value;
            }

            if (sender == this.delayWhenSelector)
            {
                this.StartDelay = this.startInTargetStart = (this.delayWhenSelector.SelectedItem as IntervalWrapItem).Value;
            }
        }

        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Backspace is let through even though '\x8' is in the filter list, so typed text can
            // still be deleted.
            if (e.KeyChar == 0x08)
            {
                return;
            }

            if (this.filterCharacters.Contains(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ignored during loading. A user edit selects rbStopAt, switches to a scheduled stop and
        /// stores the picker value; the times are then checked and the summary text is rebuilt.
        /// </summary>
        private void stopTimePicker_DateTimeChanged(object sender, System.EventArgs e)
        {
            if (this.startup)
            {
                return;
            }

            if (!this.startStopAtBeingChangedByCode)
            {
                this.rbStopAt.Checked = true;
                this.StopAtPredefinedTimeCheckedChanged();
            }

            if (!this.startStopAtBeingChangedByCode)
            {
                this._settings.LogStopsAutomaticallyAt = this.StopTimePickerValue.ToDateTimeOrNotSpecified();
            }

            this.CheckMinValuesForStartStop();
            this.totalLength.Text = this.TotalLogLengthString;
        }

        /// <summary>
        /// A delayed manual start cannot use a scheduled stop, so the stop-at choice moves to
        /// rbStopWhen and those controls are disabled. After loading, the delay comes from
        /// delaySelector.
        /// </summary>
        private void StartWithDelayCheckedChanged()
        {
            if (this.rbStopAt.Checked)
            {
                this.rbStopWhen.Checked = true;
            }

            this.stopTimePicker.Enabled = false;
            this.rbStopAt.Enabled = false;

            if (this.startup)
            {
                return;
            }

            this.StartDelay = (this.delaySelector.SelectedItem as IntervalWrapItem).Value;
            this._settings.StartMode = StartModeEnum.StartManually;
            this.totalLength.Text = this.TotalLogLengthString;
        }

        /// <summary>
        /// Re-enables the scheduled-stop controls that the other start modes disable; after
        /// loading, it sets a scheduled start.
        /// </summary>
        private void StartsAtTimeRadioCheckedChanged()
        {
            this.stopTimePicker.Enabled = true;
            this.rbStopAt.Enabled = true;

            if (this.startup)
            {
                return;
            }

            this._settings.StartMode = StartModeEnum.StartScheduled;
            this.totalLength.Text = this.TotalLogLengthString;
        }

        /// <summary>
        /// Same steps as the event-handler overload above, called from rbStartWhen_Click.
        /// </summary>
        private void startAtTemperature_CheckedChanged()
        {
            this.stopTimePicker.Enabled = false;
            this.rbStopAt.Enabled = false;
            if (this.rbStopAt.Checked)
            {
                this.rbStopWhen.Checked = true;
            }

            if (this.startup)
            {
                return;
            }

            this.StartDelay = this.startInTargetStart = (this.delayWhenSelector.SelectedItem as IntervalWrapItem).Value;

            if (this.rbStartWhen.Checked)
            {
                this._settings.StartMode = this.gradient == TargetTemperatureGradient.Rising
                                               ? StartModeEnum.StartWhenPassingLimit
                                               : StartModeEnum.StartWhenPassingLimitFalling;
                this.totalLength.Text = this.TotalLogLengthString;
            }
        }

        /// <summary>
        /// Each stop handler sets its mode only after loading, then rebuilds the summary text.
        /// </summary>
        private void StopAfterXReadingsRadioCheckedChanged()
        {
            if (this.startup)
            {
                return;
            }

            this._settings.StopMode = StopModeEnum.StopAfterXReadings;
            this.totalLength.Text = this.TotalLogLengthString;
        }

        private void StopAtPredefinedTimeCheckedChanged()
        {
            if (this.startup)
            {
                return;
            }

            this._settings.StopMode = StopModeEnum.StopScheduled;
            this.totalLength.Text = this.TotalLogLengthString;
        }

        private void StopWhenFullCheckedChanged()
        {
            if (this.startup)
            {
                return;
            }

            this._settings.StopMode = StopModeEnum.StopWhenFull;
            this.totalLength.Text = this.TotalLogLengthString;
        }

        /// <summary>
        /// Modes change on Click, not CheckedChanged, so radios selected in code, as UpdateScreen
        /// does, leave the settings untouched.
        /// </summary>
        private void rbStartDelay_Click(object sender, System.EventArgs e)
        {
            this.StartWithDelayCheckedChanged();
        }

        private void rbStartAt_Click(object sender, System.EventArgs e)
        {
            this.StartsAtTimeRadioCheckedChanged();
        }

        private void rbStartWhen_Click(object sender, System.EventArgs e)
        {
            this.startAtTemperature_CheckedChanged();
        }

        private void rbStopWhen_Click(object sender, System.EventArgs e)
        {
            this.StopWhenFullCheckedChanged();
        }

        private void rbStopAfter_Click(object sender, System.EventArgs e)
        {
            this.StopAfterXReadingsRadioCheckedChanged();
        }

        private void rbStopAt_Click(object sender, System.EventArgs e)
        {
            this.StopAtPredefinedTimeCheckedChanged();
        }

        #region Nested Types

        /// <summary>
        /// Combo box entry for a saved reading; the list shows its invariant-culture text.
        /// </summary>
        private class ComboBoxDisplayItem
        {
            private readonly SavedReading value;

            public ComboBoxDisplayItem(SavedReading value)
            {
                this.value = value;
            }

            public SavedReading Value
            {
                get
                {
                    return this.value;
                }
            }

            public override string ToString()
            {
                return this.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Combo box entry for a TimeSpan. UpdateScreen matches Value against the stored interval
        /// and delay. ToString gives "0 Seconds" below one whole second, "1 Minute, 30 seconds" for
        /// 90 seconds, and "2 Hours " for 2 hours; hours come from TotalHours, so 25 hours prints
        /// as "25 Hours ".
        /// </summary>
        private class IntervalWrapItem
        {
            private readonly TimeSpan value;

            public IntervalWrapItem(TimeSpan value)
            {
                this.value = value;
            }

            public TimeSpan Value
            {
                get
                {
                    return this.value;
                }
            }

            public override string ToString()
            {
                var result = new StringBuilder();
                var v = this.value;
                if ((int)v.TotalSeconds == 0)
                {
                    return "0 Seconds";
                }

                if (v.TotalHours >= 1)
                {
                    int xHours = (int)v.TotalHours;
                    result.Append(xHours.ToString(CultureInfo.InvariantCulture));
                    if (v.Minutes > 0)
                    {
                        result.Append(xHours == 1 ? " Hour, " : " Hours, ");
                    }
                    else
                    {
                        result.Append(xHours == 1 ? " Hour " : " Hours ");
                    }
                }

                if (v.Minutes >= 1)
                {
                    int xMinutes = v.Minutes;
                    result.Append(xMinutes.ToString(CultureInfo.InvariantCulture));
                    if (v.Seconds > 0)
                    {
                        result.Append(xMinutes == 1 ? " Minute, " : " Minutes, ");
                    }
                    else
                    {
                        result.Append(xMinutes == 1 ? " Minute " : " Minutes ");
                    }
                }

                if (v.Seconds > 0)
                {
                    int xSeconds = v.Seconds;
                    result.Append(xSeconds.ToString(CultureInfo.InvariantCulture));
                    result.Append(xSeconds == 1 ? " second" : " seconds");
                }

                return result.ToString();
            }
        }

        public enum StartOnSpecialParkClicked : int
        {
            Unknown = 0,

            DoNotLink = 1,

            TemperatureGradient = 2,

            TargetValue = 3,

            StartDelay = 4
        }

        /// <summary>
        /// Rising pairs with StartWhenPassingLimit and Falling with StartWhenPassingLimitFalling;
        /// Unknown is only the field's starting value.
        /// </summary>
        public enum TargetTemperatureGradient : int
        {
            Unknown = 0,

            Rising = 1,

            Falling = 2
        }

        #endregion

    }
}
