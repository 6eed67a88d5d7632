/*
 * Edits one logger configuration held in a private working copy, _settings, which the public
 * Settings getter completes and hands back. Initialise(IMSDataSourceHost) must run first: it
 * stores the host and display format that UpdateScreen and DisplayTemperatureUnits read.
 * Initialise(ILoggerSettings, ...) then copies the incoming settings, clamps limits, times and
 * interval to the instrument, fills the pickers and calls UpdateScreen(firstTime: true), which
 * selects the radios and clears startup. After that, control events write straight into _settings
 * and refresh totalLength. The flags startup, startStopAtBeingChangedByCode and
 * noReadingsBeingChangedByCode, and ulnLock, stop handlers from reacting to values that the code
 * itself writes.
 */
using DataViewerPipelineCommon;
using TORLANOR.ThermaDataLoggerEnumTypes;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.MK1Logger2018Support;
using TORLANOR.ThermaDataStudio.QualityChecking;
using TORLANOR.ThermaDataStudio.Reporting;
using TORLANOR.ThermaDataViewer.SQLiteDataStore;
using MSDataSource.AddInViews;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.PerformanceData;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ReadingValue = TORLANOR.ThermaDataStudio.CommonInterfaces2.ReadingValue;
using StartModeEnum = TORLANOR.ThermaDataStudio.CommonInterfaces2.StartModeEnum;
using StopModeEnum = TORLANOR.ThermaDataStudio.CommonInterfaces2.StopModeEnum;
using DateTimeOrNotSpecifiedState = TORLANOR.ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecifiedState;

namespace TORLANOR.ThermaDataLite
{
    public sealed partial class ConfigureInstrumentUserControl : DevExpress.XtraEditors.XtraUserControl
	{
		#region Constructor
		/// <summary>
		/// True until the firstTime pass of UpdateScreen finishes, and set back to true by each
		/// Initialise call. Most handlers return early while it is set, so values written during
		/// setup are not treated as user edits.
		/// </summary>
		private bool startup = true;
		/// <summary>
		/// Direction picked in gradientBox: index 0 ("below") maps to Falling and index 1 ("above")
		/// to Rising.
		/// </summary>
		public enum TargetTemperatureGradient
        {
			Unknown,
			Rising,
			Falling
		}

		public enum StartOnSpecialParkClicked
        {
			Unknown,
			DoNotLink,
			TemperatureGradient,
			TargetValue,
			StartDelay
        }

		/// <summary>
		/// Null until the instrument Initialise runs, and the Settings getter throws while it is
		/// null. Almost every handler and private property dereferences it without a check.
		/// </summary>
		private IWriteableLoggerSettings _settings;
		/// <summary>
		/// Seeded in Initialise from the copied StartMode, changed by gradientBox through
		/// DelayValueChanged, and read whenever a target-temperature start mode is written.
		/// </summary>
		TargetTemperatureGradient gradient = TargetTemperatureGradient.Unknown;
		private IMSDataSourceHost theHost;
		private bool delayStartBeingChangedByCode;
		/// <summary>
		/// Set while code writes the start and stop pickers, so their DateTimeChanged handlers
		/// neither tick a radio button nor overwrite the stored times, and so
		/// CheckMinValuesForStartStop does not re-enter.
		/// </summary>
		private bool startStopAtBeingChangedByCode;
		/// <summary>
		/// Set while UpdateScreen writes numericUpDown1, so NumericUpDown1ValueChanged stores the
		/// count without selecting rbStopAfter.
		/// </summary>
		private bool noReadingsBeingChangedByCode;
		/// <summary>
		/// Instrument description passed to Initialise. It supplies the memory capacity, the
		/// reading-interval range and the alarm-limit range in °C.
		/// </summary>
		private ILoggerType InputType;
		/// <summary>
		/// Delay used for target-temperature starts. It defaults to 10 minutes, and UpdateScreen or
		/// a delayWhenSelector choice replaces it. The Settings getter copies it into StartDelay
		/// for those modes.
		/// </summary>
		private TimeSpan startInTargetStart = TimeSpan.FromMinutes(10);
		public bool IsDefaultConfiguring;
		private TimeSpan alsoDelayValue;
		/// <summary>
		/// Comes from the host. It decides DisplayTemperatureUnits and is fetched again when the
		/// application-wide format changes.
		/// </summary>
		private IMSReadingFormat readingDisplayFormat;
		/// <summary>
		/// Serves as a same-thread re-entrancy marker, not for cross-thread sharing.
		/// UpdateLimitNumberics holds the write lock while it assigns the limit editors, and the
		/// editors' ValueChanged handlers return while IsWriteLockHeld is true.
		/// </summary>
		private ReaderWriterLockSlim ulnLock = new ReaderWriterLockSlim();

		/// <summary>
		/// Combo box entry for a duration. Code matches entries by comparing Value, and ToString
		/// supplies the visible text.
		/// </summary>
		class IntervalWrapItem
		{
			private readonly TimeSpan value;

			public IntervalWrapItem(TimeSpan value) => this.value = value;

			public TimeSpan Value => value;

			/// <summary>
			/// Builds text such as 90 s to "1 Minute, 30 seconds" and 2 h to "2 Hours " (with a
			/// trailing space). Only the seconds unit is lower case.
			/// </summary>
			public override string ToString()
			{
				var sb = new StringBuilder();

				// The cast truncates, so anything shorter than one second reads "0 Seconds".
				if ((int)value.TotalSeconds == 0)
					return "0 Seconds";

				// TotalHours folds whole days into hours, so 255 minutes gives TotalHours 4.25,
				// written as "4 Hours, 15 Minutes ".
				if (value.TotalHours >= 1)
				{
					var tmp = (int)value.TotalHours;
					sb.Append(tmp.ToString(CultureInfo.InvariantCulture));

					if (value.Minutes > 0)
						sb.Append(tmp == 1 ? " Hour, " : " Hours, ");
					else
						sb.Append(tmp == 1 ? " Hour " : " Hours ");
				}

				if (value.Minutes >= 1)
				{
					var tmp = value.Minutes;
					sb.Append(tmp.ToString(CultureInfo.InvariantCulture));

					if (value.Seconds > 0)
						sb.Append(tmp == 1 ? " Minute, " : " Minutes, ");
					else
						sb.Append(tmp == 1 ? " Minute " : " Minutes ");
				}

				if (value.Seconds > 0)
				{
					var tmp = value.Seconds;
					sb.Append(tmp.ToString(CultureInfo.InvariantCulture));
					sb.Append(tmp == 1 ? " second" : " seconds");
				}

				return sb.ToString();
			}
		}

		/// <summary>
		/// Wraps a SavedReading so a combo box shows its invariant-culture text.
		/// </summary>
		private class ComboBoxDisplayItem
		{
			private readonly SavedReading value;

			public ComboBoxDisplayItem(SavedReading value) => this.value = value;

			public SavedReading Value => value;

			public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The filterCharacters field initializer has already run at this point, so the list
		/// exists. It starts with the platform's invalid file-name characters and adds extra
		/// punctuation and control characters. Repeated entries go through AddIfNotExist.
		/// textBox1_KeyPress rejects any typed character found in this list.
		/// </summary>
		public ConfigureInstrumentUserControl()
        {
            InitializeComponent();

			filterCharacters.AddRange(Path.GetInvalidFileNameChars());
			filterCharacters.AddIfNotExist('"');
			filterCharacters.AddIfNotExist('<');
			filterCharacters.AddIfNotExist('>');
			filterCharacters.AddIfNotExist('|');
			filterCharacters.AddIfNotExist('¦');
			filterCharacters.AddIfNotExist('=');
			filterCharacters.AddIfNotExist('\b');
			filterCharacters.AddIfNotExist('\0');
			filterCharacters.AddIfNotExist('\t');
			filterCharacters.AddIfNotExist('°');
			filterCharacters.AddIfNotExist('!');
			filterCharacters.AddIfNotExist('”');
			filterCharacters.AddIfNotExist('£');
			filterCharacters.AddIfNotExist('$');
			filterCharacters.AddIfNotExist('%');
			filterCharacters.AddIfNotExist('^');
			filterCharacters.AddIfNotExist('&');
			filterCharacters.AddIfNotExist('(');
			filterCharacters.AddIfNotExist(')');
			filterCharacters.AddIfNotExist('+');
			filterCharacters.AddIfNotExist('=');
			filterCharacters.AddIfNotExist('@');
			filterCharacters.AddIfNotExist('[');
			filterCharacters.AddIfNotExist(']');
			filterCharacters.AddIfNotExist('{');
			filterCharacters.AddIfNotExist('}');
			filterCharacters.AddIfNotExist(';');
			filterCharacters.AddIfNotExist('~');
			filterCharacters.AddIfNotExist('#');
			filterCharacters.AddIfNotExist('‘');
			filterCharacters.AddIfNotExist(',');
			filterCharacters.AddIfNotExist('¬');
			filterCharacters.AddIfNotExist('`');
			filterCharacters.AddIfNotExist('¦');
			filterCharacters.AddIfNotExist(',');
			filterCharacters.AddIfNotExist('.');
			filterCharacters.AddIfNotExist('\\');
			filterCharacters.AddIfNotExist('/');
			filterCharacters.AddIfNotExist(':');
			filterCharacters.AddIfNotExist('*');
			filterCharacters.AddIfNotExist('?');
			filterCharacters.AddIfNotExist('<');
			filterCharacters.AddIfNotExist('>');
			filterCharacters.AddIfNotExist('|');
			filterCharacters.AddIfNotExist(')');
			filterCharacters.AddIfNotExist('(');
		}

