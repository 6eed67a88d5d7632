using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using MSDataSource.AddInViews;
using MSDataSource.AddInViews.Extensions;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
  // This is the business logic class for the user control that allows configuration of a temperature or humidity
  // input.
  internal class ConfigureInputViewModel : INotifyPropertyChanged
  {
    // This is the text that will be displayed to the user as the title of this input.
    private string _title;

    // Identifies the humidity or temperature units to display in the user controls that let the user setup the
    // high and low limits (HighValue, LowValue).
    private readonly UnitsType unitsToDisplay;

    // This is the channel type information for this type of channel input e.g.
    // the temperature sensor or the humidity sensor.
    private readonly ILoggerTypeSensorInformation sensorType;

    // Store a copy of the writable settings for this input
    private IWriteableSensorSettings settings;

    /// <summary>
    /// Used alone, this leaves settings and sensorType null. Only Title and UnitsDisplayed avoid
    /// dereferencing them, and limit updates return early.
    /// </summary>
    public ConfigureInputViewModel()
    {
      _title = "Input n";
      unitsToDisplay = UnitsType.DegreesC;
    }

    // This constructor is the one that creates instances of the class
    public ConfigureInputViewModel(
      string displaySensorTitle,
      IWriteableSensorSettings settings,
      UnitsType unitsToDisplay,
      ILoggerTypeSensorInformation sensorType,
      Func<int> GetNumberOfSensorsEnabled) : this()
    {
      // The setter of Enabled calls this to learn how many inputs on the page are still enabled.
      _getNumberOfSensorsEnabled = GetNumberOfSensorsEnabled;

      _title = displaySensorTitle;
      
      this.unitsToDisplay = unitsToDisplay;
      this.sensorType = sensorType;

      // The high range and the low range both start as the full sensor alarm range in display
      // units. A maximum of 100 °C shown in °F makes both maxima 212.
      _highMaximum = ToDisplayValue(sensorType.MaximumAlarmLimitInC, unitsToDisplay);
      _highMinimum = ToDisplayValue(sensorType.MinimumAlarmLimitInC, unitsToDisplay);
      _lowMaximum = ToDisplayValue(sensorType.MaximumAlarmLimitInC, unitsToDisplay);
      _lowMinimum = ToDisplayValue(sensorType.MinimumAlarmLimitInC, unitsToDisplay);

      UpdateLimitsForHighAndLow();

      // Settings must be assigned before the limits are recalculated, because
      // UpdateLimitsForHighAndLow reads the current high and low values from it.
      this.settings = settings;

      UpdateLimitsForHighAndLow();
    }

    ////////////////////////////////////////////////
    // Start of section derived from copy of single channel logger with names unchanged
    ////////////////////////////////////////////////
    #region Code from SingleChannelLogger (public interface unchanged)

    private Func<int> _getNumberOfSensorsEnabled;

    /// <summary>
    /// Get the title of this user control that will be displayed to the user
    /// </summary>
    /// <remarks>
    /// The text varies with the input number, as in "Input 3".
    /// </remarks>
    public string Title { get { return _title; } }

    /// <summary>
    /// Gets or sets the enabled.
    /// </summary>
    /// <value>The enabled. true to enable; false to disable</value>
    /// <remarks>
    /// The change is recorded in the settings object. If disabling this input would leave no input enabled,
    /// the input is switched back on.
    /// </remarks>
    public bool Enabled
    {
      get
      {
        return this.settings.InputEnabled;
      }
      set
      {
        // The new value is written before the page is asked, so the count already leaves out this
        // input when it is being disabled.
        settings.InputEnabled = value;
        
        if (!value)
        {
          // How many inputs are enabled? Ask the containing page
          if (_getNumberOfSensorsEnabled() < 1)
          {
            // Set itself back on
            settings.InputEnabled = true;
          }
        }

        // This is raised even when the input was switched back on, so a bound check box returns to
        // ticked.
        NotifyPropertyChanged("Enabled");
      }
    }

    #endregion

    ////////////////////////////////////////////////
    // End of section derived from copy of single channel logger with names unchanged
    ////////////////////////////////////////////////
    
    /// <summary>
    /// This is the input property for the highest value for this input, i.e. the high alarm limit in the user
    /// interface.
    /// </summary>
    public decimal HighValue
    {
      get
      {
        return ToDisplayValue(this.settings.HighLimit, this.unitsToDisplay);
      }
      set
      {
        // The value is clamped into HighMinimum..HighMaximum. The minimum is tested last, so it
        // wins if the two ever cross.
        if (value > this.HighMaximum)
        {
          value = HighMaximum;
        }
        if (value < this.HighMinimum)
        {
          value = this.HighMinimum;
        }

        this.settings.HighLimit = FromDisplayValue(value, this.unitsToDisplay);
   
        this.NotifyPropertyChanged("HighValue");

        // A new high value moves LowMaximum, which limits how high the low value may go.
        this.UpdateLimitsForHighAndLow();
      }
    }

    /// <summary>
    /// Keeps a gap between the limits. HighMinimum becomes LowValue + 0.1 and LowMaximum becomes
    /// HighValue - 0.1, each only while its own alarm is enabled; otherwise each keeps its old
    /// value. In °C, a low of 10 and a high of 30 give HighMinimum 10.1 and LowMaximum 29.9.
    /// </summary>
    private void UpdateLimitsForHighAndLow()
    {
      // Returns with nothing changed while settings is still null.
      if (settings == null)
      {
        return;
      }

      // Despite its name, this value becomes HighMinimum, and potentialHighMin below becomes
      // LowMaximum.
      decimal potentialLowMax = this.LowValue + 0.1M;
      decimal potentialHighMin = this.HighValue - 0.1M;

      // With the high alarm off, the high value puts no bound on the low limit, which may then
      // reach the sensor maximum.
      if (!settings.HighAlarmEnabled)
      {
        potentialHighMin = ToDisplayValue(sensorType.MaximumAlarmLimitInC, unitsToDisplay);
      }

      // Likewise, with the low alarm off the high limit may go down to the sensor minimum.
      if (!settings.LowAlarmEnabled)
      {
        potentialLowMax = ToDisplayValue(sensorType.MinimumAlarmLimitInC, unitsToDisplay);
      }

      // Stays at least 0.2 below HighMaximum, so the high range never shrinks to nothing. With
      // HighMaximum 100, a low value of 99.95 still leaves HighMinimum at 99.8.
      if (potentialLowMax > (this.HighMaximum - 0.2M))
      {
        potentialLowMax = this.HighMaximum - 0.2M;
      }

      // In the same way, LowMaximum stays at least 0.2 above LowMinimum.
      if (potentialHighMin < (this.LowMinimum + 0.2M))
      {
        potentialHighMin = this.LowMinimum + 0.2M;
      }

      if (settings.HighAlarmEnabled)
      {
        this.HighMinimum = potentialLowMax;
      }

      if (settings.LowAlarmEnabled)
      {
        this.LowMaximum = potentialHighMin;
      }
    }

    /// <summary>
    /// Converts a value received from the user interface, in the units that they used to enter it (i.e. the
    /// display units, to standard units for setting in the settings object. Used for setting high and low limits
    /// </summary>
    /// <param name="value">The user entered value in the user interface, in display units.</param>
    /// <param name="unitsToDisplay">The display units</param>
    /// <returns>displayed value in standard units</returns>
    internal static ReadingValue FromDisplayValue(decimal value, UnitsType unitsToDisplay)
    {
      // °C, °F and %rh are accepted, as in ToDisplayValue. Any other display unit throws
      // ArgumentOutOfRangeException.
      switch (unitsToDisplay)
      {
        case MSDataSource.AddInViews.UnitsType.DegreesC:
          return ReadingValue.DegC(value);

        case MSDataSource.AddInViews.UnitsType.DegreesF:
          return ReadingValue.DegF(value);

        case MSDataSource.AddInViews.UnitsType.PercentageRH:
          return ReadingValue.RH(value);

        default:
          throw new ArgumentOutOfRangeException("unitsToDisplay");
      }
    }

    /// <summary>
    /// This is the input property for the lowest value for this input, i.e. the low alarm limit in the user
    /// interface.
    /// </summary>
    public decimal LowValue
    {
      get
      {
        return ToDisplayValue(this.settings.LowLimit, this.unitsToDisplay);
      }
      set
      {
        if (value > this.LowMaximum)
        {
          value = LowMaximum;
        }
        if (value < this.LowMinimum)
        {
          value = this.LowMinimum;
        }

        settings.LowLimit = FromDisplayValue(value, this.unitsToDisplay);

        this.NotifyPropertyChanged("LowValue");

        this.UpdateLimitsForHighAndLow();
      }
    }

    /// <summary>
    /// Converts a stored reading value to the display units
    /// </summary>
    /// <param name="source">The stored value - temperature in degrees C or F, humidity in percent RH</param>
    /// <param name="unitsToDisplay">The nominated display unit from the app</param>
    /// <returns>The value in display units</returns>
    internal static decimal ToDisplayValue(ReadingValue source, UnitsType unitsToDisplay)
    {
      // The switch is on the stored units, and the display units must match the kind of reading. A
      // temperature asked for in %rh throws.
      switch (source.Units)
      {
        case ReadingValueUnitsOrSpecialEnum.DegC:
          if (unitsToDisplay == UnitsType.DegreesF)
          {
            // For example, 25 °C shows as 25 × 1.8 + 32 = 77 °F.
            return source.Reading * 1.8M + 32M;
          }
          else if (unitsToDisplay == MSDataSource.AddInViews.UnitsType.DegreesC)
          {
            return source.Reading;
          }
          else throw new ArgumentOutOfRangeException("unitsToDisplay");

        case ReadingValueUnitsOrSpecialEnum.DegF:
          if (unitsToDisplay == MSDataSource.AddInViews.UnitsType.DegreesC)
          {
            // For example, 77 °F shows as (77 − 32) / 1.8 = 25 °C. Decimal division can leave a
            // long fraction: 33 °F gives 0.5555…
            return (source.Reading - 32M) / 1.8M;
          }
          else if (unitsToDisplay == MSDataSource.AddInViews.UnitsType.DegreesF)
          {
            return source.Reading;
          }
          else
            throw new ArgumentOutOfRangeException("unitsToDisplay");

        case ReadingValueUnitsOrSpecialEnum.PercentageRH:
          if (unitsToDisplay == MSDataSource.AddInViews.UnitsType.PercentageRH)
          {
            return source.Reading;
          }
          else throw new ArgumentOutOfRangeException("unitsToDisplay");

        // An unconnected input gives this fixed value instead of an exception.
        case ReadingValueUnitsOrSpecialEnum.Unconnected:
          return -5555.5M;

        default:
          throw new ArgumentOutOfRangeException("source");
      }
    }

    /// <summary>
    /// Get a string identifying the units that we are going to display the values in
    /// </summary>
    internal static string InnerUnitsDisplayed(UnitsType value)
    {
      switch (value)
      {
        case MSDataSource.AddInViews.UnitsType.DegreesC:
          return "°C";

        case MSDataSource.AddInViews.UnitsType.DegreesF:
          return "°F";

        case MSDataSource.AddInViews.UnitsType.PercentageRH:
          return "%rh";

        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Empty for any units other than °C, °F and %rh.
    /// </summary>
    public string UnitsDisplayed { get { return ConfigureInputViewModel.InnerUnitsDisplayed(unitsToDisplay); } }

    private decimal _lowMaximum;
    /// <summary>
    /// LowMaximum and HighMinimum change only through UpdateLimitsForHighAndLow. LowMinimum and
    /// HighMaximum have no setter and keep their constructor values.
    /// </summary>
    public decimal LowMaximum
    {
      get
      {
        return _lowMaximum;
      }

      private set
      {
        _lowMaximum = value;
        NotifyPropertyChanged("LowMaximum");
      }
    }

    private decimal _lowMinimum;
    public decimal LowMinimum
    {
      get
      {
        return _lowMinimum;
      }
    }

    private decimal _highMaximum;
    public decimal HighMaximum
    {
      get
      {
        return _highMaximum;
      }
    }

    private decimal _highMinimum;
    public decimal HighMinimum
    {
      get { return _highMinimum; }
      private set
      {
        _highMinimum = value;
        NotifyPropertyChanged("HighMinimum");
      }
    }

    /// <summary>
    /// Converts a limit in degrees C to the display units. Only degrees F needs a conversion; other units
    /// are returned unchanged.
    /// </summary>
    /// <param name="value">The value in standard units, as described above</param>
    /// <param name="unitsToDisplay">The display units for this application session</param>
    /// <returns>The value in display units</returns>
    private static decimal ToDisplayValue(decimal value, UnitsType unitsToDisplay)
    {
      // Expects degrees C. Only °F is converted, so 100 gives 212 °F, while %rh limits pass
      // through unchanged.
      if (unitsToDisplay == UnitsType.DegreesF)
      {
        return value * 1.8M + 32M;
      }
      else
        return value;
    }

    /// <summary>
    /// Enables us to store and retrieve the name of the input.
    /// </summary>
    public string InputName
    {
      get
      {
        return settings.SensorName;
      }
      set
      {

        // The limit is in UTF-8 bytes, not characters, so "°" counts as 2. A null name throws from
        // GetBytes.
        if (System.Text.Encoding.UTF8.GetBytes(value).Length > NameMaxLength)
        {
          throw new ArgumentOutOfRangeException("value", "Must be limited to " + NameMaxLength.ToString() + " bytes in length");
        }

        settings.SensorName = value;

        this.NotifyPropertyChanged("InputName");
      }
    }

    public int NameMaxLength
    {
      get
      {
        return this.sensorType.MaximumNumberOfBytesInSensorName;
      }
    }

    public bool HighLimitEnabled
    {
      get
      {
        return this.settings.HighAlarmEnabled;
      }
      set
      {
        // Don't let the high limit become lower than the low limit - if it is within 0.1 of the low limit, the
        // high limit is moved to the maximum alarm limit for the sensor
        if (value)
        {
          // For example, a low of 20 and a high of 20.05 give 19.95 <= 20, so the high jumps to
          // the sensor maximum. The value is moved before the flag is set.
          if (this.HighValue - 0.1M <= this.LowValue)
          {
            this.HighValue = ToDisplayValue(sensorType.MaximumAlarmLimitInC, this.unitsToDisplay);
          }
        }

        // The flag is set after any move, and then both dependent limits are recalculated.
        this.settings.HighAlarmEnabled = value;
        this.NotifyPropertyChanged("HighLimitEnabled");
        UpdateLimitsForHighAndLow();
      }
    }

    public bool LowLimitEnabled
    {
      get
      {
        return this.settings.LowAlarmEnabled;
      }
      set
      {
        if (value)
        {
          // This mirrors the high side: a low value within 0.1 of the high value drops to the
          // sensor minimum.
          if (this.LowValue + 0.1M >= this.HighValue)
          {
            this.LowValue = ToDisplayValue(sensorType.MinimumAlarmLimitInC, this.unitsToDisplay);
          }
        }

        this.settings.LowAlarmEnabled = value;
        this.NotifyPropertyChanged("LowLimitEnabled");
        UpdateLimitsForHighAndLow();
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name when no name is passed.
    /// </summary>
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
