/*
 * Backs a dialog that edits the settings of a four-input temperature logger before they are
 * written back. Initialize clones the source settings into a writable copy, and every bound
 * property reads and writes that copy. The properties also raise PropertyChanged for the other
 * properties whose value follows from them. Start and stop times are clamped into minimum and
 * maximum windows when read, and a clock delegate supplies "now" so time-based results can be
 * controlled. Four child view models, one per input, are created lazily over the same copy and
 * share one counter of enabled inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using MSDataSource.AddInViews;
using System.ComponentModel;
using Humanizer;
using Humanizer.Localisation;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using TORLANOR.ThermaDataStudio.FourInputLogger.LoggerSettingsExtensions;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// Initialize must run before any member that touches settings, because the parameterless
    /// constructor leaves settings null.
    /// </summary>
    internal class ConfigureInstrumentViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Writable clone of the settings passed to Initialize; the caller's object is never edited
        /// directly.
        /// </summary>
        private IWriteableLoggerSettings2 settings;
        private ILoggerType loggerType;
        private UnitsType displayIn;
        private int? batteryLevel;
        private ConfigureInputViewModel _input1;
        private ConfigureInputViewModel _input2;
        private ConfigureInputViewModel _input3;
        private ConfigureInputViewModel _input4;
        /// <summary>
        /// Start and stop modes saved when multiple logs are switched on, so they can be restored
        /// when the option is switched off; null means nothing is saved.
        /// </summary>
        private StartModeEnum? oldStart;
        private StopModeEnum? oldStop;
        private static DateTime GetNow() => DateTime.Now;
        /// <summary>
        /// Clock used for default times and durations; Initialize may replace it with an injected
        /// delegate.
        /// </summary>
        private Func<DateTime> _getNow = new Func<DateTime>(GetNow);
        private DateTime _stopLoggingAtMaximum;
        private DateTime _stopLoggingAtMinimum;
        private DateTime _startLoggingAtMaximum;
        private DateTime _startLoggingAtMinimum;

        /// <summary>
        /// Lazily built cache for ReadingIntervalChoices.
        /// </summary>
        private List<TimeSpan> _values = null;
        private List<TimeSpan> _delayChoices = null;

        /// <summary>
        /// Sets the start window to between five minutes and one day from now. The stop window
        /// opens one minute after the start minimum and spans 4,080,000 minutes, which is about
        /// 2,833 days.
        /// </summary>
        public ConfigureInstrumentViewModel()
        {
            settings = null;
            loggerType = new FourInputLoggerType();
            StartLoggingAtMinimum = _getNow() + TimeSpan.FromMinutes(5);
            StartLoggingAtMaximum = _getNow() + TimeSpan.FromDays(1);
            StopLoggingAtMinimum = StartLoggingAtMinimum + TimeSpan.FromMinutes(1);
            StopLoggingAtMaximum = StopLoggingAtMinimum + TimeSpan.FromMinutes(4080000);
        }

        public ConfigureInstrumentViewModel(ILoggerSettings2 source, UnitsType displayUnits, int? batteryLevel = null, Func<DateTime> getNow = null) : this()
        {
            Initialize(source, displayUnits, batteryLevel, getNow);
        }

        /// <summary>
        /// Throws unless the source defines at least four sensors, since Input1 to Input4 index
        /// sensors 0 to 3. A specified start or stop time that is already in the past is moved to
        /// five or six minutes from now, so the stop time stays after the start time.
        /// </summary>
        public void Initialize(ILoggerSettings2 source, UnitsType displayUnits, int? batteryLevel, Func<DateTime> getNow = null)
        {
            if (source.Sensors.Length < 4) throw new ArgumentOutOfRangeException("source", source, "Source should have 4 inputs defined");
            settings = source.CloneAsWriteable();
            if (settings.LogStartsAutomaticallyAt.State == DateTimeOrNotSpecifiedState.SpecifiedValue) if (settings.LogStartsAutomaticallyAt.Value < DateTime.Now) settings.LogStartsAutomaticallyAt.Value = _getNow() + TimeSpan.FromMinutes(5);
            if (settings.LogStopsAutomaticallyAt.State == DateTimeOrNotSpecifiedState.SpecifiedValue) if (settings.LogStopsAutomaticallyAt.Value < DateTime.Now) settings.LogStopsAutomaticallyAt.Value = _getNow() + TimeSpan.FromMinutes(6);
            displayIn = displayUnits;
            this.batteryLevel = batteryLevel;
            if (null != getNow) _getNow = getNow;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Before the copy is handed back, the clamped StartLoggingAt and StopLoggingAt are written
        /// into it when the current modes use them. The caller therefore receives times inside the
        /// allowed windows, not the raw stored ones.
        /// </summary>
        public IWriteableLoggerSettings2 Settings
        {
            get
            {
                if (settings.StartMode == StartModeEnum.StartAt) settings.LogStartsAutomaticallyAt = new DateTimeOrNotSpecified() { Value = StartLoggingAt, State = DateTimeOrNotSpecifiedState.SpecifiedValue };
                if (settings.StopMode == StopModeEnum.StopBasedOnDateTime || settings.StopMode == StopModeEnum.StopMultiLogBasedOnDateTime) settings.LogStopsAutomaticallyAt = new DateTimeOrNotSpecified() { Value = StopLoggingAt, State = DateTimeOrNotSpecifiedState.SpecifiedValue };
                return settings;
            }
        }

        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so a setter can call this
        /// without arguments.
        /// </summary>
        internal void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (null != PropertyChanged) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Passed as a delegate to each input view model, so each input can count the enabled
        /// inputs across all four sensors at the moment it asks.
        /// </summary>
        private int GetNumberOfSensorsEnabled()
        {
            int result = 0;
            foreach (var sensor in settings.Sensors) if (sensor.InputEnabled) result++;
            return result;
        }
        public ConfigureInputViewModel Input1
        {
            get
            {
                // Created on first access and reused afterwards; it wraps sensor 0 of the writable
                // copy, so edits made through it land in settings.
                if (null == _input1) _input1 = new ConfigureInputViewModel("Input 1", settings.Sensors[0] as IWriteableSensorSettings, displayIn, loggerType.SensorInformation[0], GetNumberOfSensorsEnabled);
                return _input1;
            }
        }
        public ConfigureInputViewModel Input2
        {
            get
            {
                if (null == _input2) _input2 = new ConfigureInputViewModel("Input 2", settings.Sensors[1] as IWriteableSensorSettings, displayIn, loggerType.SensorInformation[1], GetNumberOfSensorsEnabled);
                return _input2;
            }
        }
        public ConfigureInputViewModel Input3
        {
            get
            {
                if (null == _input3) _input3 = new ConfigureInputViewModel("Input 3", settings.Sensors[2] as IWriteableSensorSettings, displayIn, loggerType.SensorInformation[2], GetNumberOfSensorsEnabled);
                return _input3;
            }
        }
        public ConfigureInputViewModel Input4
        {
            get
            {
                if (null == _input4) _input4 = new ConfigureInputViewModel("Input 4", settings.Sensors[3] as IWriteableSensorSettings, displayIn, loggerType.SensorInformation[3], GetNumberOfSensorsEnabled);
                return _input4;
            }
        }

        /// <summary>
        /// Builds the text that shows the expected total log time from the start and stop modes.
        /// Any other combination, such as a multi-log stop based on date and time, gives an empty
        /// string. For example, a 60-second interval with StopAfterReadings of 1000 gives 60,000
        /// seconds, which Humanize shows as 16 hours and 40 minutes, with at most four units from
        /// days down to seconds.
        /// </summary>
        public string LogDuration
        {
            get
            {
                switch (settings.StartMode)
                {
                    case StartModeEnum.StartAt:
                        switch (settings.StopMode)
                        {
                            case StopModeEnum.StopManually:
                            case StopModeEnum.StopWhenMemoryIsFull:
                                return $"(Total up to {TimeSpan.FromSeconds(ReadingInterval.TotalSeconds * loggerType.NumberOfReadingsInMemory).Humanize(4, null, TimeUnit.Day, TimeUnit.Second)})";
                            case StopModeEnum.StopBasedOnDateTime:
                                // A fixed start time gives an exact span between the two clamped
                                // times.
                                return $"(Total {(StopLoggingAt - StartLoggingAt).Humanize(4, null, TimeUnit.Day, TimeUnit.Second)})";
                            case StopModeEnum.StopMultiLog:
                                return $"(Total up to {TimeSpan.FromSeconds(ReadingInterval.TotalSeconds * StopAfterReadings).Humanize(4, null, TimeUnit.Day, TimeUnit.Second)})";
                        }
                        break;

                    case StartModeEnum.StartManually:
                    case StartModeEnum.StartDelayed:
                        switch (settings.StopMode)
                        {
                            case StopModeEnum.StopManually:
                            case StopModeEnum.StopWhenMemoryIsFull:
                                if(AllowMultipleLogs)
                                {
                                    return $"(Total up to {TimeSpan.FromSeconds(ReadingInterval.TotalSeconds * loggerType.NumberOfReadingsInMemory).Humanize(4, null, TimeUnit.Day, TimeUnit.Second)} across all logs)";
                                }

                                return $"(Total up to {TimeSpan.FromSeconds(ReadingInterval.TotalSeconds * loggerType.NumberOfReadingsInMemory).Humanize(4, null, TimeUnit.Day, TimeUnit.Second)})";
                            case StopModeEnum.StopBasedOnDateTime:
                                // With a manual or delayed start the begin time is unknown, so the
                                // span is measured from the current clock time and is only an
                                // upper bound.
                                return $"(Total up to {(StopLoggingAt - _getNow()).Humanize(4, null, TimeUnit.Day, TimeUnit.Second)})";
                            case StopModeEnum.StopMultiLog:
                                return $"(Total up to {TimeSpan.FromSeconds(ReadingInterval.TotalSeconds * StopAfterReadings).Humanize(4, null, TimeUnit.Day, TimeUnit.Second)})";
                        }
                        break;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The empty name tells bindings that all properties changed. After that, each public
        /// property found by reflection is also raised by name.
        /// </summary>
        internal void NotifyAllPropertiesChanged()
        {
            NotifyPropertyChanged("");
            foreach(var property in this.GetType().GetProperties())
            {
                NotifyPropertyChanged(property.Name);
            }
        }

        public int NumberOfReadings => loggerType.NumberOfReadingsInMemory;
        public int NameMaxLength => loggerType.InstrumentNameMaximumLength;
        public string InstrumentName
        {
            get => settings.InstrumentName;
            set
            {
                if (null == value) throw new ArgumentNullException("value");
                // The limit is counted in UTF-8 bytes, not characters, so a name with accented
                // letters reaches the limit sooner; for example, "é" takes two bytes.
                if (UTF8Encoding.UTF8.GetBytes(value).Length > NameMaxLength) throw new ArgumentOutOfRangeException("value", "Must be limited to " + NameMaxLength.ToString() + " bytes in length");
                settings.InstrumentName = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Builds and caches 21 fixed intervals from 1 second to 12 hours; the same list instance
        /// is returned on later calls.
        /// </summary>
        public List<TimeSpan> ReadingIntervalChoices
        {
            get
            {
                if (null == _values )
                {
                    _values = new List<TimeSpan>();
                    _values.Add(TimeSpan.FromSeconds(1));
                    _values.Add(TimeSpan.FromSeconds(6));
                    _values.Add(TimeSpan.FromSeconds(12));
                    _values.Add(TimeSpan.FromSeconds(18));
                    _values.Add(TimeSpan.FromSeconds(24));
                    _values.Add(TimeSpan.FromSeconds(30));
                    _values.Add(TimeSpan.FromMinutes(1));
                    _values.Add(TimeSpan.FromMinutes(2));
                    _values.Add(TimeSpan.FromMinutes(3));
                    _values.Add(TimeSpan.FromMinutes(4));
                    _values.Add(TimeSpan.FromMinutes(5));
                    _values.Add(TimeSpan.FromMinutes(6));
                    _values.Add(TimeSpan.FromMinutes(7));
                    _values.Add(TimeSpan.FromMinutes(8));
                    _values.Add(TimeSpan.FromMinutes(9));
                    _values.Add(TimeSpan.FromMinutes(10));
                    _values.Add(TimeSpan.FromMinutes(30));
                    _values.Add(TimeSpan.FromMinutes(60));
                    _values.Add(TimeSpan.FromMinutes(60*2));
                    _values.Add(TimeSpan.FromMinutes(60*4));
                    _values.Add(TimeSpan.FromMinutes(60*12));

                }
                return _values;
            }
        }

        /// <summary>
        /// Builds and caches 10 delay options; zero comes first, so index 0 means no delay.
        /// </summary>
        public List<TimeSpan> DelayChoices
        {
            get
            {
                if (null == _delayChoices)
                {
                    _delayChoices = new List<TimeSpan>();
                    _delayChoices.Add(TimeSpan.Zero);
                    _delayChoices.Add(TimeSpan.FromSeconds(30));
                    _delayChoices.Add(TimeSpan.FromMinutes(1));
                    _delayChoices.Add(TimeSpan.FromMinutes(5));
                    _delayChoices.Add(TimeSpan.FromMinutes(10));
                    _delayChoices.Add(TimeSpan.FromMinutes(30));
                    _delayChoices.Add(TimeSpan.FromMinutes(60));
                    _delayChoices.Add(TimeSpan.FromMinutes(60*2));
                    _delayChoices.Add(TimeSpan.FromMinutes(60*4));
                    _delayChoices.Add(TimeSpan.FromMinutes(60*12));

                }
                return _delayChoices;
            }

        }
        /// <summary>
        /// When the stored delay is not one of DelayChoices, the getter resets it to the first
        /// choice, zero, through the setter. Reading this property can therefore change settings
        /// and raise PropertyChanged.
        /// </summary>
        public TimeSpan Delay
        {
            get
            {
                TimeSpan currentValue = settings.StartDelay;
                if(DelayChoices.Contains(currentValue))
                {
                    return currentValue;
                }
                else
                {
                    Delay = DelayChoices[0];
                    return Delay;
                }
            }
            set
            {
                // Zero skips the range checks, so "no delay" is always accepted even when the
                // logger's minimum is above zero.
                if(value != TimeSpan.Zero)
                {
                    if(value < loggerType.MinimumStartDelayAfterButtonPushed)
                    {
                        // The bound is stored and announced before the throw, so the binding shows
                        // the clamped value while the caller still sees the error.
                        settings.StartDelay = loggerType.MinimumStartDelayAfterButtonPushed;
                        NotifyPropertyChanged();
                        throw new ArgumentOutOfRangeException(nameof(Delay));
                    }
                    if(value > loggerType.MaximumStartDelayAfterButtonPushed)
                    {
                        settings.StartDelay = loggerType.MaximumStartDelayAfterButtonPushed;
                        NotifyPropertyChanged();
                        throw new ArgumentOutOfRangeException(nameof(Delay));
                    }
                }
                settings.StartDelay = value;
                NotifyPropertyChanged();
            }
        }

        public TimeSpan ReadingInterval
        {
            get => settings.IntervalBetweenReadings;
            // Values are stored without checks against ReadingIntervalChoices. LogDuration is
            // raised as well because it multiplies this interval.
            set
            {
                settings.IntervalBetweenReadings = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }

        public string StopManuallyText => AllowMultipleLogs ? "With button on instrument" : "Manually (software or button)";
        public string StartManuallyText => AllowMultipleLogs ? "With button on instrument" : "Manually (software or button)";
        /// <summary>
        /// When no battery level was supplied, the meter is hidden and BatteryLevel falls back to
        /// 200.
        /// </summary>
        public bool BatteryMeterVisible => batteryLevel.HasValue;
        public int BatteryLevel => batteryLevel ?? 200;

        public bool EnableSounder
        {
            get => settings.EnableSounder;
            set
            {
                settings.EnableSounder = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The branch depends on the previous value, not the new one. Going from off to on saves
        /// the current modes, then forces a manual stop and a delayed start. Any set made while it
        /// was already on restores the saved modes, if there are any, and clears them.
        /// </summary>
        public bool AllowMultipleLogs
        {
            get => settings.MultipleLogsAllowed;
            set
            {
                var oldValue = settings.MultipleLogsAllowed;
                settings.MultipleLogsAllowed = value;
                if (!oldValue) // false to true.
                {
                    oldStart = settings.StartMode;
                    oldStop = settings.StopMode;
                    StopManuallySelected = true;
                    DelayedStartSelected = true;
                }
                else
                {
                    if (oldStart != null)
                    {
                        settings.StartMode = oldStart.Value;
                        oldStart = null;
                        NotifyPropertyChanged(nameof(ManualStartSelected));
                        NotifyPropertyChanged(nameof(DelayedStartSelected));
                        NotifyPropertyChanged(nameof(StartAtTimeSelected));
                    }
                    if (oldStop != null)
                    {
                        settings.StopMode = oldStop.Value;
                        oldStop = null;
                        NotifyPropertyChanged(nameof(StopAtTimeSelected));
                        NotifyPropertyChanged(nameof(StopAfterXReadingsSelected));
                        NotifyPropertyChanged(nameof(StopWhenFullSelected));
                        NotifyPropertyChanged(nameof(StopManuallySelected));
                    }
                }
                NotifyPropertyChanged(nameof(StartManuallyText));
                NotifyPropertyChanged(nameof(StopManuallyText));
                NotifyPropertyChanged(nameof(AllowMultipleLogs));
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }

        /// <summary>
        /// Acts like a radio button: only true changes the mode. False only raises notifications,
        /// because the option chosen next sets the mode itself.
        /// </summary>
        public bool ManualStartSelected
        {
            get => settings.StartMode == StartModeEnum.StartManually;
            set
            {
                if (value) settings.StartMode = StartModeEnum.StartManually;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(DelayedStartSelected));
                NotifyPropertyChanged(nameof(StartAtTimeSelected));
                NotifyPropertyChanged(nameof(LogDuration));

            }
        }
        public bool DelayedStartSelected
        {
            get => settings.StartMode == StartModeEnum.StartDelayed;
            set
            {
                if (value) settings.StartMode = StartModeEnum.StartDelayed;
                NotifyPropertyChanged(nameof(ManualStartSelected));
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(StartAtTimeSelected));
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }
        public bool StartAtTimeSelected
        {
            get => settings.StartMode == StartModeEnum.StartAt;
            set
            {
                if (value)
                {
                    settings.StartMode = StartModeEnum.StartAt;
                    // Selecting a timed start writes the clamped start time into settings at once,
                    // so a stored time outside the window is replaced.
                    settings.LogStartsAutomaticallyAt = new DateTimeOrNotSpecified() { Value = StartLoggingAt, State = DateTimeOrNotSpecifiedState.SpecifiedValue };
                }
                NotifyPropertyChanged(nameof(ManualStartSelected));
                NotifyPropertyChanged(nameof(DelayedStartSelected));
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }
        public bool StopManuallySelected
        {
            get => settings.StopMode == StopModeEnum.StopManually;
            set
            {
                if (value) settings.StopMode = StopModeEnum.StopManually;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(StopAtTimeSelected));
                NotifyPropertyChanged(nameof(StopAfterXReadingsSelected));
                NotifyPropertyChanged(nameof(StopWhenFullSelected));
                NotifyPropertyChanged(nameof(StopManuallySelected));
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }
        public bool StopWhenFullSelected
        {
            get => settings.StopMode == StopModeEnum.StopWhenMemoryIsFull;
            set
            {
                if (value) settings.StopMode = StopModeEnum.StopWhenMemoryIsFull;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(StopAtTimeSelected));
                NotifyPropertyChanged(nameof(StopAfterXReadingsSelected));
                NotifyPropertyChanged(nameof(StopWhenFullSelected));
                NotifyPropertyChanged(nameof(StopManuallySelected));
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }
        public bool StopAfterXReadingsSelected
        {
            get => settings.StopMode == StopModeEnum.StopMultiLog;
            set
            {
                if (value) settings.StopMode = StopModeEnum.StopMultiLog;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(StopAtTimeSelected));
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(StopWhenFullSelected));
                NotifyPropertyChanged(nameof(StopManuallySelected));
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }
        public bool StopAtTimeSelected
        {
            get => settings.StopMode == StopModeEnum.StopBasedOnDateTime;
            set
            {
                if (value)
                {
                    settings.StopMode = StopModeEnum.StopBasedOnDateTime;
                    // Selecting a timed stop writes the clamped stop time into settings at once,
                    // in the same way as the timed start.
                    settings.LogStopsAutomaticallyAt = new DateTimeOrNotSpecified() { Value = StopLoggingAt, State = DateTimeOrNotSpecifiedState.SpecifiedValue };
                }
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(StopAtTimeSelected));
                NotifyPropertyChanged(nameof(StopAfterXReadingsSelected));
                NotifyPropertyChanged(nameof(StopWhenFullSelected));
                NotifyPropertyChanged(nameof(StopManuallySelected));
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }

        /// <summary>
        /// Accepts 1 up to the logger's memory capacity, and otherwise throws before anything is
        /// stored. Setting a count also selects the stop-after-readings mode.
        /// </summary>
        public int StopAfterReadings
        {
            get => settings.StopAfterXReadings;
            set
            {
                if (value < 1) throw new ArgumentOutOfRangeException(nameof(StopAfterReadings));
                if (value > loggerType.NumberOfReadingsInMemory) throw new ArgumentOutOfRangeException(nameof(StopAfterReadings));
                settings.StopAfterXReadings = value;
                StopAfterXReadingsSelected = true;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }

        /// <summary>
        /// Event-handler signature for the delay drop-down: opening the list selects delayed start,
        /// so choosing a delay also picks the mode.
        /// </summary>
        public void DelayChoicesDroppedDown(object sender, EventArgs e)
        {
            DelayedStartSelected = true;
        }

        public DateTime StopLoggingAtMaximum
        {
            get => _stopLoggingAtMaximum;
            set
            {
                _stopLoggingAtMaximum = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime StopLoggingAtMinimum
        {
            get => _stopLoggingAtMinimum;
            set
            {
                _stopLoggingAtMinimum = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime StartLoggingAtMaximum
        {
            get => _startLoggingAtMaximum;
            set
            {
                _startLoggingAtMaximum = value;
                NotifyPropertyChanged();
            }
        }

        public DateTime StartLoggingAtMinimum
        {
            get => _startLoggingAtMinimum;
            set
            {
                _startLoggingAtMinimum = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The stored time is converted to local time and kept strictly inside the window. For
        /// example, with a minimum of 10:05 and a stored time of 09:00, the getter returns
        /// 10:05:01; a time past the maximum returns the maximum minus one second.
        /// </summary>
        public DateTime StartLoggingAt
        {
            get
            {
                var timeFromSettings = settings.LogStartsAutomaticallyAt.Value.ToLocalTime();
                if (timeFromSettings < StartLoggingAtMinimum) return StartLoggingAtMinimum + TimeSpan.FromSeconds(1);
                if (timeFromSettings > StartLoggingAtMaximum) return StartLoggingAtMaximum - TimeSpan.FromSeconds(1);
                return timeFromSettings;
            }
            set
            {
                // Stored as given, with no clamp; the getter clamps it when read.
                settings.LogStartsAutomaticallyAt = NewDateTimeOrNotSpecified(value);
                // Keeps the stop time at least one reading interval after the new start. For
                // example, start 14:00 with a 10-minute interval forces stop to at least 14:10.
                if (StopLoggingAt < value + ReadingInterval ) StopLoggingAt = value + ReadingInterval;
                // When start plus one interval passes the stop minimum, the minimum is raised to
                // midnight at the start of the local date of start plus interval. A stop time
                // before that midnight is moved up to it. For example, start 14:30 with a 1-hour
                // interval gives 15:30, so the minimum becomes 00:00 that day.
                if (Add(settings.LogStartsAutomaticallyAt, ReadingInterval).Value > StopLoggingAtMinimum)
                {
                    DateTime justTruncateTheStopTime;
                    DateTime nextDayAfterStart = Add(settings.LogStartsAutomaticallyAt, ReadingInterval).Value;
                    nextDayAfterStart = nextDayAfterStart.ToLocalTime();
                    justTruncateTheStopTime = nextDayAfterStart.Date;
                    if (StopLoggingAt < justTruncateTheStopTime) StopLoggingAt = justTruncateTheStopTime;
                    StopLoggingAtMinimum = justTruncateTheStopTime;
                }
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }

        /// <summary>
        /// A not-specified value stays not specified instead of gaining an interval, so callers can
        /// test State before using Value.
        /// </summary>
        internal static DateTimeOrNotSpecified Add(DateTimeOrNotSpecified value, TimeSpan readingInterval)
        {
            if (value.State != DateTimeOrNotSpecifiedState.SpecifiedValue) return DateTimeOrNotSpecified.NotSpecified;
            return new DateTimeOrNotSpecified() { Value = value.Value + readingInterval, State = DateTimeOrNotSpecifiedState.SpecifiedValue };
        }

        /// <summary>
        /// Clamped on read in the same way as StartLoggingAt, using the stop window; a value below
        /// StopLoggingAtMinimum comes back one second above it.
        /// </summary>
        public DateTime StopLoggingAt
        {
            get
            {
                var timeFromSettings = settings.LogStopsAutomaticallyAt.Value.ToLocalTime();
                if (timeFromSettings < StopLoggingAtMinimum) return StopLoggingAtMinimum + TimeSpan.FromSeconds(1);
                if (timeFromSettings > StopLoggingAtMaximum) return StopLoggingAtMaximum - TimeSpan.FromSeconds(1);
                return timeFromSettings;
            }
            set
            {
                // Stored without clamping. LogDuration is raised because the timed-stop durations
                // subtract from this value.
                settings.LogStopsAutomaticallyAt = NewDateTimeOrNotSpecified(value);
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(LogDuration));
            }
        }

        /// <summary>
        /// Wraps a plain time as a specified value, the form the settings use for automatic start
        /// and stop times.
        /// </summary>
        private static DateTimeOrNotSpecified NewDateTimeOrNotSpecified(DateTime value)
        {
            DateTimeOrNotSpecified result = new DateTimeOrNotSpecified();
            result.Value = value;
            result.State = DateTimeOrNotSpecifiedState.SpecifiedValue;
            return result;
        }
    }
}