		/// <summary>
		/// Throws ArgumentException when no host is given outside the designer. The format-change
		/// subscription made here is removed in Dispose.
		/// </summary>
		public void Initialise(IMSDataSourceHost theHost)
		{
			this.theHost = theHost;

			if (this.theHost == null && !DesignMode)
				throw new ArgumentException(nameof(theHost));

			if (this.theHost != null)
			{
				readingDisplayFormat = theHost.RequestDisplayFormat();
				this.theHost.ApplicationWideDisplayFormatChanged += ApplicationWideDisplayFormatChanged;
			}

			// Nine entries, 6 to 54 seconds in steps of 6, followed by 1 to 255 minutes. The
			// instrument Initialise clears this list and rebuilds it.
			for (var i = 6; i < 60; i += 6)
			{
				timeInterval.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(i)));
			}

			for (var i = 1; i <= 255; i++)
			{
				timeInterval.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(i)));
			}

			// Raises TimeIntervalSelectedValueChanged. startup is still true, so the handler only
			// adjusts the stop-picker range and returns before touching _settings, which is null
			// here.
			timeInterval.SelectedIndex = 0;
		}

		public bool SettingsIsValid => _settings != null;

		/// <exception cref="System.InvalidOperationException">
		/// When SettingsIsValid is false
		/// </exception> 
		public IWriteableLoggerSettings Settings
        {
			// Completes the working copy from the controls each time it is read, then returns the
			// same object. Reading it twice gives the same result, because the stop-mode mapping
			// only converts between a base mode and its PlusFullMemory form.
			get
            {
				if (_settings == null)
					throw new InvalidOperationException();

				// Target-temperature starts take the delay from startInTargetStart, the stored
				// delay or the last delayWhenSelector value, rather than whatever StartDelay
				// currently holds.
				if (_settings.StartMode == StartModeEnum.CommencedOnTargetTemperatureFalling || _settings.StartMode == StartModeEnum.CommencedOnTargetTemperatureRising)
					_settings.StartDelay = startInTargetStart;

				// An ExactTime start takes its time from the picker at the moment of reading, not
				// from the last stored value.
				if (_settings.StartMode == StartModeEnum.ExactTime)
					_settings.LogStartsAutomaticallyAt = startTimePicket.DateTime.ToDateTimeOrNotSpecified();

				if (_settings.StopMode == StopModeEnum.ExactTime)
					_settings.LogStopsAutomaticallyAt = stopTimePicker.DateTime.ToDateTimeOrNotSpecified();

				// An immediate start takes its delay from delaySelector. If no IntervalWrapItem is
				// selected, the stored delay is kept.
				if (_settings.StartMode == StartModeEnum.US_Immediate)
				{
					if (delaySelector.SelectedItem is IntervalWrapItem selectedItem)
					{
						_settings.StartDelay = selectedItem.Value;
					}
				}

				#region Set the stop mode to country specific values 
				// A checked checkBox1 turns each base stop mode into its PlusFullMemory form, for
				// example ExactTime becomes US_ExactDatePlusFullMemory. Unchecked, the forms are
				// turned back. Any other mode is left as it is.
				if (checkBox1.Checked)
				{
					// The assignments go through the StopMode property, so each change also runs
					// UpdateScreen(false).
					switch (StopMode)
					{
						case StopModeEnum.US_ManualByButton:
							// US_ManualButtonPlusFullMemory
							StopMode = StopModeEnum.US_ManualButtonPlusFullMemory;
							break;

						case StopModeEnum.US_Immediate:
							// US_ImmediatePlusFullMemory
							StopMode = StopModeEnum.US_ImmediatePlusFullMemory;
							break;

						case StopModeEnum.ExactTime:
							// US_ExactDatePlusFullMemory
							StopMode = StopModeEnum.US_ExactDatePlusFullMemory;
							break;

						case StopModeEnum.US_TempLimit:
							// US_TempLimitPlusFullMemory
							StopMode = StopModeEnum.US_TempLimitPlusFullMemory;
							break;

					}
				}
				else
				{
					// non check box checked
					// remove settings
					switch (StopMode)
					{
						case StopModeEnum.US_ManualButtonPlusFullMemory:
							// US_ManualButtonPlusFullMemory
							StopMode = StopModeEnum.US_ManualByButton;
							break;

						case StopModeEnum.US_ImmediatePlusFullMemory:
							// US_ImmediatePlusFullMemory
							StopMode = StopModeEnum.US_Immediate;
							break;

						case StopModeEnum.US_ExactDatePlusFullMemory:
							// US_ExactDatePlusFullMemory
							StopMode = StopModeEnum.ExactTime;
							break;

						case StopModeEnum.US_TempLimitPlusFullMemory:
							// US_TempLimitPlusFullMemory
							StopMode = StopModeEnum.US_TempLimit;
							break;
					}

				}
				#endregion
				((IWriteableSensorSettings)_settings.Sensors[0]).HighLimit = DisplayInput1High.Value;
				((IWriteableSensorSettings)_settings.Sensors[0]).LowLimit = DisplayInput1Low.Value;
				// The alarm limits are read from the two editors last, replacing whatever
				// _settings held for them.
				return _settings;
			} 
			private set => _settings = value;
        }

		/// <summary>
		/// This and the following private properties wrap _settings. Each setter stores the value
		/// and then calls UpdateScreen(false) to refresh the dependent controls.
		/// </summary>
		private string DeviceName
        {
			get => _settings.InstrumentName;
			set
            {
				_settings.InstrumentName = value;
				UpdateScreen(false);
            }
        }

		private bool Input1HighAlarmEnabled
        {
			get => _settings.Sensors[0].HighAlarmEnabled;
			set
            {
				((IWriteableSensorSettings)_settings.Sensors[0]).HighAlarmEnabled = value;
				UpdateScreen(false);
            }
        }

		private ReadingValue Input1HighLimit
        {
			get => _settings.Sensors[0].HighLimit;
			set
            {
				((IWriteableSensorSettings)_settings.Sensors[0]).HighLimit = value;
				UpdateScreen(false);
            }
        }

		private bool Input1LowAlarmEnabled
        {
			get => _settings.Sensors[0].LowAlarmEnabled;
			set
            {
				((IWriteableSensorSettings)_settings.Sensors[0]).LowAlarmEnabled = value;
				UpdateScreen(false);
            }
        }

		private ReadingValue Input1LowLimit
        {
			get => _settings.Sensors[0].LowLimit;
			set
            {
				((IWriteableSensorSettings)_settings.Sensors[0]).LowLimit = value;
				UpdateScreen(false);
            }
        }

		private TimeSpan IntervalBetweenReadings
        {
			get => _settings.IntervalBetweenReadings;
			set
            {
				_settings.IntervalBetweenReadings = value;
				UpdateScreen(false);
            }
        }

		/// <summary>
		/// The setter ignores null and leaves the stored time unchanged, but it still refreshes the
		/// screen.
		/// </summary>
		private DateTime? LogStartsAutomaticallyAt
		{
			get => _settings.LogStartsAutomaticallyAt.ToNullableDateTime();
			set
			{
				if (value != null)
					_settings.LogStartsAutomaticallyAt = value.Value.ToDateTimeOrNotSpecified();

				UpdateScreen(false);
			}
        }

		private DateTime? LogStopsAutomaticallyAt
        {
			get => _settings.LogStopsAutomaticallyAt.ToNullableDateTime();
			set
            {
				if (value != null)
					_settings.LogStopsAutomaticallyAt = value.Value.ToDateTimeOrNotSpecified();

				UpdateScreen(false);
            }
        }

		/// <summary>
		/// Read-only in practice, because assigning it throws NotSupportedException.
		/// </summary>
		private int NumberOfInputs
        {
			get => _settings.Sensors.Length;
			set => throw new NotSupportedException();
        }

		private TimeSpan StartDelay
        {
			get => _settings.StartDelay;
			set
            {
				_settings.StartDelay = value;
				UpdateScreen(false);
            }
        }

		private StartModeEnum StartMode
        {
			get => _settings.StartMode;
			set
            {
				_settings.StartMode = value;
				UpdateScreen(false);
            }
        }

		private StopModeEnum StopMode
        {
			get => _settings.StopMode;
			set
            {
				_settings.StopMode = value;
				UpdateScreen(false);
            }
        }

		private int StopAfterXReadings
        {
			get => _settings.StopAfterXReadings;
			set
            {
				_settings.StopAfterXReadings = value;
				UpdateScreen(false);
            }
        }

		/// <summary>
		/// Fahrenheit only when the host format is Fahrenheit. Every other units value falls back
		/// to Celsius.
		/// </summary>
		private ReadingValueUnitsOrSpecialEnum DisplayTemperatureUnits
        {
			get
            {
				switch (readingDisplayFormat.UnitsAsEnum)
				{
					case UnitsType.Fahrenheit:
						return ReadingValueUnitsOrSpecialEnum.Fahrenheit;
					default:
						return ReadingValueUnitsOrSpecialEnum.Celsius;

				}
			}
		}

		/// <summary>
		/// Estimates how long logging will run, for the totalLength label. The reading count starts
		/// at the instrument capacity and is halved for two sensors. It is replaced by the time
		/// span divided by the interval when both start and stop are exact times, by
		/// StopAfterXReadings for US_TempLimit, and by 16000 for US_Immediate. The duration is the
		/// count times the interval. For example, 16000 readings at 6 s is 96000 s, shown as
		/// "(Total of 1 Day, 2 Hours, 40 Minutes )".
		/// </summary>
		private string TotalLogLengthString
		{
			get
			{
				int numberOfReadingsInMemory = InputType.NumberOfReadingsInMemory;

				if (_settings.Sensors.Length == 2)
                {
					numberOfReadingsInMemory = (InputType.NumberOfReadingsInMemory / 2);
				}

				if (_settings.StartMode.Equals(StartModeEnum.ExactTime))
                {
					if (_settings.StopMode.Equals(StopModeEnum.ExactTime))
                    {
						// Start 10:00 and stop 12:00 with a 60 s interval gives 7200 / 60 = 120
						// readings. The cast truncates, and an unspecified time makes
						// GetDifference return zero readings.
						numberOfReadingsInMemory = (int)(GetDifference(_settings.LogStopsAutomaticallyAt, _settings.LogStartsAutomaticallyAt).TotalSeconds/_settings.IntervalBetweenReadings.TotalSeconds);
					}
				}

				if (_settings.StopMode.Equals(StopModeEnum.US_TempLimit))
                {
					numberOfReadingsInMemory = _settings.StopAfterXReadings;
				}

				// This uses a fixed 16000, whatever the capacity or the number of sensors.
				if (_settings.StopMode.Equals(StopModeEnum.US_Immediate))
                {
					numberOfReadingsInMemory = 16000;
				}

				// The count is recalculated only for the modes checked above. Otherwise it stays
				// at the capacity figure.
				TimeSpan totalTimeBasedOnReadingsStored = TimeSpan.FromSeconds(numberOfReadingsInMemory * _settings.IntervalBetweenReadings.TotalSeconds);

				// For an exact stop time, a duration that would run past the stop is cut back.
				// With an immediate start it becomes stop minus now minus StartDelay; otherwise it
				// becomes stop minus the start picker's time.
				if (_settings.StopMode.Equals(StopModeEnum.ExactTime))
					if (DateTime.Now + totalTimeBasedOnReadingsStored > _settings.LogStopsAutomaticallyAt.Value)
					{
						if (_settings.StartMode.Equals(StartModeEnum.US_Immediate))
							totalTimeBasedOnReadingsStored = GetDifference(_settings.LogStopsAutomaticallyAt, DateTime.Now.ToDateTimeOrNotSpecified()) - _settings.StartDelay;
						else
							totalTimeBasedOnReadingsStored = GetDifference(_settings.LogStopsAutomaticallyAt, new DateTimeOrNotSpecified() { Value = startTimePicket.DateTime, State = DateTimeOrNotSpecifiedState.Specified });
					}

				StringBuilder sb = new StringBuilder();

				// "Up to" is used for an exact stop without an exact start, or for a manual button
				// stop. Every other case reads "Total of".
				if (_settings.StopMode.Equals(StopModeEnum.ExactTime) && (!_settings.StartMode.Equals(StartModeEnum.ExactTime))
					 || (_settings.StopMode.Equals(StopModeEnum.US_ManualByButton))
					)
				{
					sb.Append("(Up to ");
				}
				else
				{
					sb.Append("(Total of ");
				}

				// Unlike IntervalWrapItem, this splits whole days out. A zero duration produces
				// "(Total of )".
				if (totalTimeBasedOnReadingsStored.Days >= 1)
				{
					int tmp = totalTimeBasedOnReadingsStored.Days;
					sb.Append(tmp.ToString(CultureInfo.InvariantCulture));

					if (totalTimeBasedOnReadingsStored.Hours > 0)
						sb.Append(tmp == 1 ? " Day, " : " Days, ");
					else
						sb.Append(tmp == 1 ? " Day " : " Days ");
				}

				if (totalTimeBasedOnReadingsStored.Hours >= 1)
				{
					int tmp = totalTimeBasedOnReadingsStored.Hours;
					sb.Append(tmp.ToString(CultureInfo.InvariantCulture));

					if (totalTimeBasedOnReadingsStored.Minutes > 0)
						sb.Append(tmp == 1 ? " Hour, " : " Hours, ");
					else
						sb.Append(tmp == 1 ? " Hour " : " Hours ");
				}

				if (totalTimeBasedOnReadingsStored.Minutes >= 1)
				{
					int tmp = totalTimeBasedOnReadingsStored.Minutes;
					sb.Append(tmp.ToString(CultureInfo.InvariantCulture));

					if (totalTimeBasedOnReadingsStored.Seconds > 0)
						sb.Append(tmp == 1 ? " Minute, " : " Minutes, ");
					else
						sb.Append(tmp == 1 ? " Minute " : " Minutes ");
				}

				if (totalTimeBasedOnReadingsStored.Seconds > 0)
				{
					int tmp = totalTimeBasedOnReadingsStored.Seconds;
					sb.Append(tmp.ToString(CultureInfo.InvariantCulture));
					sb.Append(tmp == 1 ? " second" : " seconds");
				}

				sb.Append(")");
				return sb.ToString();
			}
        }

        /// <summary>
        /// Returns the first time minus the second when both are specified, so the result is
        /// negative if the first is earlier. If either is unspecified it returns zero.
        /// </summary>
        private TimeSpan GetDifference(DateTimeOrNotSpecified value1, DateTimeOrNotSpecified value2)
        {
			if ((value1.State == DateTimeOrNotSpecifiedState.Specified) && (value2.State == DateTimeOrNotSpecifiedState.Specified))
            {
				return (value1.Value - value2.Value);
            }

            return TimeSpan.Zero;
        }

		/// <summary>
		/// Converts a Celsius value only when the display is Fahrenheit, for example 85 to 185 and
		/// -40 to -40. Otherwise the value is returned unchanged.
		/// </summary>
		internal decimal MakeF(decimal value)
        {
			if (DisplayTemperatureUnits == ReadingValueUnitsOrSpecialEnum.Fahrenheit)
            {
				return value * (decimal)1.8 + 32;
            }

			return value;
        }

		#endregion

		/// <summary>
		/// Resets startup so the events raised while controls are filled are ignored. It builds a
		/// fresh one-sensor copy and brings limits, interval and times into the instrument's range.
		/// It then sets the list and picker ranges and finishes with UpdateScreen(firstTime: true).
		/// The host Initialise must already have run, because readingDisplayFormat and theHost are
		/// used here.
		/// </summary>
		internal void Initialise(ILoggerSettings value, ILoggerType instrumentType, decimal? batteryLevel)
        {
			startup = true;

			InputType = instrumentType;
			DisplayInput1High.InputType = instrumentType.SensorInformation[0];
			DisplayInput1Low.InputType = instrumentType.SensorInformation[0];

			// Only one sensor slot is created before copying, and the rest of the control edits
			// only Sensors[0].
			_settings = new ConfigureInstrumentUserControlBacking();
			_settings.Sensors = new[] { new ConfigureInstrumentUserControlBackingSensorSettings() };

			_settings.CopySettingsFrom(value);

			// Any start mode other than Rising leaves gradient Falling, so gradientBox shows
			// "below" unless the stored mode rises.
			if (_settings.StartMode == StartModeEnum.CommencedOnTargetTemperatureRising)
				gradient = TargetTemperatureGradient.Rising;
			else
				gradient = TargetTemperatureGradient.Falling;

			// Records whether either limit was clamped, so the user sees a single message. The
			// check uses the incoming value in °C, but the replacement is written in display units
			// through MakeF: an 85 °C maximum becomes 185 °F.
			bool hasAChanged = false;


			// check the max and min temperatures for the logger!
			if (value.Sensors[0].HighLimit.ToDegreesC() > (InputType.SensorInformation[0]).MaximumAlarmLimitInC)
            {
				hasAChanged = true;
				((IWriteableSensorSettings)_settings.Sensors[0]).HighLimit = new ReadingValue(DisplayTemperatureUnits, MakeF((InputType.SensorInformation[0]).MaximumAlarmLimitInC));
            }

			if (value.Sensors[0].LowLimit.ToDegreesC() < (InputType.SensorInformation[0]).MinimumAlarmLimitInC)
            {
				hasAChanged = true;
				((IWriteableSensorSettings)_settings.Sensors[0]).LowLimit = new ReadingValue(DisplayTemperatureUnits, MakeF((InputType.SensorInformation[0]).MinimumAlarmLimitInC));
			}

			// A limit with unspecified units is replaced by the instrument extreme without setting
			// hasAChanged, so no message is shown for it.
			if (value.Sensors[0].HighLimit.Units == ReadingValueUnitsOrSpecialEnum.NotSpecified)
            {
				((IWriteableSensorSettings)_settings.Sensors[0]).HighLimit = new ReadingValue(DisplayTemperatureUnits, MakeF((InputType.SensorInformation[0]).MaximumAlarmLimitInC));
				
			}
			
			if (value.Sensors[0].LowLimit.Units == ReadingValueUnitsOrSpecialEnum.NotSpecified)
            {
				((IWriteableSensorSettings)_settings.Sensors[0]).LowLimit = new ReadingValue(DisplayTemperatureUnits, MakeF((InputType.SensorInformation[0]).MinimumAlarmLimitInC));

			}

			if (hasAChanged)
            {
				DevExpress.XtraEditors.XtraMessageBox.Show("The limits have been changed so that they fit between the allowable values for your instrument");
            }



			// An interval below the instrument minimum is raised to that minimum before the list
			// is built.
			if (_settings.IntervalBetweenReadings < instrumentType.MinimumReadingInterval)
            {
				_settings.IntervalBetweenReadings = instrumentType.MinimumReadingInterval;
            }

			//update lists
			//remove all the logging rate items
			timeInterval.Properties.Items.Clear();

			// The list that the host Initialise built is cleared before this point and rebuilt
			// from the instrument's range. Seconds entries start at the whole-second minimum and
			// step by 6 below 60: a 10 s minimum gives 10, 16, and so on up to 58.
			if (InputType.MinimumReadingInterval < TimeSpan.FromMinutes(1))
			{
				var minWholeSecs = (int)InputType.MinimumReadingInterval.TotalSeconds;

				for (var i = minWholeSecs; i < 60; i += 6)
				{
					timeInterval.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(i)));
				}
			}

			// Minute entries are added only when the maximum exceeds two minutes. They then run
			// from 1 to the maximum in whole minutes.
			if (InputType.MaximumReadingInterval > TimeSpan.FromMinutes(2))
			{
				for (var i = 1; i <= InputType.MaximumReadingInterval.TotalMinutes; i++)
				{
					timeInterval.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(i)));
				}
			}

			// InstructionsText
			if (value.InstructionText.Count > 0)
			{
				// Up to seven instruction lines map by position to the seven boxes. Extra lines
				// are ignored and boxes with no line keep their text. Setting Text fires the
				// TextChanged handlers, which write the same text back into
				// _settings.InstructionText.
				instructions1.Text = value.InstructionText[0];
			}

			if (value.InstructionText.Count > 1)
			{
				instruction2.Text = value.InstructionText[1];
			}

			if (value.InstructionText.Count > 2)
			{
				instructions3.Text = value.InstructionText[2];
			}

			if (value.InstructionText.Count > 3)
			{
				instructions4.Text = value.InstructionText[3];
			}

			if (value.InstructionText.Count > 4)
			{
				instructions5.Text = value.InstructionText[4];
			}

			if (value.InstructionText.Count > 5)
			{
				instructions6.Text = value.InstructionText[5];
			}
			if (value.InstructionText.Count > 6)
			{
				instructions7.Text = value.InstructionText[6];
			}
			// A start time is pushed to at least 10 minutes ahead through the property, whose
			// setter also runs UpdateScreen(false) at this point.
			if (LogStartsAutomaticallyAt != null)
            {
				if (LogStartsAutomaticallyAt < DateTime.Now + TimeSpan.FromMinutes(10)) {
					LogStartsAutomaticallyAt = DateTime.Now + TimeSpan.FromMinutes(10);
				}
			}


			// A stop time is pushed to at least 20 minutes ahead, in the same way.
			if (LogStopsAutomaticallyAt != null)
			{
				if (LogStopsAutomaticallyAt < DateTime.Now + TimeSpan.FromMinutes(20))
				{
					LogStopsAutomaticallyAt = DateTime.Now + TimeSpan.FromMinutes(20);
				}
			}


			if (batteryLevel is not null)
			{
				batteryMeter.Value = batteryLevel.Value + 1; // minimum battery level as basto low to boot up.
				
			}
			else
            {
				// With no battery reading the meter is greyed out and shows 1.
				batteryMeter.Enabled = false;
				batteryMeter.Value = 1;
			}


			// SetupSelector appends to the two delay lists without clearing them first.
			SetupSelector();

			// The start picker accepts 10 minutes to 24 hours from now. The stop picker is opened
			// wide here and narrowed below.
			startTimePicket.Properties.MaxValue = DateTime.Now + TimeSpan.FromHours(24);
			startTimePicket.Properties.MinValue = DateTime.Now + TimeSpan.FromMinutes(10);
			stopTimePicker.Properties.MaxValue = DateTime.Now + TimeSpan.FromHours(384000);
			stopTimePicker.Properties.MinValue = DateTime.Now;


            if (startTimePicket.DateTime < DateTime.Now)
            {
				startTimePicket.DateTime = DateTime.Now;
			}

			// The earliest stop is the start plus three intervals, or plus 90 s if no interval is
			// selected. With a 6 s interval that is start plus 18 s.
			stopTimePicker.Properties.MinValue = startTimePicket.DateTime + TimeSpan.FromSeconds((timeInterval.SelectedItem as IntervalWrapItem)?.Value.TotalSeconds * 3 ?? 90);

            if (timeInterval.SelectedItem is not null)
            {
				// The latest stop is that minimum plus 16000 intervals: with 6 s, 96000 s, about
				// 26.7 hours.
				stopTimePicker.Properties.MaxValue = stopTimePicker.Properties.MinValue + TimeSpan.FromSeconds((timeInterval.SelectedItem as IntervalWrapItem)?.Value.TotalSeconds * 16000 ?? 384000);
            }
			else
            {
				stopTimePicker.Properties.MaxValue = stopTimePicker.Properties.MinValue + TimeSpan.FromHours(384000);
			}

			// Subscribed here rather than in the designer, so the programmatic picker changes
			// above do not reach the handler. Each call of this method adds one more subscription.
			startTimePicket.DateTimeChanged += StartTimePicketValueChanged;

			// Selects the radios, fills the remaining controls and clears startup.
			UpdateScreen(firstTime: true);

		}

        /// <summary>
        /// delaySelector gets 21 choices, from 0 s to 12 h. delayWhenSelector gets 5 choices, from
        /// 30 minutes to 12 hours. Their SelectedIndexChanged handlers are attached later in
        /// UpdateScreen, so these first selections do not reach DelayValueChanged.
        /// </summary>
        private void SetupSelector()
        {
            //Setup delay selectors
            delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(0)));
            delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(6)));
            delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(12)));
            delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(18)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(24)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(30)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(1)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(2)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(3)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(4)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(5)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(6)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(7)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(8)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(9)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(10)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(30)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromHours(1)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromHours(2)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromHours(4)));
			delaySelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromHours(12)));
			delaySelector.SelectedIndex = 0;

			// start delay
			delayWhenSelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(30)));
			delayWhenSelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromHours(1)));
			delayWhenSelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromHours(2)));
			delayWhenSelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromHours(4)));
			delayWhenSelector.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromHours(12)));

			delayWhenSelector.SelectedIndex = 0;
		}

        /// <summary>
        /// Removes the host event subscription, because the host's event otherwise keeps a
        /// reference to this control. The lock is disposed and nulled only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
			if (disposing && (components != null))
			{
				components.Dispose();
			}
		
			if (theHost is not null)
			{
				theHost.ApplicationWideDisplayFormatChanged -= ApplicationWideDisplayFormatChanged;
			}

			if (ulnLock is not null)
            {
                ulnLock.Dispose();
                ulnLock = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the input unchanged when its units already match the display. Otherwise it
        /// converts and rounds to one decimal, dropping the timestamp: 212 °F becomes 100.0 °C.
        /// DisplayTemperatureUnits only yields Celsius or Fahrenheit, so the final throw is not
        /// reached through it.
        /// </summary>
        private SavedReading ConvertToDisplayTemperature(SavedReading value)
        {
            if (AreEqual(value.Units, DisplayTemperatureUnits))
                return value;

            switch (DisplayTemperatureUnits)
            {
                case ReadingValueUnitsOrSpecialEnum.Celsius:
                    return new SavedReading(
                        SavedReading.UnitsEnum.Deg_C,
                        Math.Round((value.Reading - 32) / (decimal)1.8, 1),
                        UtcDateTimeOrNotSpecified.NotSpecified
                    );

                case ReadingValueUnitsOrSpecialEnum.Fahrenheit:
                    return new SavedReading(
                        SavedReading.UnitsEnum.Deg_F,
                        Math.Round((value.Reading * (decimal)1.8) + 32, 1),
                        UtcDateTimeOrNotSpecified.NotSpecified
                    );
            }

            throw new ArgumentException("value");
        }

        /// <summary>
        /// True only for the pairs Celsius with Deg_C and Fahrenheit with Deg_F. Every other
        /// combination is false.
        /// </summary>
        private bool AreEqual(SavedReading.UnitsEnum units, ReadingValueUnitsOrSpecialEnum displayTemperatureUnits)
        {

            switch (displayTemperatureUnits)
            {

                case ReadingValueUnitsOrSpecialEnum.None:
                    return false;

                case ReadingValueUnitsOrSpecialEnum.Celsius:
                    if (units == SavedReading.UnitsEnum.Deg_C) return true;
                    break;

                case ReadingValueUnitsOrSpecialEnum.Fahrenheit:
                    if (units == SavedReading.UnitsEnum.Deg_F) return true;
                    break;

                case ReadingValueUnitsOrSpecialEnum.TestResult:
                    return false;

                case ReadingValueUnitsOrSpecialEnum.Percentage:
                    return false;

                case ReadingValueUnitsOrSpecialEnum.NotSpecified:
                    return false;

                default:
                    return false;

            }

            return false;
        }
		/// <summary>
		/// The TwelveHour choice only moves the month first. Date_Short keeps the 24-hour HH, and
		/// Date_Long always uses hh with AM/PM. Unknown formats fall back to day-first, 24-hour.
		/// </summary>
		private string GenerateCustomFormatForDateTimePicker()
        {
            TimeServices.TimeDisplayFormat td = TimeServices.GetTimeDisplayFormat();
			TimeServices.TimeChoices td2 = TimeServices.GetTimeFormat();

			switch (td)
            {
				case TimeServices.TimeDisplayFormat.Date_Short:
					if (td2 == TimeServices.TimeChoices.TwelveHour)
                    {
						return "MM/dd/yyyy HH:mm:ss";
					}
					else
						return "dd/MM/yyyy HH:mm:ss";

				case TimeServices.TimeDisplayFormat.Date_Long:

					if (td2 == TimeServices.TimeChoices.TwelveHour)
                    {
						return "MM/dd/yyyy hh:mm:ss tt";
					}
					else
						return "dd/MM/yyyy hh:mm:ss tt";

				default:

					return "dd/MM/yyyy HH:mm:ss";
			}
        }

        /// <summary>
        /// Setting Checked in code raises no Click, so this only moves the radio and leaves
        /// StopMode as it was. The stop mode itself changes on a click on rbStopAfter.
        /// </summary>
        private void NumericUpDown1ValueChanged(object sender, EventArgs e)
        {
			_settings.StopAfterXReadings = (int)numericUpDown1.Value;
			if (!noReadingsBeingChangedByCode) rbStopAfter.Checked = true;
			totalLength.Text = TotalLogLengthString;
		}

		private void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

		public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Writes the mode directly, then clears the delay through the property, which also
        /// refreshes the screen.
        /// </summary>
        private void StartManuallyCheckedChanged(object sender, EventArgs e)
        {
			_settings.StartMode = StartModeEnum.US_Immediate;
			StartDelay = TimeSpan.Zero;
			totalLength.Text = TotalLogLengthString;
		}

        /// <summary>
        /// Ignored during startup. A user edit selects rbStartAt and stores the time, and
        /// CheckMinValuesForStartStop then keeps the stop at least one interval after the start.
        /// </summary>
        private void StartTimePicketValueChanged(object sender, EventArgs e)
        {
            if (startup)
			{
				return;
			}
			if (!startStopAtBeingChangedByCode)
			{
				rbStartAt.Checked = true;
			}
			if (!startStopAtBeingChangedByCode)
			{
				_settings.LogStartsAutomaticallyAt = startTimePicket.DateTime.ToDateTimeOrNotSpecified();
			}

			CheckMinValuesForStartStop();
			totalLength.Text = TotalLogLengthString;
		}

        /// <summary>
        /// Mirror of the start handler for the stop picker. It stores the time and then re-checks
        /// the ordering.
        /// </summary>
        private void StopTimePickerValueChanged(object sender, EventArgs e)
        {
            if (startup)
			{
				return;
            }
			if (!startStopAtBeingChangedByCode)
			{
				rbStopAt.Checked = true;
			}

			if (!startStopAtBeingChangedByCode)
			{
				_settings.LogStopsAutomaticallyAt = stopTimePicker.DateTime.ToDateTimeOrNotSpecified();
			}

			CheckMinValuesForStartStop();
			totalLength.Text = TotalLogLengthString;
		}

        /// <summary>
        /// Ignored during startup. Afterwards it sets the manual-button stop mode directly.
        /// </summary>
        private void StopWithSoftwareCheckedChanged(object sender, EventArgs e)
        {
            if (startup)
			{
				return;
            }
			_settings.StopMode = StopModeEnum.US_ManualByButton;
			totalLength.Text = TotalLogLengthString;
		}

        /// <summary>
        /// Recalculates the stop picker's range with the guard flag set, so the picker changes do
        /// not tick rbStopAt. The previous flag value is restored afterwards. The interval is
        /// written only after startup.
        /// </summary>
        private void TimeIntervalSelectedValueChanged(object sender, EventArgs e)
        {
			bool oldValue = startStopAtBeingChangedByCode;

			startStopAtBeingChangedByCode = true;
			// The range is first opened to now through now plus 384000 hours, then set from the
			// start time and the selected interval, using the same rule as Initialise.
			stopTimePicker.Properties.MaxValue = DateTime.Now + TimeSpan.FromHours(384000);
			stopTimePicker.Properties.MinValue = DateTime.Now;

            if (startTimePicket.DateTime < DateTime.Now)
            {
				startTimePicket.DateTime = DateTime.Now;
			}

			stopTimePicker.Properties.MinValue = startTimePicket.DateTime + TimeSpan.FromSeconds((timeInterval.SelectedItem as IntervalWrapItem)?.Value.TotalSeconds * 3 ?? 90);

			if ((timeInterval.SelectedItem as IntervalWrapItem) is not null)
			{
				stopTimePicker.Properties.MaxValue = stopTimePicker.Properties.MinValue + TimeSpan.FromSeconds((((IntervalWrapItem)timeInterval.SelectedItem).Value.TotalSeconds * 16000));
			}
			else
			{
				stopTimePicker.Properties.MaxValue = stopTimePicker.Properties.MinValue + TimeSpan.FromHours(384000);
			}
			startStopAtBeingChangedByCode = oldValue;


			if (startup) return;

			var animalTimeSpan = timeInterval.SelectedItem as IntervalWrapItem;

			// Only an IntervalWrapItem selection is stored. With no selection the stored interval
			// stays as it was.
			if (null != animalTimeSpan) _settings.IntervalBetweenReadings = animalTimeSpan.Value;

			totalLength.Text = TotalLogLengthString;

		}

		/// <summary>
		/// Applies one pattern to the display text, the edit text and the mask, so typed text and
		/// shown text agree.
		/// </summary>
		void SetDateEditFormat(DevExpress.XtraEditors.DateEdit control, string formatMask)
        {
			control.Properties.DisplayFormat.FormatString = formatMask;
			control.Properties.EditFormat.FormatString = formatMask;
			control.Properties.EditMask = formatMask;
			control.Properties.MaskSettings.MaskExpression = formatMask;
		}

		/// <summary>
		/// Casts the host to IMSDataSourceHost2, so it needs a host that implements that interface.
		/// The parts outside the firstTime block run on every call, including the property setters'
		/// refreshes.
		/// </summary>
		private void UpdateScreen(bool firstTime = false)
        {
			IMSReadingFormat displayFormat = ((IMSDataSourceHost2)theHost).RequestDisplayFormat2();
			UnitsType unit = displayFormat.UnitsAsEnum;

			SetDateEditFormat(startTimePicket, GenerateCustomFormatForDateTimePicker());
			SetDateEditFormat(stopTimePicker, GenerateCustomFormatForDateTimePicker());

			totalLength.Text = TotalLogLengthString;
			// The spin range is replaced here, from the designer's -40..85 to -38..83 for Celsius
			// or -36..181 otherwise.
			delayLimit.Properties.MaxValue = (unit == UnitsType.Celsius) ? 83 : 181;
			delayLimit.Properties.MinValue = (unit == UnitsType.Celsius) ? -38 : -36;

			// Runs once per Initialise. The mode routines called here find startup still true, so
			// they only set enabled states and never overwrite the stored modes.
			if (firstTime)
			{
				if (unit == UnitsType.Celsius)
				{
					tempLabel.Text = "°C";
				}
				else
				{
					tempLabel.Text = "°F";
				}

				if (gradient == TargetTemperatureGradient.Rising)
				{
					gradientBox.SelectedIndex = 1;
				}
				else
				{
					gradientBox.SelectedIndex = 0;
				}
				// Set start up options


				switch (_settings.StartMode)
				{
					// Only an exact-time start enables the stop-at option.
					case StartModeEnum.ExactTime:
						rbStartAt.Checked = true;
						StartsAtTimeRadioCheckedChanged();
						stopTimePicker.Enabled = true;
						rbStopAt.Enabled = true;
						break;

					case StartModeEnum.CommencedOnTargetTemperatureFalling:
						rbStartWhen.Checked = true;
						gradient = TargetTemperatureGradient.Falling;
						startAtTemperature_CheckedChanged();
						break;

					case StartModeEnum.CommencedOnTargetTemperatureRising:
						rbStartWhen.Checked = true;
						gradient = TargetTemperatureGradient.Rising;
						startAtTemperature_CheckedChanged();
						break;

					// Any other start mode is shown as a delayed start, which disables stop-at and
					// moves a checked rbStopAt to rbStopWhen.
					default:
						rbStartDelay.Checked = true;
						StartWithDelayCheckedChanged();
						break;
				}

				switch (_settings.StopMode)
				{
					case StopModeEnum.US_TempLimit:
						rbStopAfter.Checked = true;
						StopAfterXReadingsRadioCheckedChanged();
						checkBox1.Checked = false;
						break;

					case StopModeEnum.US_TempLimitPlusFullMemory:
						rbStopAfter.Checked = true;
						StopAfterXReadingsRadioCheckedChanged();
						checkBox1.Checked = true;
						break;

					case StopModeEnum.US_ExactDatePlusFullMemory:
						rbStopAt.Checked = true;
						StopAtPredefinedTimeCheckedChanged();
						checkBox1.Checked = true;
						break;

					case StopModeEnum.ExactTime:
						rbStopAt.Checked = true;
						StopAtPredefinedTimeCheckedChanged();
						checkBox1.Checked = false;
						break;

					case StopModeEnum.US_ImmediatePlusFullMemory:
						rbStopWhen.Checked = true;
						StopWhenFullCheckedChanged();
						checkBox1.Checked = true;
						break;

					// Any stop mode not listed above, including US_ManualByButton and
					// US_ManualButtonPlusFullMemory, shows as stop-when-full with the box cleared.
					default:
						rbStopWhen.Checked = true;
						StopWhenFullCheckedChanged();
						checkBox1.Checked = false;
						break;

				}

				// A target-temperature start keeps its stored delay in startInTargetStart and
				// selects the matching delayWhenSelector entry. With no match, index 0 stays
				// selected, and if several match the last one wins.
				if ((_settings.StartMode == StartModeEnum.CommencedOnTargetTemperatureRising) || (_settings.StartMode == StartModeEnum.CommencedOnTargetTemperatureFalling))
				{
					startInTargetStart = _settings.StartDelay;
					foreach (var item in delayWhenSelector.Properties.Items.Cast<IntervalWrapItem>().Where(item => item.Value == _settings.StartDelay))
					{
						delayWhenSelector.SelectedItem = item;
					}
					delaySelector.SelectedIndex = 0;
				}
				else
				{
					foreach (var item in delaySelector.Properties.Items.Cast<IntervalWrapItem>().Where(item => item.Value == _settings.StartDelay))
					{
						delaySelector.SelectedItem = item;
					}
					delayWhenSelector.SelectedIndex = 0;
				}

				// The start threshold is converted to the display unit, for example 50 °F to 10 °C
				// or 20 °C to 68 °F, and then clamped into the spin range.
				var temperature = _settings.StartWhenPassingLimit.Reading;

				if (unit == UnitsType.Celsius && _settings.StartWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.Fahrenheit)
				{
					temperature = ((_settings.StartWhenPassingLimit.Reading - 32.0m) * 5.0m) / 9.0m;
				}
				else if (unit == UnitsType.Fahrenheit && _settings.StartWhenPassingLimit.Units == ReadingValueUnitsOrSpecialEnum.Celsius)
				{
					temperature = _settings.StartWhenPassingLimit.Reading * 9.0m / 5.0m + 32.0m;
				}
				if (temperature < delayLimit.Properties.MinValue)
					temperature = delayLimit.Properties.MinValue;

				if (temperature > delayLimit.Properties.MaxValue)
					temperature = delayLimit.Properties.MaxValue;

				delayLimit.Value = temperature < delayLimit.Properties.MinValue
					? delayLimit.Properties.MinValue
					: temperature;

				// Attached only now, so the selections made during setup do not fire
				// DelayValueChanged. Clearing startup last lets later events through.
				delaySelector.SelectedIndexChanged += DelayValueChanged;
				delayWhenSelector.SelectedIndexChanged += DelayValueChanged;
				startup = false;
			}

			#region Input 1
			DisplayInput1High.DisplayUnits = DisplayTemperatureUnits;
			DisplayInput1Low.DisplayUnits = DisplayTemperatureUnits;

			DisplayInput1High.Value = _settings.Sensors[0].HighLimit;
			DisplayInput1Low.Value = _settings.Sensors[0].LowLimit;
			UpdateLimitNumberics();
			#endregion

			// Selects the entry equal to the stored interval. With no match, the current selection
			// stays.
			foreach (var item in timeInterval.Properties.Items.Cast<IntervalWrapItem>().Where(item => item.Value == _settings.IntervalBetweenReadings))
			{
				timeInterval.SelectedItem = item;
			}

			// The stored count is raised to at least 1 and then clamped to the editor's 3..16000
			// range, so 1 is shown as 3. If the value changes, the ValueChanged handler writes 3
			// back into _settings.
			noReadingsBeingChangedByCode = true;
			if (_settings.StopAfterXReadings < 1)
			{
				_settings.StopAfterXReadings = 1;
			}
			numericUpDown1.Value = FitWithinLimits(numericUpDown1, _settings.StopAfterXReadings);
			noReadingsBeingChangedByCode = false;

			// The picker writes below are guarded. A stored start time is raised to the picker
			// minimum, a missing one becomes now plus 10 minutes, and the result is stored back as
			// specified. Exceptions from either block are swallowed.
			startStopAtBeingChangedByCode = true;
			try
			{
				var value = _settings.LogStartsAutomaticallyAt.ToNullableDateTime();

				if (value.HasValue)
				{
					if (value < startTimePicket.Properties.MinValue)
						value = startTimePicket.Properties.MinValue;

					startTimePicket.DateTime = value.Value;
				}
				else
					startTimePicket.DateTime = DateTime.Now + TimeSpan.FromMinutes(10);

				_settings.LogStartsAutomaticallyAt = new DateTimeOrNotSpecified() { Value = startTimePicket.DateTime, State = DateTimeOrNotSpecifiedState.Specified };
			}
			catch (Exception)
			{

			}

			try
			{
				// A stored stop time is raised to now and to the picker minimum. A missing one is
				// shown as now plus 10 minutes but is not stored back.
				var value = _settings.LogStopsAutomaticallyAt.ToNullableDateTime();

				if (value.HasValue)
				{
					if (value < DateTime.Now)
						value = DateTime.Now;

					if (value < stopTimePicker.Properties.MinValue)
						value = stopTimePicker.Properties.MinValue;

					stopTimePicker.DateTime = value.Value;
				}
				else
					stopTimePicker.DateTime = DateTime.Now + TimeSpan.FromMinutes(10);
			}
			catch (Exception)
			{

			}
			startStopAtBeingChangedByCode = false;

			// Runs with the guard cleared, so the start and stop ordering is applied once both
			// pickers hold their values.
			CheckMinValuesForStartStop();
 
			// Setting Text fires textBox1_TextChanged, which writes the same name back.
			textBox1.Text = _settings.InstrumentName;
			totalLength.Text = TotalLogLengthString;

		}

		/// <summary>
		/// Zero gives "immediately". Days are ignored, and 1 h 30 min gives "1 Hour, 30 Minutes".
		/// </summary>
		private string MakeHumanizeString(TimeSpan value)
        {
            if (value == TimeSpan.Zero) return "immediately";

			bool haveStarted = false;
			StringBuilder result = new StringBuilder();

			if (value.Hours > 0)
			{
				if (value.Hours > 1)
				{
					result.Append(value.Hours);
					result.Append(" Hours");
					haveStarted = true;
				}
				else
				{
					result.Append("1 Hour");
					haveStarted = true;
				}
			}

			if (value.Minutes > 0)
			{
				if (haveStarted)
				{
					result.Append(", ");
				}

				if (value.Minutes > 1)
				{
					result.Append(value.Minutes);
					result.Append(" Minutes");
					haveStarted = true;
				}
				else
				{
					result.Append("1 Minute");
				}
			}

			if (value.Seconds > 0)
			{
				if (haveStarted)
				{
					result.Append(", ");
				}

				if (value.Seconds > 1)
				{
					result.Append(value.Seconds);
					result.Append(" Seconds");
					haveStarted = true;
				}
				else
				{
					result.Append("1 Second");
				}
			}
			return result.ToString();
		}

        /// <summary>
        /// Does nothing while code is already writing the pickers. Otherwise it moves a past start
        /// to now and keeps the stop at least one interval after the start, writing both pickers
        /// under the guard. For example, a start of 10:00:00 and a stop of 10:00:03 with a 6 s
        /// interval moves the stop to 10:00:06. Failures are swallowed and reported only under a
        /// debugger, and the flag is always restored.
        /// </summary>
        private void CheckMinValuesForStartStop()
        {
            if (startStopAtBeingChangedByCode)
			{
				return;
			}

			bool oldStateForStartStop = startStopAtBeingChangedByCode;
			try
			{
				startStopAtBeingChangedByCode = true;
				System.DateTime tmpStartTime = startTimePicket.DateTime;

				if (tmpStartTime < System.DateTime.Now)
				{
					tmpStartTime = System.DateTime.Now;
				}

				System.DateTime tmpEndTime = stopTimePicker.DateTime;
				if (tmpEndTime < tmpStartTime + _settings.IntervalBetweenReadings)
				{
					tmpEndTime = tmpStartTime + _settings.IntervalBetweenReadings;
				}

				startTimePicket.DateTime = tmpStartTime;
				stopTimePicker.DateTime = tmpEndTime;
			}
			catch (Exception)
			{
				if (Debugger.IsAttached)
				{
					DevExpress.XtraEditors.XtraMessageBox.Show("Unable to update start/stop timepickers");
				}
			}
            finally
            {
				startStopAtBeingChangedByCode = oldStateForStartStop;
			}
		}

        #region Update Limit Numberics
		/// <summary>
		/// Returns at once when called from inside its own write-locked section. Missing limits
		/// become the instrument extremes in Celsius. Under the lock it writes both editors and
		/// their cross bounds: with a low of 2.0 and a high of 8.0, the high may not go below 2.1
		/// and the low may not go above 7.9.
		/// </summary>
		private void UpdateLimitNumberics()
        {
            if (ulnLock.IsWriteLockHeld) return;

			if (_settings.Sensors[0].HighLimit == null) ((IWriteableSensorSettings)_settings.Sensors[0]).HighLimit = new ReadingValue(ReadingValueUnitsOrSpecialEnum.Celsius, InputType.SensorInformation[0].MaximumAlarmLimitInC);
			if (_settings.Sensors[0].LowLimit == null) ((IWriteableSensorSettings)_settings.Sensors[0]).LowLimit = new ReadingValue(ReadingValueUnitsOrSpecialEnum.Celsius, InputType.SensorInformation[0].MinimumAlarmLimitInC);

			ulnLock.EnterWriteLock();

			DisplayInput1High.Value = _settings.Sensors[0].HighLimit;
			DisplayInput1Low.Value = _settings.Sensors[0].LowLimit;
			DisplayInput1High.LowLimitCantGoBelow = IncreaseByInNativeUnits(_settings.Sensors[0].LowLimit, (decimal)0.1);
			DisplayInput1Low.HighLimitCantGoAbove = IncreaseByInNativeUnits(_settings.Sensors[0].HighLimit, -(decimal)0.1);
			ulnLock.ExitWriteLock();
		}

		/// <summary>
		/// Adds the step in the value's own units, with no conversion, so 0.1 means 0.1 °F for a
		/// Fahrenheit limit.
		/// </summary>
		private ReadingValue IncreaseByInNativeUnits(ReadingValue src, decimal v) => new ReadingValue(src.Units, src.Reading + v);

		private SavedReading IncreaseByInNativeUnits(SavedReading src, decimal v) => new SavedReading(src.Units, src.Reading + v, src.IndicatedDateTime);
		#endregion

		/// <summary>
		/// Clamps into the editor's range: 20000 becomes 16000 when the maximum is 16000.
		/// </summary>
		private decimal FitWithinLimits(DevExpress.XtraEditors.SpinEdit numericUpDown, decimal p)
        {
			var result = p;

			if (p > numericUpDown.Properties.MaxValue) result = numericUpDown.Properties.MaxValue;
			if (p < numericUpDown.Properties.MinValue) result = numericUpDown.Properties.MinValue;

			return result;
		}

        /// <summary>
        /// Ignored during startup. The refresh uses firstTime false, so tempLabel and gradientBox
        /// keep what the first pass set.
        /// </summary>
        private void ApplicationWideDisplayFormatChanged(object sender, DisplayFormatEventArgs e)
        {
            if (startup) return;

			readingDisplayFormat = theHost.RequestDisplayFormat();

			readingDisplayFormat = theHost.RequestDisplayFormat();
			UpdateScreen(firstTime: false);
		}

        /// <summary>
        /// Shared by gradientBox, delayLimit, delaySelector and delayWhenSelector, and branches on
        /// the sender. Ignored during startup. The start mode is rewritten only while rbStartWhen
        /// is checked.
        /// </summary>
        private void DelayValueChanged(object sender, EventArgs e)
		{
			if (startup)
				return;

			if (sender == gradientBox)
				gradient = (gradientBox.SelectedIndex == 0 ? TargetTemperatureGradient.Falling : TargetTemperatureGradient.Rising);

			if (rbStartWhen.Checked)
			{
				_settings.StartMode = (gradient == TargetTemperatureGradient.Rising)
					? StartModeEnum.CommencedOnTargetTemperatureRising
					: StartModeEnum.CommencedOnTargetTemperatureFalling;

				totalLength.Text = TotalLogLengthString;
			}

			// Goes through the public Settings getter, so its write-backs (picker times, stop-mode
			// mapping and alarm limits) also run here.
			if (sender == delayLimit)
				Settings.StartWhenPassingLimit = new ReadingValue(
					((IMSDataSourceHost2)theHost).RequestDisplayFormat2().UnitsAsEnum == UnitsType.Celsius
						? ReadingValueUnitsOrSpecialEnum.Celsius
						: ReadingValueUnitsOrSpecialEnum.Fahrenheit
					, delayLimit.Value);

			if (sender == delaySelector)
				StartDelay = ((IntervalWrapItem)delaySelector.SelectedItem).Value;

			// A delayWhenSelector choice updates both the live delay and startInTargetStart, which
			// the Settings getter applies to target-temperature starts.
			if (sender == delayWhenSelector)
			{
				StartDelay = startInTargetStart = ((IntervalWrapItem)delayWhenSelector.SelectedItem).Value;
			}
		}

		private void textBox1_TextChanged(object sender, EventArgs e) => _settings.InstrumentName = textBox1.Text;

		private List<char> filterCharacters = new List<char>();
        /// <summary>
        /// Backspace returns before the lookup, although '\b' is in the list, so deleting still
        /// works. Only characters that arrive as key presses are checked here. The editor caps the
        /// name at 31 characters.
        /// </summary>
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\b') return;

			if (filterCharacters.Contains(e.KeyChar))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// The enabled states change even during startup. Afterwards it stores the selected delay
		/// and an immediate start mode. Setting rbStopWhen.Checked in code raises no Click, so
		/// StopMode is not changed.
		/// </summary>
		private void StartWithDelayCheckedChanged()
        {
			if (rbStopAt.Checked) rbStopWhen.Checked = true;

			stopTimePicker.Enabled = false;
			rbStopAt.Enabled = false;

			if (startup)
				return;

			StartDelay = ((IntervalWrapItem)delaySelector.SelectedItem).Value;
			_settings.StartMode = StartModeEnum.US_Immediate;
			totalLength.Text = TotalLogLengthString;
		}

		/// <summary>
		/// Enables stop-at. After startup it sets the exact-time start mode.
		/// </summary>
		private void StartsAtTimeRadioCheckedChanged()
        {
			stopTimePicker.Enabled = true;
			rbStopAt.Enabled = true;

			if (startup)
				return;

			_settings.StartMode = StartModeEnum.ExactTime;
			totalLength.Text = TotalLogLengthString;
		}

		/// <summary>
		/// Disables stop-at and moves a checked rbStopAt to rbStopWhen. After startup it takes the
		/// delay from delayWhenSelector and picks Rising or Falling from gradient.
		/// </summary>
		private void startAtTemperature_CheckedChanged()
        {
			stopTimePicker.Enabled = false;
			rbStopAt.Enabled = false;
			if (rbStopAt.Checked) rbStopWhen.Checked = true;

			if (startup)
				return;

			StartDelay = startInTargetStart = ((IntervalWrapItem)delayWhenSelector.SelectedItem).Value;

			if (rbStartWhen.Checked)
			{
				_settings.StartMode = (gradient == TargetTemperatureGradient.Rising)
					? StartModeEnum.CommencedOnTargetTemperatureRising
					: StartModeEnum.CommencedOnTargetTemperatureFalling;

				totalLength.Text = TotalLogLengthString;
			}
		}



        /// <summary>
        /// After startup it sets the base stop mode. checkBox1 is turned into the PlusFullMemory
        /// form later, by the Settings getter.
        /// </summary>
        private void StopWhenFullCheckedChanged()
        {
			if (startup)
				return;

			_settings.StopMode = StopModeEnum.US_Immediate;
			totalLength.Text = TotalLogLengthString;
		}

		/// <summary>
		/// After startup it sets the stop-after-count mode, which TotalLogLengthString reads as
		/// StopAfterXReadings readings.
		/// </summary>
		private void StopAfterXReadingsRadioCheckedChanged()
        {
			if (startup)
				return;

			_settings.StopMode = StopModeEnum.US_TempLimit;
			totalLength.Text = TotalLogLengthString;
		}

		/// <summary>
		/// After startup it sets the exact-time stop mode, and the stop picker's time is read when
		/// Settings is fetched.
		/// </summary>
		private void StopAtPredefinedTimeCheckedChanged()
        {
			if (startup)
				return;

			_settings.StopMode = StopModeEnum.ExactTime;
			totalLength.Text = TotalLogLengthString;
		}

		/// <summary>
		/// Ties the instruction panel's width cap to the group's width at load time, replacing the
		/// designer's fixed 325.
		/// </summary>
		private void ConfigureInstrumentUserControl_Load(object sender, EventArgs e)
		{
			tablePanel4.MaximumSize = new System.Drawing.Size(groupControl3.Width - 25, 0);
		}

		/// <summary>
		/// Box n writes slot n - 1, so InstructionText must already hold a slot for each of the
		/// seven boxes.
		/// </summary>
		private void instructions1_TextChanged(object sender, EventArgs e) => _settings.InstructionText[0] = ((DevExpress.XtraEditors.TextEdit)sender).Text;
		private void instruction2_TextChanged(object sender, EventArgs e) => _settings.InstructionText[1] = ((DevExpress.XtraEditors.TextEdit)sender).Text;
		private void instructions3_TextChanged(object sender, EventArgs e) => _settings.InstructionText[2] = ((DevExpress.XtraEditors.TextEdit)sender).Text;
		private void instructions4_TextChanged(object sender, EventArgs e) => _settings.InstructionText[3] = ((DevExpress.XtraEditors.TextEdit)sender).Text;
		private void instructions5_TextChanged(object sender, EventArgs e) => _settings.InstructionText[4] = ((DevExpress.XtraEditors.TextEdit)sender).Text;
		private void instructions6_TextChanged(object sender, EventArgs e) => _settings.InstructionText[5] = ((DevExpress.XtraEditors.TextEdit)sender).Text;
		private void instructions7_TextChanged(object sender, EventArgs e) => _settings.InstructionText[6] = ((DevExpress.XtraEditors.TextEdit)sender).Text;

		/// <summary>
		/// Stores the enable flag and enables or disables the matching limit editor. The sender
		/// must be a CheckBox.
		/// </summary>
		private void underAlarm1Enable_CheckedChanged(object sender, EventArgs e)
		{
			((IWriteableSensorSettings)_settings.Sensors[0]).LowAlarmEnabled = ((CheckBox)sender).Checked;
			CommonAlarmCheckBoxChange(sender as CheckBox, DisplayInput1Low);
		}

		private void overAlarm1Enable_CheckedChanged(object sender, EventArgs e)
		{
			((IWriteableSensorSettings)_settings.Sensors[0]).HighAlarmEnabled = ((CheckBox)sender).Checked;
			CommonAlarmCheckBoxChange(sender as CheckBox, DisplayInput1High);
		}

		private void CommonAlarmCheckBoxChange(CheckBox cb, Control matchingNumberic)
		{
			matchingNumberic.Enabled = cb.Checked;
		}

		/// <summary>
		/// Ignored while UpdateLimitNumberics is writing the editors. A user change stores the new
		/// high limit, sets the low editor's ceiling 0.1 below it, and then rewrites both editors.
		/// </summary>
		private void highAlarm1_ValueChanged(object sender, EventArgs e)
		{
			if (ulnLock.IsWriteLockHeld) return;

			((IWriteableSensorSettings)_settings.Sensors[0]).HighLimit = DisplayInput1High.Value;
			DisplayInput1Low.HighLimitCantGoAbove = IncreaseByInNativeUnits(_settings.Sensors[0].HighLimit, -(decimal)0.1);

			UpdateLimitNumberics();
		}

		/// <summary>
		/// Mirror of the high handler: it stores the low limit and sets the high editor's floor 0.1
		/// above it.
		/// </summary>
		private void lowAlarm1_ValueChanged(object sender, EventArgs e)
		{
			if (ulnLock.IsWriteLockHeld) return;

			((IWriteableSensorSettings)_settings.Sensors[0]).LowLimit = DisplayInput1Low.Value;
			DisplayInput1High.LowLimitCantGoBelow = IncreaseByInNativeUnits(_settings.Sensors[0].LowLimit, (decimal)0.1);
			
			UpdateLimitNumberics();
		}


        /// <summary>
        /// The mode routines hang on Click rather than CheckedChanged, so only a click changes a
        /// mode. Setting Checked in code only moves the radio.
        /// </summary>
        private void rbStartDelay_Click(object sender, EventArgs e)
        {
			StartWithDelayCheckedChanged();
        }

        private void rbStartAt_Click(object sender, EventArgs e)
        {
			StartsAtTimeRadioCheckedChanged();
        }

        private void rbStartWhen_Click(object sender, EventArgs e)
        {
			startAtTemperature_CheckedChanged();
        }

        private void rbStopWhen_Click(object sender, EventArgs e)
        {
			StopWhenFullCheckedChanged();
        }

        private void rbStopAfter_Click(object sender, EventArgs e)
        {
			StopAfterXReadingsRadioCheckedChanged();
        }

        private void rbStopAt_Click(object sender, EventArgs e)
        {
			StopAtPredefinedTimeCheckedChanged();
        }
    }
}
