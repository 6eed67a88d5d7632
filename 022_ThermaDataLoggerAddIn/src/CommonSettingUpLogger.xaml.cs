/*
 * Backs a WPF logger settings screen, acting as its own binding source through
 * INotifyPropertyChanged and IDataErrorInfo. An Initialise overload must run before the bindings
 * are useful. The two short overloads unpack a LoggerInformation or a LoggerSettings into the full
 * overload. That overload copies the values into private fields, builds the alarm limit lists and
 * log interval options, and then raises PropertyChanged for every public property. Setters update
 * the fields and raise PropertyChanged and SettingChanged. SelectedSettings assembles a
 * LoggerSettings from the fields, and IsChanged compares them with _loggerInfo, which only the
 * LoggerInformation overload assigns, so that overload has to run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ThermaDataLoggerAddIn;
using ThermaDataLoggerAddIn.ViewModel;

namespace ThermaDataLoggerAddIn
{
  public partial class CommonSettingUpLogger : UserControl, INotifyPropertyChanged, IDataErrorInfo
  {
    /// <summary>
    /// Units and formatting supplied by every Initialise call; used to pick °C or °F, label alarm
    /// entries and format the clock date.
    /// </summary>
    private ReadingFormat _readingFormat;
    /// <summary>
    /// Logger state read by StatusText, LastClockString, IsChanged, SelectedSettings and the
    /// Start/Stop flags; it is assigned only in Initialise(LoggerInformation, ReadingFormat).
    /// </summary>
    private LoggerInformation _loggerInfo;
    /// <summary>
    /// Sets the start delay cap and fills the three delay combo boxes with 0–23 hours, 0–59 minutes
    /// and 0–59 seconds.
    /// </summary>
    public CommonSettingUpLogger()
    {
      this.InitializeComponent();
      // 23 h 59 m is the ceiling the Delay setters clamp to; for example 23:59:30 exceeds it and
      // is cut back to 23:59:00.
      this.maxTimeSpan = TimeSpan.FromHours(23).Add(TimeSpan.FromMinutes(59.0));
      this.LoadComboBox(this.DelayHoursTB, 0, 24);
      this.LoadComboBox(this.DelayMinutesTB, 0, 60);
      this.LoadComboBox(this.DelaySecondsTB, 0, 60);
    }

    /// <summary>
    /// The upper bound is exclusive, so (0, 24) adds 0 to 23; the first item is then selected.
    /// </summary>
    private void LoadComboBox(ComboBox combo, int minValue, int maxValue)
    {
      combo.Items.Clear();
      for (int i = minValue; i < maxValue; i++)
      {
        combo.Items.Add(i);
      }
      combo.SelectedIndex = 0;
    }

    /// <summary>
    /// Keeps the logger information and format, then forwards every logger field to the full
    /// overload with isOptionPage false, so the battery level is taken.
    /// </summary>
    public void Initialise(LoggerInformation loggerInfo, ReadingFormat readingFormat)
    {
      _loggerInfo = loggerInfo;
      _readingFormat = readingFormat;
      this.Initialise(_loggerInfo.Title, _loggerInfo.RTC, _loggerInfo.InternalAlarmsEnabled, 
        _loggerInfo.Type.DefaultInternalHighLimit, _loggerInfo.Type.DefaultInternalLowLimit,
        _loggerInfo.InternalAlarmHighLimit, _loggerInfo.InternalAlarmLowLimit, 
        _loggerInfo.ExternalAlarmsEnabled, _loggerInfo.Type.DefaultExternalHighLimit, 
        _loggerInfo.Type.DefaultExternalLowLimit, _loggerInfo.ExternalAlarmHighLimit, 
        _loggerInfo.ExternalAlarmLowLimit, _loggerInfo.BatteryLevel, 
        _loggerInfo.Wrappable, _loggerInfo.StartDelayInSeconds, _loggerInfo.LogIntervalInSeconds,
        false, _loggerInfo.Type.Input1, _loggerInfo.Type.Input2, 
        _loggerInfo.PCOffsetFromGMTInSeconds, _loggerInfo.SyncToPC, _readingFormat);
    }

    /// <summary>
    /// Options page variant: clock, battery and GMT offset come from values the control already
    /// holds rather than from settings, and isOptionsPage decides whether the battery level is
    /// overwritten.
    /// </summary>
    public void Initialise(LoggerSettings settings, bool isOptionsPage, ReadingFormat readingFormat)
    {
      _readingFormat = readingFormat;
      this.Initialise(settings.Title, _lastClockRead, settings.InternalAlarmsEnabled,
        settings.Type.DefaultInternalHighLimit, settings.Type.DefaultInternalLowLimit,
        settings.InternalAlarmHighLimit, settings.InternalAlarmLowLimit,
        settings.ExternalAlarmsEnabled, settings.Type.DefaultExternalHighLimit,
        settings.Type.DefaultExternalLowLimit, settings.ExternalAlarmHighLimit,
        settings.ExternalAlarmLowLimit, _batteryLevel,
        settings.Wrappable, settings.StartDelayInSeconds, settings.LogIntervalInSeconds,
        isOptionsPage, settings.Type.Input1, settings.Type.Input2, _pcOffsetFromGMTInSeconds, 
        settings.SyncToPC, readingFormat);
      // Writes the interval back into _loggerInfo, so a LoggerInformation Initialise must already
      // have run; IsChanged then treats this interval as the baseline.
      _loggerInfo.LogIntervalInSeconds = settings.LogIntervalInSeconds;
        
    }

    /// <summary>
    /// Copies every value into fields, builds alarm lists and interval options, then notifies all
    /// bindings. The alarm and delay fields are set directly rather than through the property
    /// setters, so no SettingChanged event is raised during loading.
    /// </summary>
    public void Initialise(string title, DateTime lastClockRead, bool alarms1Enabled, 
      ThermaDataLoggerTemperature sensor1High, ThermaDataLoggerTemperature sensor1Low, 
      ThermaDataLoggerTemperature selectedHighAlarm1, ThermaDataLoggerTemperature selectedLowAlarm1,
      bool alarms2Enabled, ThermaDataLoggerTemperature sensor2High, 
      ThermaDataLoggerTemperature sensor2Low, ThermaDataLoggerTemperature selectedHighAlarm2, 
      ThermaDataLoggerTemperature selectedLowAlarm2, double batteryLevel, bool overWrite, int startDelayInSeconds, 
      int logIntervalInSeconds, bool isOptionPage, InputType input1Type, InputType input2Type, 
      long pcOffsetFromGMTInSeconds, bool isSyncedToPC, ReadingFormat readingFormat)
    {
      _readingFormat = readingFormat;
      _title = title;
      // _oldTitle and _oldSyncToPC keep the loaded values as the baseline IsChanged compares
      // against.
      _oldTitle = title;
      _syncToPC = isSyncedToPC;
      _oldSyncToPC = isSyncedToPC;
      _lastClockRead = lastClockRead;
      _pcOffsetFromGMTInSeconds = pcOffsetFromGMTInSeconds;
      _isOptionPage = isOptionPage;
      // On the options page the battery level keeps whatever value it held before.
      if (!_isOptionPage)
      {
        _batteryLevel = batteryLevel;
      }
      _input1Type = input1Type;
      _defaultHighLimit1 = sensor1High;
      _defaultLowLimit1 = sensor1Low;
      // The list is cleared and then, for a real input, replaced by a fresh collection; bindings
      // see the replacement only through the notifications at the end.
      _alarmLimits1.Clear();
      // For None or Unknown the list stays empty and the alarm flag and selected limits keep their
      // previous values.
      if (!(_input1Type == InputType.None || _input1Type == InputType.Unknown))
      {
        _isSensor1AlarmsEnabled = alarms1Enabled;
        _alarmLimits1 = this.GenerateEntries(_input1Type, _defaultHighLimit1, _defaultLowLimit1);
        // With alarms enabled, the stored limits are snapped to list entries within FindNearest's
        // leeway; with no entry close enough the selection becomes null. When disabled, the first
        // and last entries are used, which are the highest and lowest because GenerateEntries
        // counts down.
        if (_isSensor1AlarmsEnabled)
        {
          this._selectedHighLimit1 = CommonSettingUpLogger.FindNearest(selectedHighAlarm1, _alarmLimits1, _input1Type, true);
          this._selectedLowLimit1 = CommonSettingUpLogger.FindNearest(selectedLowAlarm1, _alarmLimits1, _input1Type, false);
        }
        else
        {
          this._selectedHighLimit1 = _alarmLimits1.FirstOrDefault();
          this._selectedLowLimit1 = _alarmLimits1.LastOrDefault();
        }
      }
      // Sensor 2 follows the same rules as sensor 1.
      _input2Type = input2Type;
      _defaultHighLimit2 = sensor2High;
      _defaultLowLimit2 = sensor2Low;
      _alarmLimits2.Clear();
      if (!(_input2Type == InputType.None || _input2Type == InputType.Unknown))
      {
        _isSensor2AlarmsEnabled = alarms2Enabled;
        _alarmLimits2 = this.GenerateEntries(_input2Type, sensor2High, sensor2Low);
        if (_isSensor2AlarmsEnabled)
        {
          this._selectedHighLimit2 = CommonSettingUpLogger.FindNearest(selectedHighAlarm2, _alarmLimits2, _input2Type, true);
          this._selectedLowLimit2 = CommonSettingUpLogger.FindNearest(selectedLowAlarm2, _alarmLimits2, _input2Type, false);
        }
        else
        {
          this._selectedHighLimit2 = _alarmLimits2.FirstOrDefault();
          this._selectedLowLimit2 = _alarmLimits2.LastOrDefault();
        }
      }
      // Loggers other than ThermaDataLoggerInput or MetalTemperature get 6, 12 … 54 seconds first;
      // every logger then gets 1 to 255 minutes. That gives 264 options in the first case and 255
      // in the second.
      _logIntervalOptions.Clear();
      if (IsNotThermaDataLogger)
      {
        for (int i = 6; i < 60; i += 6)
        {
          _logIntervalOptions.Add(new TimeSpan(0, 0, i));
        }
      }
      for (int i = 1; i < 256; i++)
      {
        _logIntervalOptions.Add(new TimeSpan(0, i, 0));
      }
      // Selects the option whose length equals the stored interval; an unlisted value such as 90 s
      // matches nothing and yields TimeSpan.Zero.
      _logInterval = _logIntervalOptions.FirstOrDefault(item => item.TotalSeconds == logIntervalInSeconds);
      // Splits the delay into parts; for example 3725 s becomes 1 h 2 m 5 s.
      _startDelay = new TimeSpan(0, 0, startDelayInSeconds);
      // The raw delay strings feed the IDataErrorInfo checks and start as the parsed parts, so a
      // freshly loaded screen validates cleanly.
      this._delayHours = _startDelay.Hours.ToString();
      this._delayMinutes = _startDelay.Minutes.ToString();
      this._delaySeconds = _startDelay.Seconds.ToString();
      _wrapping = overWrite;
      // Raises PropertyChanged for each public instance property declared on this class, then once
      // with an empty name, which WPF reads as "all properties changed".
      foreach (var propertyInfo in GetType().GetProperties(System.Reflection.BindingFlags.DeclaredOnly
                                        | System.Reflection.BindingFlags.Public
                                        | System.Reflection.BindingFlags.Instance))
      {
        OnPropertyChanged(propertyInfo.Name);
      }
      this.OnPropertyChanged(String.Empty);
    }

    /// <summary>
    /// Event carrying the name of a changed setting, raised through OnSettingsChanged.
    /// </summary>
    public event SettingsChangedEventHandler SettingsChanged;

    /// <summary>
    /// The handler is copied into a local first, so an unsubscribe between the null test and the
    /// call cannot lead to invoking null.
    /// </summary>
    protected virtual void OnSettingsChanged(string propertyName) {
      var handler = this.SettingsChanged;
      if (handler != null) handler(this, new SettingsChangedEventArgs(propertyName));
    }


    /// <summary>
    /// Builds a new LoggerSettings on every read. A null selected limit leaves that LoggerSettings
    /// limit at whatever its constructor set.
    /// </summary>
    public LoggerSettings SelectedSettings
    {
      get
      {
        LoggerSettings loggerSettings = new LoggerSettings();
        // A null title is sent as an empty string.
        loggerSettings.Title = _title != null ? _title : String.Empty;
        loggerSettings.Type.Input1 = _input1Type;
        loggerSettings.Type.Input2 = _input2Type;
        loggerSettings.SyncToPC = _syncToPC;
        // When synced, the clock value is the PC time at the moment this property is read.
        // Otherwise it is _loggerInfo.RTC, which the SyncToPC setter fills from the time dialog.
        if (_syncToPC)
        {
          loggerSettings.RTC = DateTime.Now;
        }
        else
        {
          loggerSettings.RTC = _loggerInfo.RTC;
        }
        loggerSettings.InternalAlarmsEnabled = _isSensor1AlarmsEnabled;
        if (_selectedHighLimit1 != null)
        {
          loggerSettings.InternalAlarmHighLimit = _selectedHighLimit1.Value;
        }
        if (_selectedLowLimit1 != null)
        {
          loggerSettings.InternalAlarmLowLimit = _selectedLowLimit1.Value;
        }
        loggerSettings.ExternalAlarmsEnabled = _isSensor2AlarmsEnabled;
        if (_selectedHighLimit2 != null)
        {
          loggerSettings.ExternalAlarmHighLimit = _selectedHighLimit2.Value;
        }
        if (_selectedLowLimit2 != null)
        {
          loggerSettings.ExternalAlarmLowLimit = _selectedLowLimit2.Value;
        }
        loggerSettings.Wrappable = _wrapping;
        // Both TimeSpans are truncated to whole seconds.
        loggerSettings.LogIntervalInSeconds = (int)_logInterval.TotalSeconds;
        loggerSettings.StartDelayInSeconds = (int)_startDelay.TotalSeconds;
        return loggerSettings;
      }
    }

    /// <summary>
    /// True for any input 1 type other than ThermaDataLoggerInput and MetalTemperature, including
    /// None; Initialise uses it to add the sub-minute interval options.
    /// </summary>
    public Boolean IsNotThermaDataLogger
    {
        get { return (_input1Type != InputType.ThermaDataLoggerInput) && (_input1Type != InputType.MetalTemperature); }
    }

    /// <summary>
    /// Builds a sentence describing the sample count and logging state.
    /// </summary>
    public String StatusText
    {
      get
      {
        StringBuilder statusText=new StringBuilder();
        statusText.Append("Logger currently contains ");
        if (_loggerInfo.TotalLogReadings == 0)
        {
          statusText.Append("no samples");
        }
        else
        {
          // A count above capacity is shown as the capacity; for example 9000 readings with
          // capacity 8000 shows 8000. The singular/plural choice still uses the raw count.
          if (_loggerInfo.TotalLogReadings > _loggerInfo.Type.Capacity)
          {
            statusText.Append((_loggerInfo.Type.Capacity).ToString(CultureInfo.CurrentCulture));
          }
          else
          {
            statusText.Append(_loggerInfo.TotalLogReadings.ToString(CultureInfo.CurrentCulture));
          }
          statusText.Append(_loggerInfo.TotalLogReadings == 1 ? " sample" : " samples");
        }
        statusText.Append(" and is");
        // A status not listed here adds nothing, so the text ends with "and is".
        switch (_loggerInfo.Status)
        {
          case LoggerStatus.Stopped:
          case LoggerStatus.Unknown:
            statusText.Append(" not logging.");
            break;
          case LoggerStatus.Waiting:
            statusText.Append(" waiting to start [in Start Delay].");
            break;
          case LoggerStatus.Logging:
            statusText.Append(" active [recording samples].");
            break;
        }
        return statusText.ToString();
      }
    }

    /// <summary>
    /// Builds a descending list of AlarmItems from high to low inclusive. For example, with high
    /// 10, low 8 and step 0.5 it gives 10, 9.5, 9, 8.5 and 8. If high is below low the list is
    /// empty. Each label is formatted from the Celsius value through FormatReading.
    /// </summary>
    private ObservableCollection<AlarmItem> GenerateEntries(InputType inputType, ThermaDataLoggerTemperature high, ThermaDataLoggerTemperature low)
    {
      ObservableCollection<AlarmItem> items=new ObservableCollection<AlarmItem>();

      TemperatureIsIn tempType = TemperatureIsIn.DegreesC;
      // For the listed inputs, which include Humidity, the step unit follows the display setting
      // and becomes °F when the format is Fahrenheit.
      if ((inputType == InputType.Humidity) || (inputType == InputType.RemoteTemperature) || (inputType == InputType.HumidityTemperature) || (inputType == InputType.MetalTemperature) || (inputType == InputType.ThermaDataLoggerInput))
      {
          if (_readingFormat.UnitsAsEnum == MSDataSource.AddInViews.UnitsType.Fahrenheit)
          {
              tempType = TemperatureIsIn.DegreesF;
          }
      }
      // The step is 0.1 by default; ThermaDataLoggerInput and MetalTemperature use 0.5 °C or the
      // equal 0.9 °F interval.
      ThermaDataLoggerOffset difference = new ThermaDataLoggerOffset(0.1m, tempType);
      if ((inputType == InputType.ThermaDataLoggerInput) || (inputType == InputType.MetalTemperature))
      {
        if(tempType==TemperatureIsIn.DegreesC)
          difference = new ThermaDataLoggerOffset (0.5m, tempType);
        else
          difference = new ThermaDataLoggerOffset(0.9m, tempType);
      }
      for (ThermaDataLoggerTemperature current = high; current >= low; current -= difference)
      {
          items.Add(new AlarmItem(current, _readingFormat.FormatReading(inputType, current.GetValueAs(TemperatureIsIn.DegreesC))));
      }
      return items;
    }

    /// <summary>
    /// Raises PropertyChanged for one property name; an empty name refreshes every binding.
    /// </summary>
    private void OnPropertyChanged(string name)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
    }

    /// <summary>
    /// Compares the current fields with the loaded baselines. A limit counts as changed only when
    /// alarms are enabled and a selection exists; switching alarms on or off counts by itself.
    /// Sensor 2 is ignored only when input 2 is None, not when it is Unknown.
    /// </summary>
    public bool IsChanged
    {
      get
      {
        bool titleChanged = _oldTitle!=_title;
        bool syncChanged = _oldSyncToPC != _syncToPC;
        bool s1AlarmsChanged = (_isSensor1AlarmsEnabled != _loggerInfo.InternalAlarmsEnabled)
          || ((_isSensor1AlarmsEnabled) && (_selectedHighLimit1!=null)
          && (!_loggerInfo.InternalAlarmHighLimit.Equals(_selectedHighLimit1.Value)));
        bool s1LowAlarmsChanged = (_isSensor1AlarmsEnabled != _loggerInfo.InternalAlarmsEnabled)
          || ((_isSensor1AlarmsEnabled) && (_selectedLowLimit1 != null)
          && (!_loggerInfo.InternalAlarmLowLimit.Equals(_selectedLowLimit1.Value)));
        bool s2AlarmsChanged = (_isSensor2AlarmsEnabled != _loggerInfo.ExternalAlarmsEnabled)
          || ((_isSensor2AlarmsEnabled) && (_selectedHighLimit2 != null)
          && (!_loggerInfo.ExternalAlarmHighLimit.Equals(_selectedHighLimit2.Value)));
        bool s2LowAlarmsChanged = (_isSensor2AlarmsEnabled != _loggerInfo.ExternalAlarmsEnabled)
          || ((_isSensor2AlarmsEnabled) && (_selectedLowLimit2 != null)
          && (!_loggerInfo.ExternalAlarmLowLimit.Equals(_selectedLowLimit2.Value)));
        bool wrappableChanged = _loggerInfo.Wrappable!=_wrapping;
        // Delay and interval are compared in seconds within the 0.005 margin, so 600 and 600.0 are
        // equal.
        bool delayChanged = !IsWithinPoint05(_loggerInfo.StartDelayInSeconds, (decimal)_startDelay.TotalSeconds);
        bool intervalChanged = !IsWithinPoint05(_loggerInfo.LogIntervalInSeconds, (decimal)_logInterval.TotalSeconds);
        if (_input2Type == InputType.None)
        {
          return (titleChanged || syncChanged || s1AlarmsChanged||s1LowAlarmsChanged||wrappableChanged || delayChanged
            || intervalChanged);
        }
        else
        {
          return (titleChanged || syncChanged || s1AlarmsChanged || s1LowAlarmsChanged || s2AlarmsChanged 
            || s2LowAlarmsChanged || wrappableChanged || delayChanged || intervalChanged);
        }
      }
    }

    /// <summary>
    /// Returns true when the absolute difference is at most 0.005; for example 60 and 60.004 pass,
    /// while 60 and 60.01 do not.
    /// </summary>
    private Boolean IsWithinPoint05(decimal p1, decimal p2)
    {
      var margin = p1 - p2;
      if (margin < 0) { margin *= (-1); } //Deal with Positive and Negative values
      return (margin <= .005m);
    }

    /// <summary>
    /// Raised by each editing setter through InvokeSettingChanged.
    /// </summary>
    public event EventHandler SettingChanged;

    /// <summary>
    /// IsChanged is re-notified before subscribers run, so bound controls show the new
    /// changed-state first.
    /// </summary>
    private void InvokeSettingChanged(EventArgs e)
    {
      this.OnPropertyChanged("IsChanged");
      var handler = this.SettingChanged;
      if (handler != null) handler(this, e);
    }

    #region " Properties used by Common Screen "

    /// <summary>
    /// The setter also raises an all-properties notification, which makes WPF re-run the
    /// IDataErrorInfo checks for the title.
    /// </summary>
    public string Title
    {
      get
      {
        return(this._title);
      }
      set
      {
        this._title = value;
        OnPropertyChanged("Title");
        OnPropertyChanged(String.Empty);
        InvokeSettingChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Clearing the flag opens a modal TimeSelectionDialog owned by the top window. OK stores the
    /// chosen date and time in _loggerInfo.RTC, and Cancel sets the flag back to true. The
    /// notification runs in both cases, so the checkbox re-reads the final value.
    /// </summary>
    public bool SyncToPC
    {
      get
      {
        return(this._syncToPC);
      }
      set
      {
        this._syncToPC = value;
        if(this._syncToPC==false)
        {
          TimeSelectionDialog dialog =new TimeSelectionDialog(_readingFormat) { Owner = GetTopParent()};
          var dialogResult = dialog.ShowDialog();
          if (dialogResult==true)
          {
            _loggerInfo.RTC = new DateTime(dialog.SelectedDate.Year,dialog.SelectedDate.Month,dialog.SelectedDate.Day,
              dialog.SelectedHours,dialog.SelectedMinutes,dialog.SelectedSeconds);
          }
          else
          {
            this._syncToPC = true; //Force it back to being checked if the Cancel button pressed
          }
        }
        OnPropertyChanged("SyncToPC");
        InvokeSettingChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Walks the logical tree upward, starting from the parent of this.Parent, until it reaches an
    /// element whose immediate base class is Window.
    /// </summary>
    private Window GetTopParent()
    {
      DependencyObject parentStep = this.Parent;
      do
      {
        parentStep=LogicalTreeHelper.GetParent(parentStep);
      } while (parentStep.GetType().BaseType != typeof (Window));
      return parentStep as Window;
    }

    /// <summary>
    /// Empty unless the logger information is filled. The date uses "-" separators and the time
    /// uses the 24-hour clock.
    /// </summary>
    public string LastClockString
    {
      get
      {
        StringBuilder clockMessage = new StringBuilder();
        if (_loggerInfo.IsFilled)
        {
          clockMessage.Append("Last clock read = ");
          clockMessage.Append(_readingFormat.ConvertDateTime(_lastClockRead, "-"));
          clockMessage.Append(" @ ");
          clockMessage.Append(_lastClockRead.ToString("HH:mm:ss"));
          if (_syncToPC)
          {
            clockMessage.Append(" synchronised to a PC with a timezone setting of GMT");
            // Integer division drops part hours; for example 19800 s gives +5 and -18000 s gives
            // -5. A zero offset appends nothing, so the text reads plain GMT.
            long offsetHours = _pcOffsetFromGMTInSeconds / 3600;
            if (offsetHours!=0)
            {
              clockMessage.Append((offsetHours>0?"+":"-"));
              clockMessage.Append(Math.Abs(offsetHours));
            }
            clockMessage.Append(" (daylight saving ");
            clockMessage.Append(_loggerInfo.PCinDST?"enabled).":"disabled).");

          }
        }
        return clockMessage.ToString();
      }
    }

    /// <summary>
    /// False only for None or Unknown inputs.
    /// </summary>
    public bool IsSensor1Enabled
    {
      get
      {
        return (IsSensorEnabled(_input1Type));
      }
    }

    /// <summary>
    /// The setter re-notifies both selected limits because their getters change with this flag.
    /// </summary>
    public bool IsSensor1AlarmsEnabled
    {
      get
      {
        return (_isSensor1AlarmsEnabled);
      }
      set
      {
        _isSensor1AlarmsEnabled = value;
        OnPropertyChanged("SelectedHighLimit1");
        OnPropertyChanged("SelectedLowLimit1");
        OnPropertyChanged("IsSensor1AlarmsEnabled");
        InvokeSettingChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Reads "Alarm Temperature" when there is no second input, otherwise "Sensor 1 Alarm
    /// Temperature".
    /// </summary>
    public string Sensor1Title
    {
      get
      {
        string value = "Alarm " + MakeString(_input1Type);
        if ((_input2Type == InputType.None) || (_input2Type == InputType.Unknown))
        {
          return (value);
        }
        return ("Sensor 1 " + value);
      }
    }

    public ObservableCollection<AlarmItem> AlarmLimits1
    {
      get
      {
        return (_alarmLimits1);
      }
    }

    /// <summary>
    /// While alarms are disabled, the getter shows the entry nearest the type's default high limit
    /// and ignores the stored selection. The setter always stores the value.
    /// </summary>
    public AlarmItem SelectedHighLimit1
    {
      get
      {
        if (!(_isSensor1AlarmsEnabled))
        {
          return (FindNearest(_defaultHighLimit1, _alarmLimits1, _input1Type, true));
        }
        return (_selectedHighLimit1);
      }

      set
      {
        _selectedHighLimit1=value;
        InvokeSettingChanged(EventArgs.Empty);
      }

    }

    /// <summary>
    /// Offers only entries strictly above the selected low limit, so the high limit cannot be set
    /// at or below it. For example, with the list 10…8 and low 9, it gives 10 and 9.5. A new
    /// collection is built on each read, and the full list is returned when no low limit is
    /// selected.
    /// </summary>
    public ObservableCollection<AlarmItem> AlarmHighLimits1
    {
      get
      {
        if (_alarmLimits1 == null)
        {
          return null;
        }
        if (_selectedLowLimit1 == null)
        {
          return _alarmLimits1;
        }
        ObservableCollection<AlarmItem> highLimits=new ObservableCollection<AlarmItem>();
        foreach (var alarmItem in _alarmLimits1.Where(alarmItem => alarmItem.Value > _selectedLowLimit1.Value))
        {
          highLimits.Add(alarmItem);
        }
        return highLimits;
      }
    }


    /// <summary>
    /// While alarms are disabled, the getter shows the entry nearest the default low limit, taking
    /// the last match in the list.
    /// </summary>
    public AlarmItem SelectedLowLimit1
    {
      get
      {
        if (!(_isSensor1AlarmsEnabled))
        {
          return (FindNearest(_defaultLowLimit1, _alarmLimits1, _input1Type, false));
        }
        return (_selectedLowLimit1);
      }

      set
      {
        _selectedLowLimit1=value;
        InvokeSettingChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Offers only entries strictly below the selected high limit, built fresh on each read; the
    /// full list is returned when no high limit is selected.
    /// </summary>
    public ObservableCollection<AlarmItem> AlarmLowLimits1
    {
      get
      {
        if (_alarmLimits1 == null)
        {
          return null;
        }
        if (_selectedHighLimit1 == null)
        {
          return _alarmLimits1;
        }
        ObservableCollection<AlarmItem> lowLimits = new ObservableCollection<AlarmItem>();
        foreach (var alarmItem in _alarmLimits1.Where(alarmItem => alarmItem.Value < _selectedHighLimit1.Value))
        {
          lowLimits.Add(alarmItem);
        }
        return lowLimits;
      }
    }

    /// <summary>
    /// Display format with one decimal place.
    /// </summary>
    public string Sensor1Format
    {
      get
      {
        return "###0.0 ";
      }
    }

    /// <summary>
    /// Temperature inputs follow the reading format's unit; humidity gives "%rh", voltage gives
    /// "V", and any other input gives an empty string.
    /// </summary>
    public string Sensor1Units
    {
      get
      {
          switch (_input1Type)
          {
              case InputType.MetalTemperature:
              case InputType.Temperature:
              case InputType.RemoteTemperature:
              case InputType.HumidityTemperature:
              case InputType.ThermaDataLoggerInput:
                  return _readingFormat.Units;
              case InputType.Humidity:
                  return "%rh";
              case InputType.Voltage:
                  return "V";
              default:
                  break;
          }
        return ("");
      }
    }

    /// <summary>
    /// False only for None or Unknown inputs.
    /// </summary>
    public bool IsSensor2Enabled
    {
      get
      {
        return (IsSensorEnabled(_input2Type));
      }
    }

    /// <summary>
    /// The setter re-notifies both sensor 2 selected limits because their getters change with this
    /// flag.
    /// </summary>
    public bool IsSensor2AlarmsEnabled
    {
      get
      {
        return (_isSensor2AlarmsEnabled);
      }
      set
      {
        _isSensor2AlarmsEnabled = value;
        OnPropertyChanged("SelectedHighLimit2");
        OnPropertyChanged("SelectedLowLimit2");
        OnPropertyChanged("IsSensor2AlarmsEnabled");
        InvokeSettingChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// The title always carries the "Sensor 2" prefix.
    /// </summary>
    public string Sensor2Title
    {
      get
      {
        return ("Sensor 2 Alarm " + MakeString(_input2Type));
      }
    }

    public ObservableCollection<AlarmItem> AlarmLimits2
    {
      get
      {
        return (_alarmLimits2);
      }
    }

    /// <summary>
    /// While alarms are disabled, the getter shows the entry nearest the default high limit for
    /// sensor 2.
    /// </summary>
    public AlarmItem SelectedHighLimit2
    {
      get
      {
        if (!(_isSensor2AlarmsEnabled))
        {
          return (FindNearest(_defaultHighLimit2, _alarmLimits2, _input2Type, true));
        }
        return (_selectedHighLimit2);
      }

      set
      {
        _selectedHighLimit2=value;
        InvokeSettingChanged(EventArgs.Empty);
      }

    }

    /// <summary>
    /// Offers only entries strictly above the sensor 2 low selection, or the full list when none is
    /// selected.
    /// </summary>
    public ObservableCollection<AlarmItem> AlarmHighLimits2
    {
      get
      {
        if (_alarmLimits2 == null)
        {
          return null;
        }
        if (_selectedLowLimit2 == null)
        {
          return _alarmLimits2;
        }
        ObservableCollection<AlarmItem> highLimits = new ObservableCollection<AlarmItem>();
        foreach (var alarmItem in _alarmLimits2.Where(alarmItem => alarmItem.Value > _selectedLowLimit2.Value))
        {
          highLimits.Add(alarmItem);
        }
        return highLimits;
      }
    }

    /// <summary>
    /// While alarms are disabled, the getter shows the entry nearest the default low limit for
    /// sensor 2, with the direction flag passed as written here.
    /// </summary>
    public AlarmItem SelectedLowLimit2
    {
      get
      {
        if (!(_isSensor2AlarmsEnabled))
        {
          return (FindNearest(_defaultLowLimit2, _alarmLimits2, _input2Type, true));
        }
        return (_selectedLowLimit2);
      }

      set
      {
        _selectedLowLimit2 = value;
        InvokeSettingChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Offers only entries strictly below the sensor 2 high selection, or the full list when none
    /// is selected.
    /// </summary>
    public ObservableCollection<AlarmItem> AlarmLowLimits2
    {
      get
      {
        if (_alarmLimits2 == null)
        {
          return null;
        }
        if (_selectedHighLimit2 == null)
        {
          return _alarmLimits2;
        }
        ObservableCollection<AlarmItem> lowLimits = new ObservableCollection<AlarmItem>();
        foreach (var alarmItem in _alarmLimits2.Where(alarmItem => alarmItem.Value < _selectedHighLimit2.Value))
        {
          lowLimits.Add(alarmItem);
        }
        return lowLimits;
      }
    }

    public string Sensor2Format
    {
      get
      {
        return ("###0.0");
      }
    }

    /// <summary>
    /// Uses the same unit mapping as Sensor1Units, applied to input 2.
    /// </summary>
    public string Sensor2Units
    {
      get
      {
          switch (_input2Type)
          {
              case InputType.MetalTemperature:
              case InputType.Temperature:
              case InputType.RemoteTemperature:
              case InputType.HumidityTemperature:
              case InputType.ThermaDataLoggerInput:
                  return _readingFormat.Units;
              case InputType.Humidity:
                  return "%rh";
              case InputType.Voltage:
                  return "V";
              default:
                  break;
          }
        return ("");
      }
    }

    /// <summary>
    /// Returns false for None and Unknown and true for every other input.
    /// </summary>
    private static Boolean IsSensorEnabled(InputType inputType)
    {
      switch (inputType)
      {
        case InputType.None:
        case InputType.Unknown:
          return (false);
      }
      return (true);
    }

    /// <summary>
    /// Groups all temperature-type inputs under one word; unmatched inputs give an empty string.
    /// </summary>
    private static String MakeString(InputType value)
    {
      switch (value)
      {
        case InputType.MetalTemperature:
        case InputType.Temperature:
        case InputType.RemoteTemperature:
        case InputType.HumidityTemperature:
        case InputType.ThermaDataLoggerInput:
          return ("Temperature");
        case InputType.Humidity:
          return("Relative Humidity");
        case InputType.Voltage:
          return ("Voltage");
      }
      return String.Empty;
    }

    /// <summary>
    /// The match window is 0.25 for ThermaDataLoggerInput and 0.05 otherwise, measured with
    /// GetDifference. If direction is true it returns the first match in list order, which is the
    /// highest in a descending list; if false, the last match. It returns null when nothing is
    /// within range. For example, with the list 10, 9.5, 9 and a ThermaDataLoggerInput value of
    /// 9.6, only 9.5 matches.
    /// </summary>
    private static AlarmItem FindNearest(ThermaDataLoggerTemperature value, IEnumerable<AlarmItem> collection, 
      InputType inputType, Boolean direction)
    {
      decimal leeway = inputType == InputType.ThermaDataLoggerInput ? 0.25m: 0.05m;
      if (direction)
      {
        return(collection.FirstOrDefault(item => (Math.Abs(item.Value.GetDifference(value)) <= leeway)));
      }
      return(collection.LastOrDefault(item => (Math.Abs(item.Value.GetDifference(value)) <= leeway)));
    }

    /// <summary>
    /// A negative stored level is reported as 100; BatteryLevelX exposes the raw value.
    /// </summary>
    public double BatteryLevel
    {
      get
      {
        if (_batteryLevel >= 0)
        {
          return _batteryLevel;
        }
        else
        {
          return 100.0;
        }
      }
      

      set
      {
        _batteryLevel = value;
        this.OnPropertyChanged("BatteryLevel");
      }

    }

    public double BatteryLevelX
    {
      get
      {
        return (_batteryLevel);
      }
    }

    /// <summary>
    /// Overwrite and StopWhenFull are two views of _wrapping for a radio pair. Each setter acts
    /// only on true, so a button being unchecked cannot flip the flag, and both names are
    /// re-notified.
    /// </summary>
    public bool Overwrite
    {
      get
      {
        return (_wrapping);
      }

      set
      {
        if (value)
        {
          _wrapping = true;
          OnPropertyChanged("StopWhenFull");
          OnPropertyChanged("Overwrite");
          InvokeSettingChanged(EventArgs.Empty);
        }
      }

    }

    public bool StopWhenFull
    {
      get
      {
        return (!_wrapping);
      }

      set
      {
        if (value)
        {
          _wrapping = false;
          OnPropertyChanged("StopWhenFull");
          OnPropertyChanged("Overwrite");
          InvokeSettingChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Read-only view of the combined delay that the three Delay setters edit.
    /// </summary>
    public TimeSpan StartDelay
    {
      get
      {
        return (_startDelay);
      }
    }

    /// <summary>
    /// The getter reads from _startDelay, while the setter keeps the raw text in _delayHours for
    /// validation. Only parsed values from 0 to 23 change the delay. For example, with 59 m 30 s
    /// set, choosing 23 h gives 23:59:30, which is clamped to 23:59:00, and all three parts are
    /// re-notified.
    /// </summary>
    public string DelayHours
    {
      get
      {
        return (_startDelay.Hours.ToString());
      }

      set
      {
        _delayHours = value;
        int val;
        if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentUICulture,out val))
        {
          if ((val >= 0) && (val <= 23))
          {
            _startDelay=new TimeSpan(val,_startDelay.Minutes,_startDelay.Seconds);
            if (_startDelay>maxTimeSpan)
            {
              _startDelay=maxTimeSpan;
              OnPropertyChanged("DelayHours");
              OnPropertyChanged("DelayMinutes");
              OnPropertyChanged("DelaySeconds");
              OnPropertyChanged("StartDelay");
            }
            OnPropertyChanged("DelayHours");
            OnPropertyChanged("StartDelay");
            InvokeSettingChanged(EventArgs.Empty);
          }
        } 
      }
    }

    /// <summary>
    /// Accepts parsed values from 0 to 59; other text stays only in _delayMinutes, where the
    /// validator reports it.
    /// </summary>
    public string DelayMinutes
    {
      get
      {
        return (_startDelay.Minutes.ToString());
      }
      set
      {
        _delayMinutes = value;
        int val;
        if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentUICulture, out val))
        {
          if ((val >= 0) && (val <= 59))
          {
            _startDelay = new TimeSpan(_startDelay.Hours, val, _startDelay.Seconds);
            if (_startDelay > maxTimeSpan)
            {
              _startDelay = maxTimeSpan;
              OnPropertyChanged("DelayHours");
              OnPropertyChanged("DelayMinutes");
              OnPropertyChanged("DelaySeconds");
              OnPropertyChanged("StartDelay");
            }
            OnPropertyChanged("DelayMinutes");
            OnPropertyChanged("StartDelay");
            InvokeSettingChanged(EventArgs.Empty);
          }
        }
      }
    }

    /// <summary>
    /// Accepts parsed values from 0 to 59; with 23 h 59 m already set, any non-zero seconds exceed
    /// the cap, so the delay clamps to 23:59:00.
    /// </summary>
    public string DelaySeconds
    {
      get
      {
        return (_startDelay.Seconds.ToString());
      }
      set
      {
        _delaySeconds = value;
        int val;
        if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentUICulture, out val))
        {
          if ((val >= 0) && (val <= 59))
          {
            _startDelay = new TimeSpan(_startDelay.Hours, StartDelay.Minutes, val);
            if (_startDelay > maxTimeSpan)
            {
              _startDelay = maxTimeSpan;
              OnPropertyChanged("DelayHours");
              OnPropertyChanged("DelayMinutes");
              OnPropertyChanged("DelaySeconds");
              OnPropertyChanged("StartDelay");
            }
            OnPropertyChanged("DelaySeconds");
            OnPropertyChanged("StartDelay");
            InvokeSettingChanged(EventArgs.Empty);
          }
        }
      }
    }

    public ObservableCollection<TimeSpan> LogIntervalOptions
    {
      get
      {
        return (_logIntervalOptions);
      }
    }

    /// <summary>
    /// The setter also notifies LogIntervalDuration, which is derived from this value.
    /// </summary>
    public TimeSpan LogInterval
    {
      get
      {
        return (_logInterval);
      }

      set
      {
        _logInterval=value;
        OnPropertyChanged("LogInterval");
        OnPropertyChanged("LogIntervalDuration");
        InvokeSettingChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Read-only and refilled in place by Initialise, so bindings keep the same collection; the two
    /// alarm lists below are replaced instead.
    /// </summary>
    private readonly ObservableCollection<TimeSpan> _logIntervalOptions = new ObservableCollection<TimeSpan>();

    private ObservableCollection<AlarmItem> _alarmLimits1 = new ObservableCollection<AlarmItem>();

    private ObservableCollection<AlarmItem> _alarmLimits2 = new ObservableCollection<AlarmItem>();

    /// <summary>
    /// Total recording time is capacity times the interval. For example, 8000 × 60 s is about 5.56
    /// days and shows as "(Total 5.6 Days )". 100 × 60 s gives "(Total 1 Hours 40 Minutes )", and
    /// 100 × 6 s gives "(Total 10.0 Minutes )". The text is empty when the logger information is
    /// not filled.
    /// </summary>
    public string LogIntervalDuration
    {
      get
      {
        StringBuilder displayString = new StringBuilder();
        if (_loggerInfo.IsFilled)
        {
          TimeSpan totalTime = new TimeSpan(0, 0, _loggerInfo.Type.Capacity * (int) LogInterval.TotalSeconds);
          displayString.Append("(Total ");
          if (totalTime.TotalDays >= 1)
          {
            displayString.Append(totalTime.TotalDays.ToString("0.0"));
            displayString.Append(" Days ");
          }
          else if (totalTime.TotalHours >= 1)
          {
            displayString.Append(((int)totalTime.TotalMinutes / 60).ToString());
            displayString.Append(" Hours ");
            if ((int)totalTime.TotalMinutes % 60 > 0)
            {
              displayString.Append(((int)totalTime.TotalMinutes % 60).ToString());
              displayString.Append(" Minutes ");
            }
          }
          else
          {
            displayString.Append(totalTime.TotalMinutes.ToString("0.0"));
            displayString.Append(" Minutes ");
          }
          displayString.Append(")");
        }
        
        return displayString.ToString();
      }
    }

    #endregion " Properties used by Common Screen "

    #region " INotifyPropertyChanged Implementation "

    /// <summary>
    /// Raised through OnPropertyChanged; the bindings of this control listen to it.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region " IDataErrorInfo Implementation "

    /// <summary>
    /// Always null, so no object-level error is reported.
    /// </summary>
    public string Error
    {
      get
      {
        return (null);
      }
    }

    /// <summary>
    /// Validates the raw text per property, and an empty string means valid. A null field counts as
    /// valid, so an untouched control shows no error. The title must be 1 to 32 characters. The
    /// delay parts are checked as whole numbers in their ranges.
    /// </summary>
    public string this[string columnName]
    {
      get
      {
        switch (columnName)
        {
          case "Title":
            if (_title == null)
            {
              return (String.Empty);
            }
            else if (String.IsNullOrEmpty(_title))
            {
              return ("You must provide a title");
            }
            else if (_title.Length > 32)
            {
              return ("Title must be between 1 and 32 characters in length");
            }
            else if (_title.Length < 1)
            {
              return ("Title must be between 1 and 32 characters in length");
            }
            return (String.Empty);
          case "DelayHours":
            if (_delayHours == null)
            {
              return (String.Empty);
            }
            else if (String.IsNullOrEmpty(_delayHours))
            {
              return ("You must provide the number of hours (even if it is 0)");
            }
            else
            {
              int delayHours;
              if (int.TryParse(_delayHours, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentUICulture,out delayHours))
              {
                if ((delayHours>23)||(delayHours<0))
                {
                  return ("You must enter a number betwenn 0 and 23 hours");
                }
              }
              else
              {
                return ("You must enter a whole number here");
              }
            }
            return (String.Empty);
          case "DelayMinutes":
            if (_delayMinutes == null)
            {
              return (String.Empty);
            }
            else if (String.IsNullOrEmpty(_delayMinutes))
            {
              return ("You must provide the number of minutes (even if it is 0)");
            }
            else
            {
              int delayMinutes;
              if (int.TryParse(_delayMinutes, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentUICulture, out delayMinutes))
              {
                if ((delayMinutes > 59) || (delayMinutes < 0))
                {
                  return ("You must enter a number betwenn 0 and 59 minutes");
                }
                // When the hours text is exactly "23", minutes above 58 are rejected.
                if ((_delayHours=="23")&&((delayMinutes > 58) || (delayMinutes < 0)))
                {
                	return ("You must enter a number betwenn 0 and 58 minutes");
								}

              }
              else
              {
                return ("You must enter a whole number here");
              }
            }
            return (String.Empty);
          case "DelaySeconds":
            if (_delaySeconds == null)
            {
              return (String.Empty);
            }
            else if (String.IsNullOrEmpty(_delaySeconds))
            {
              return ("You must provide the number of seconds (even if it is 0)");
            }
            else
            {
              int delaySeconds;
              if (int.TryParse(_delaySeconds, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentUICulture, out delaySeconds))
              {
                if ((delaySeconds > 59) || (delaySeconds < 0))
                {
                  return ("You must enter a number betwenn 0 and 59 seconds");
                }
              }
              else
              {
                return ("You must enter a whole number here");
              }
            }
            return (String.Empty);
        }
        return (String.Empty);
      }
    }

    #endregion


    /// <summary>
    /// Start is offered only for loaded logger information whose status is Stopped or Unknown.
    /// </summary>
    public Boolean StartEnabled
    {
      get
      {
        return (_loggerInfo.IsFilled && ((_loggerInfo.Status == LoggerStatus.Stopped) || (_loggerInfo.Status == LoggerStatus.Unknown)));
      }
    }

    /// <summary>
    /// Stop is offered only for loaded logger information that is Logging or Waiting.
    /// </summary>
    public Boolean StopEnabled
    {
      get
      {
        return (_loggerInfo.IsFilled && ((_loggerInfo.Status == LoggerStatus.Logging) || (_loggerInfo.Status == LoggerStatus.Waiting)));
      }
    }

    /// <summary>
    /// True unless the control was initialised as the options page.
    /// </summary>
    public bool IsSettingsPage
    {
      get
      {
        return (!_isOptionPage);
      }
    }

    #region " Private Data "

    /// <summary>
    /// Title and sync values from the last Initialise, used as the IsChanged baseline.
    /// </summary>
    private string _oldTitle;
    private Boolean _oldSyncToPC;
    private String _title;
    private Boolean _syncToPC;
    private DateTime _lastClockRead;
    private long _pcOffsetFromGMTInSeconds;
    private InputType _input1Type;
    private InputType _input2Type;
    private Boolean _wrapping;
    private TimeSpan _startDelay;
    private TimeSpan _logInterval;
    private Boolean _isSensor1AlarmsEnabled;
    /// <summary>
    /// Default limits come from the logger type and back the selections shown while alarms are
    /// disabled; the _selected fields hold the user's choice.
    /// </summary>
    private ThermaDataLoggerTemperature _defaultHighLimit1;
    private AlarmItem _selectedHighLimit1;
    private ThermaDataLoggerTemperature _defaultLowLimit1;
    private AlarmItem _selectedLowLimit1;
    private Boolean _isSensor2AlarmsEnabled;
    private ThermaDataLoggerTemperature _defaultHighLimit2;
    private AlarmItem _selectedHighLimit2;
    private ThermaDataLoggerTemperature _defaultLowLimit2;
    private AlarmItem _selectedLowLimit2;
    private double _batteryLevel;
    /// <summary>
    /// Raw delay text as typed, kept separately from _startDelay so the validator can report input
    /// the setters rejected.
    /// </summary>
    private string _delayHours;
    private TimeSpan maxTimeSpan;
    private string _delayMinutes;
    private string _delaySeconds;
    private bool _isOptionPage;

    #endregion

    /// <summary>
    /// Carries the name of the changed setting; only the constructor sets PropertyName.
    /// </summary>
    public class SettingsChangedEventArgs
    {
      public SettingsChangedEventArgs(string propertyName)
      {
        PropertyName = propertyName;
      }

      public string PropertyName { get; private set; }
    }

    /// <summary>
    /// Signature of SettingsChanged subscribers.
    /// </summary>
    public delegate void SettingsChangedEventHandler(object sender, SettingsChangedEventArgs e);
  }
}
