/*
 * Provides a WinForms settings panel for a two-input thermocouple logger: device name, high/low
 * alarm limits and their enables per input, interval between readings, start and stop modes with
 * their times, delay and reading count, and an optional battery level. The settings live in
 * private fields; the explicit ILoggerSettings setters and Initialise(ILoggerSettings,
 * ThermoCoupleInputType) write those fields and then call UpdateScreen, which copies every field
 * into the controls. The control event handlers write user edits back into the same fields and
 * refresh the estimated log length label. Initialise(IMSDataSourceHost) must run first outside the
 * designer, because it fetches the display format that DisplayTemperatureUnits reads and fills the
 * interval list that UpdateScreen selects from. Several "BeingChangedByCode" flags and a write
 * lock let handlers tell programmatic control updates from user edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using JetBrains.Annotations;
using MSDataSource.AddInViews;
using DataViewerPipelineCommon;
using TORLANOR.ThermaDataLogger.Thermocouple;
using TORLANOR.ThermaDataStudio.Loggers.BatteryMeter;

namespace TCLogger
{
    public sealed class SettingUpTCLogger : XtraUserControl, ILoggerSettings, INotifyPropertyChanged
    {
        private class ComboBoxDisplayItem
        {
            private readonly TCLoggerTemperature value;
            public ComboBoxDisplayItem(TCLoggerTemperature value) { this.value = value; }
            public TCLoggerTemperature Value { get { return value; } }
            public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Wraps a TimeSpan as an item of the interval combo box; UpdateScreen finds the current
        /// interval by comparing Value, and ToString supplies the text shown in the list.
        /// </summary>
        private class IntervalWrapItem
        {
            private readonly TimeSpan value;
            public IntervalWrapItem(TimeSpan value) { this.value = value; }
            public TimeSpan Value { get { return value; } }

            /// <summary>
            /// Builds a whole-minutes part and a seconds part. For example, 90 s gives TotalMinutes
            /// 1.5, so "1 Minute", then Seconds 30 adds ", 30 seconds". 6 s gives only "6 seconds".
            /// Hours are folded into minutes, so 2 hours reads "120 Minutes".
            /// </summary>
            public override string ToString() {
                StringBuilder s = new StringBuilder();
                TimeSpan localValue = value;
                // The cast truncates, so any span under one whole second, such as 0.5 s, is shown
                // as "Disabled".
                if ((int)localValue.TotalSeconds == 0)
                    return "Disabled";

                if (localValue.TotalMinutes >= 1) {
                    int minutes = (int)localValue.TotalMinutes;
                    s.Append(minutes.ToString(CultureInfo.InvariantCulture));
                    s.Append(minutes == 1 ? " Minute" : " Minutes");
                    if (localValue.Seconds > 0)
                        s.Append(", ");
                }
                if (localValue.Seconds > 0) {
                    int seconds = localValue.Seconds;
                    s.Append(seconds.ToString(CultureInfo.InvariantCulture));
                    s.Append(seconds == 1 ? " second" : " seconds");
                }

                return s.ToString();
            }
        }

        /// <summary>
        /// Host passed to Initialise; it supplies the display format and raises the format-changed
        /// event, whose subscription is removed in Dispose.
        /// </summary>
        private IMSDataSourceHost theHost;
        /// <summary>
        /// Decides whether temperatures are shown in F or C; DisplayTemperatureUnits dereferences
        /// it, so it must be set before UpdateScreen or UpdateLimitNumberics run.
        /// </summary>
        private IMSReadingFormat readingDisplayFormat;
        /// <summary>
        /// Thermocouple type from Initialise(ILoggerSettings, ...); it picks the type-T limits and
        /// is passed to each temperature editor and to every trim used for the cross limits.
        /// </summary>
        private ThermoCoupleInputType InputType;

        public event PropertyChangedEventHandler PropertyChanged;

        public SettingUpTCLogger()
        {
            // These text based values are always stored on the logger in Degrees C so we don't have to worry about display Temperature Units
            input1High = TCLoggerTemperature.Create(1372.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Unknown);
            input1Low = TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Unknown);
            input2High = TCLoggerTemperature.Create(1372.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Unknown);
            input2Low = TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.Unknown);

            // 6 s is the smallest entry Initialise adds to the interval list and the floor
            // Initialise(ILoggerSettings, ...) enforces.
            logInterval = TimeSpan.FromSeconds(6);

            batteryLevel = null;

            input1HighAlarmEnabled = false;
            input2HighAlarmEnabled = false;
            input1LowAlarmEnabled = false;
            input2LowAlarmEnabled = false;
            noInputs = NumberOfInputsEnum.Two;
            startDelay = TimeSpan.FromSeconds(0);
            startAt = DateTime.Now + TimeSpan.FromMinutes(5);
            // 4000 * 2 = 8000 readings at 6 s is 48000 s, so the default stop time is about 13.3
            // hours after the default start.
            stopAt = DateTime.Now + TimeSpan.FromMinutes(5) + TimeSpan.FromSeconds(4000 * 2 * logInterval.TotalSeconds);
            // The mode is a flag set holding one start flag and one stop flag; the radio button
            // handlers replace one half at a time with MakeStopOnly or MakeStartOnly.
            startStop = TCLoggerStartStopModes.StartManually | TCLoggerStartStopModes.StopWithSoftware;
            stopXReadings = 0;
            deviceName = "NO TITLE";

            InitializeComponent();
            // Row 0 holds the battery group; it stays hidden until UpdateScreen finds a non-null
            // battery level.
            tableLayoutPanel7.Rows[0].Visible = false;
        }

        /// <summary>
        /// Outside the designer a null host is rejected; inside it a null host is tolerated and no
        /// format is requested. The interval list gets 6 to 54 s in 6 s steps (9 items) and then 1
        /// to 255 minutes (255 items), 264 items in all, before the first UpdateScreen.
        /// </summary>
        public void Initialise(IMSDataSourceHost theHost) {
            this.theHost = theHost;
            if (theHost == null && !DesignMode)
                throw new ArgumentException("theHost");

            if (this.theHost != null) {
                readingDisplayFormat = theHost.RequestDisplayFormat();
                this.theHost.ApplicationWideDisplayFormatChanged += ApplicationWideDisplayFormatChanged;
            }

            // The bound is i < 60, so the last seconds entry is 54 s and one minute comes from the
            // second loop.
            for (int i = 6; i < 60; i += 6)
                timeInterval.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromSeconds(i)));
            for (int i = 1; i <= 255; i++)
                timeInterval.Properties.Items.Add(new IntervalWrapItem(TimeSpan.FromMinutes(i)));

            UpdateScreen();
        }

        private TCLoggerTemperature input1High;
        private TCLoggerTemperature input1Low;
        private TCLoggerTemperature input2High;
        private TCLoggerTemperature input2Low;
        private TimeSpan logInterval;
        /// <summary>
        /// Backing field for batteryLevel; null keeps the battery row hidden.
        /// </summary>
        private Decimal? _batteryLevel;
        // These are stored in terms of 0 to 100%
        private Decimal? batteryLevel {
            get { return _batteryLevel; }
            set { _batteryLevel = value; }
        }
        private bool input1HighAlarmEnabled;
        private bool input2HighAlarmEnabled;
        private bool input1LowAlarmEnabled;
        private bool input2LowAlarmEnabled;

        /// <summary>
        /// With noInputs Two the capacity used in TotalLogLengthString is 8000 readings, with One
        /// it is 16000.
        /// </summary>
        private NumberOfInputsEnum noInputs;
        private TimeSpan startDelay;
        /// <summary>
        /// startAt and stopAt only affect the length estimate when the StartAt or StopAt flags are
        /// set; Initialise and CheckMinValuesForStartStop keep them in the future.
        /// </summary>
        private DateTime startAt;
        private DateTime stopAt;
        private TCLoggerStartStopModes startStop;
        /// <summary>
        /// Number of readings for StopAfterXReadings; UpdateScreen raises anything below 1 to 1 to
        /// match the spinner minimum.
        /// </summary>
        private int stopXReadings;
        private string deviceName;

        #region ILoggerSettings implementation

        /// <summary>
        /// Each explicit ILoggerSettings setter stores its field and calls UpdateScreen, so the
        /// whole form is redrawn once per assigned property.
        /// </summary>
        string ILoggerSettings.DeviceName {
            get { return deviceName; }
            set {
                deviceName = value;
                UpdateScreen();
            }
        }

        bool ILoggerSettings.Input1HighAlarmEnabled {
            get { return input1HighAlarmEnabled; }
            set {
                input1HighAlarmEnabled = value;
                UpdateScreen();
            }
        }

        TCLoggerTemperature ILoggerSettings.Input1HighLimit {
            get { return input1High; }
            set {
                input1High = value;
                UpdateScreen();
            }
        }

        bool ILoggerSettings.Input1LowAlarmEnabled {
            get { return input1LowAlarmEnabled; }
            set {
                input1LowAlarmEnabled = value;
                UpdateScreen();
            }
        }

        TCLoggerTemperature ILoggerSettings.Input1LowLimit {
            get { return input1Low; }
            set {
                input1Low = value;
                UpdateScreen();
            }
        }

        bool ILoggerSettings.Input2HighAlarmEnabled {
            get { return input2HighAlarmEnabled; }
            set {
                input2HighAlarmEnabled = value;
                UpdateScreen();
            }
        }

        TCLoggerTemperature ILoggerSettings.Input2HighLimit {
            get { return input2High; }
            set {
                input2High = value;
                UpdateScreen();
            }
        }

        bool ILoggerSettings.Input2LowAlarmEnabled {
            get { return input2LowAlarmEnabled; }
            set {
                input2LowAlarmEnabled = value;
                UpdateScreen();
            }
        }

        TCLoggerTemperature ILoggerSettings.Input2LowLimit {
            get { return input2Low; }
            set {
                input2Low = value;
                UpdateScreen();
            }
        }

        TimeSpan ILoggerSettings.IntervalBetweenReadings {
            get { return logInterval; }
            set {
                logInterval = value;
                UpdateScreen();
            }
        }

        /// <summary>
        /// A null value leaves the previous start time in place, so the getter never returns null.
        /// </summary>
        DateTime? ILoggerSettings.LogStartsAutomaticallyAt {
            get { return startAt; }
            set {
                if (value.HasValue)
                    startAt = value.Value;
                UpdateScreen();
            }
        }

        /// <summary>
        /// As with the start time, null keeps the existing stop time.
        /// </summary>
        DateTime? ILoggerSettings.LogStopsAutomaticallyAt {
            get { return stopAt; }
            set {
                if (value.HasValue)
                    stopAt = value.Value;
                UpdateScreen();
            }
        }

        NumberOfInputsEnum ILoggerSettings.NumberOfInputs {
            get { return noInputs; }
            set {
                noInputs = value;
                UpdateScreen();
            }
        }

        TimeSpan ILoggerSettings.StartDelay {
            get { return startDelay; }
            set {
                startDelay = value;
                UpdateScreen();
            }
        }

        TCLoggerStartStopModes ILoggerSettings.StartStopMode {
            get { return startStop; }
            set {
                startStop = value;
                UpdateScreen();
            }
        }

        int ILoggerSettings.StopAfterXReadings {
            get { return stopXReadings; }
            set {
                stopXReadings = value;
                UpdateScreen();
            }
        }

        public decimal? BatteryLevel { get { return null; } set { } }

        #endregion

        /// <summary>
        /// These four delays are only stored and returned through ILoggerSettings; no control in
        /// this panel shows or edits them, though their setters still redraw the screen.
        /// </summary>
        private TimeSpan thisLogAlarmDelayInput1;
        private TimeSpan thisLogAlarmDelayInput2;
        private TimeSpan thisTimeAlarmDelayInput1;
        private TimeSpan thisTimeAlarmDelayInput2;

        #region Whilst loggers don't support it

        TimeSpan ILoggerSettings.ThisLogAlarmDelayInput1 {
            get { return thisLogAlarmDelayInput1; }
            set {
                thisLogAlarmDelayInput1 = value;
                UpdateScreen();
            }
        }

        TimeSpan ILoggerSettings.ThisLogAlarmDelayInput2 {
            get { return thisLogAlarmDelayInput2; }
            set {
                thisLogAlarmDelayInput2 = value;
                UpdateScreen();
            }
        }

        TimeSpan ILoggerSettings.ThisTimeAlarmDelayInput1 {
            get { return thisTimeAlarmDelayInput1; }
            set {
                thisTimeAlarmDelayInput1 = value;
                UpdateScreen();
            }
        }

        TimeSpan ILoggerSettings.ThisTimeAlarmDelayInput2 {
            get { return thisTimeAlarmDelayInput2; }
            set {
                thisTimeAlarmDelayInput2 = value;
                UpdateScreen();
            }
        }

        #endregion

        /// <summary>
        /// When true, UpdateLimitNumberics fills missing limits with the wide 1372 / -100 °C
        /// defaults even for a type-T input.
        /// </summary>
        public bool IsDefaultConfiguring;
        /// <summary>
        /// Only a Fahrenheit host format yields DegreesF; every other unit, Kelvin included, maps
        /// to DegreesC.
        /// </summary>
        private TCLoggerTemperatureUnits DisplayTemperatureUnits {
            get {
                if (readingDisplayFormat.UnitsAsEnum == UnitsType.FahrenheitTemperature)
                    return TCLoggerTemperatureUnits.DegreesF;
                else
                    return TCLoggerTemperatureUnits.DegreesC;
            }
        }

        /// <summary>
        /// Starts from the reading capacity, 16000 for one input or 8000 for two; a StartAt plus
        /// StopAt window replaces it with the readings that fit, and StopAfterXReadings overrides
        /// both. The duration is readings times interval. Example: two inputs, 6 s, stop with
        /// software gives 8000 * 6 = 48000 s, shown as "(Up to 13.3 Hours )".
        /// </summary>
        private string TotalLogLengthString {
            get {
                int maxReadings = 16000;
                if (noInputs == NumberOfInputsEnum.Two)
                    maxReadings = 8000;
                if (startStop.HasFlag(TCLoggerStartStopModes.StartAt) && startStop.HasFlag(TCLoggerStartStopModes.StopAt))
                    maxReadings = (int)((stopAt - startAt).TotalSeconds / logInterval.TotalSeconds);
                if (startStop.HasFlag(TCLoggerStartStopModes.StopAfterXReadings))
                    maxReadings = stopXReadings;

                TimeSpan total = TimeSpan.FromSeconds(maxReadings * logInterval.TotalSeconds);
                // We can only display as as many days as would stop at the 'total' time
                if (startStop.HasFlag(TCLoggerStartStopModes.StopAt) && DateTime.Now + total > stopAt)
                    if (startStop.HasFlag(TCLoggerStartStopModes.StartWithDelay))
                        total = stopAt - DateTime.Now - startDelay;
                    else
                        total = stopAt - DateTime.Now;

                StringBuilder builder = new StringBuilder();
                // "Up to" is used when the real length depends on events: a stop time without a
                // fixed start, or stopping from software; every other combination reads "Total".
                if ((startStop.HasFlag(TCLoggerStartStopModes.StopAt) && !startStop.HasFlag(TCLoggerStartStopModes.StartAt))
                    || startStop.HasFlag(TCLoggerStartStopModes.StopWithSoftware))
                    builder.Append("(Up to ");
                else
                    builder.Append("(Total ");

                // The largest unit that reaches 1 is used, with one decimal in the current
                // culture; 36 hours becomes "1.5 Days ".
                if (total.TotalDays >= 1.0) {
                    builder.Append(total.TotalDays.ToString("0.0"));
                    builder.Append(" Days ");
                } else if (total.TotalHours >= 1.0) {
                    builder.Append(total.TotalHours.ToString("0.0"));
                    builder.Append(" Hours ");
                } else {
                    builder.Append(total.TotalMinutes.ToString("0.0"));
                    builder.Append(" Minutes ");
                }
                builder.Append(")");
                return builder.ToString();
            }
        }

        /// <summary>
        /// Converts a Celsius constant into the display unit: with F shown, 400 becomes 752 and
        /// -100 becomes -148; with C shown the value is returned unchanged.
        /// </summary>
        internal decimal MakeF(decimal value) {
            if (DisplayTemperatureUnits == TCLoggerTemperatureUnits.DegreesF)
                return (value * 1.8M) + 32M;
            else return value;
        }

        /// <summary>
        /// Copies every setting into the fields, applying the type-T clamps, interval floor,
        /// start-mode mapping and past-time checks, then redraws once. For a type-T input each
        /// limit outside -100 to 400 °C is replaced, and a single message reports that any were
        /// changed.
        /// </summary>
        public void Initialise(ILoggerSettings value, ThermoCoupleInputType inputType) {
            InputType = inputType;
            DisplayInput1High.InputType = InputType;
            DisplayInput1Low.InputType = InputType;
            DisplayInput2High.InputType = InputType;
            DisplayInput2Low.InputType = InputType;
            if (inputType == ThermoCoupleInputType.Type_T) {
                bool warn = false;
                // The check is done in °C through ToDegreesC, so a limit stored in Fahrenheit is
                // compared correctly against 400 °C.
                if (value.Input1HighLimit.ToDegreesC() > 400.0M) {
                    warn = true;
                    // The replacement is built in the display units, so with F shown it holds
                    // MakeF(400) = 752 °F.
                    input1High = new TCLoggerTemperature(DisplayTemperatureUnits, inputType) { Value = MakeF(400.0M) };
                } else
                    input1High = value.Input1HighLimit;
                if (value.Input1LowLimit.ToDegreesC() < -100.0M) {
                    warn = true;
                    input1Low = new TCLoggerTemperature(DisplayTemperatureUnits, inputType) { Value = MakeF(-100.0M) };
                } else
                    input1Low = value.Input1LowLimit;
                if (value.Input2HighLimit.ToDegreesC() > 400.0M) {
                    warn = true;
                    input2High = new TCLoggerTemperature(DisplayTemperatureUnits, inputType) { Value = MakeF(400.0M) };
                } else
                    input2High = value.Input2HighLimit;
                if (value.Input2LowLimit.ToDegreesC() < -100.0M) {
                    warn = true;
                    input2Low = new TCLoggerTemperature(DisplayTemperatureUnits, inputType) { Value = MakeF(-100.0M) };
                } else
                    input2Low = value.Input2LowLimit;
                if (warn)
                    XtraMessageBox.Show("The limits have been changed so that they fit between the allowable values on a type-T logger");
            } else {
                input1High = value.Input1HighLimit;
                input1Low = value.Input1LowLimit;
                input2High = value.Input2HighLimit;
                input2Low = value.Input2LowLimit;
            }
            logInterval = value.IntervalBetweenReadings;
            // Intervals under 6 s are raised to 6 s, the smallest value in the interval list, so
            // UpdateScreen can find a matching item.
            if (logInterval < TimeSpan.FromSeconds(6))
                logInterval = TimeSpan.FromSeconds(6);
            input1HighAlarmEnabled = value.Input1HighAlarmEnabled;
            input2HighAlarmEnabled = value.Input2HighAlarmEnabled;
            input1LowAlarmEnabled = value.Input1LowAlarmEnabled;
            input2LowAlarmEnabled = value.Input2LowAlarmEnabled;
            noInputs = value.NumberOfInputs;
            startDelay = value.StartDelay;
            // A null time keeps the value already in the field, initially the constructor default.
            if (value.LogStartsAutomaticallyAt != null)
                startAt = value.LogStartsAutomaticallyAt.Value;
            if (value.LogStopsAutomaticallyAt != null)
                stopAt = value.LogStopsAutomaticallyAt.Value;
            stopXReadings = value.StopAfterXReadings;
            startStop = value.StartStopMode;
            // Start modes that have no radio button here are mapped to the nearest one while
            // keeping the stop half: StartWithPressureAndSoftware becomes manual,
            // StartWithSoftwareAndPressure becomes delayed, SynchronizedStart becomes StartAt.
            if (startStop.HasFlag(TCLoggerStartStopModes.StartWithPressureAndSoftware))
                startStop = startStop.MakeStopOnly() | TCLoggerStartStopModes.StartManually;
            if (startStop.HasFlag(TCLoggerStartStopModes.StartWithSoftwareAndPressure))
                startStop = startStop.MakeStopOnly() | TCLoggerStartStopModes.StartWithDelay;
            if (startStop.HasFlag(TCLoggerStartStopModes.SynchronizedStart))
                startStop = startStop.MakeStopOnly() | TCLoggerStartStopModes.StartAt;

            deviceName = value.DeviceName;

            // Past times move to five minutes from now; when both move they coincide, and
            // CheckMinValuesForStartStop during UpdateScreen then pushes the stop time at least
            // one interval past the start.
            if (startAt < DateTime.Now)
                startAt = DateTime.Now + TimeSpan.FromMinutes(5);

            if (stopAt < DateTime.Now)
                stopAt = DateTime.Now + TimeSpan.FromMinutes(5);

            batteryLevel = value.BatteryLevel;

            UpdateScreen();
        }

        /// <summary>
        /// Unsubscribing from the host event stops the host from calling UpdateScreen on this
        /// control after it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            if (theHost != null)
                theHost.ApplicationWideDisplayFormatChanged -= ApplicationWideDisplayFormatChanged;
            base.Dispose(disposing);
        }

        private TCLoggerTemperature ConvertToDisplayTemperature(TCLoggerTemperature value)
        {
            if (value.Units == DisplayTemperatureUnits)
                return value;
            // Convert from F to C
            if (DisplayTemperatureUnits == TCLoggerTemperatureUnits.DegreesC)
                return TCLoggerTemperature.Create(Math.Round((value.Value - 32.0M) / 1.8M, 1), DisplayTemperatureUnits, value.InputType);
            // Or C to F
            if (DisplayTemperatureUnits == TCLoggerTemperatureUnits.DegreesF)
                return TCLoggerTemperature.Create(Math.Round((value.Value * 1.8M) + 32.0M, 1), DisplayTemperatureUnits, value.InputType);
            throw new ArgumentException("value");
        }

        /// <summary>
        /// Raised by UpdateScreen while it loads the delay spinners so that loading does not select
        /// the delayed-start radio button.
        /// </summary>
        private bool delayStartBeingChangedByCode;

        /// <summary>
        /// Rebuilds startDelay from the three spinners, e.g. 1 h, 30 min, 15 s gives 1:30:15, then
        /// warns when a fixed stop time would arrive before the delay ends, and refreshes the
        /// length estimate.
        /// </summary>
        private void DelayStartValueChanged(object sender, EventArgs e)
        {
            startDelay = TimeSpan.FromHours((int)DelayStartHours.Value) +
                        TimeSpan.FromMinutes((int)DelayStartMinutes.Value) +
                        TimeSpan.FromSeconds((int)DelayStartSeconds.Value);
            if (!delayStartBeingChangedByCode)
                rbStartDelay.Checked = true;
            if (startStop.HasFlag(TCLoggerStartStopModes.StopAt) && DateTime.Now + startDelay >= stopAt)
                XtraMessageBox.Show(
                    "The value of start delay you have chosen means that the log will stop immediately on starting (because of the fixed end time). If this is not the desired behaviour reduce the delay or make the end time later.",
                    "Logger Configuration warning", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
            totalLength.Text = TotalLogLengthString;
        }

        /// <summary>
        /// Day-first order unless the host time choice is the USA format; 24-hour or 12-hour with
        /// an AM/PM designator by the display setting; any other display setting falls back to
        /// 24-hour day-first.
        /// </summary>
        private string GenerateCustomFormatForDateTimePicker() {
            TimeServices.TimeDisplayFormat displayFormat = TimeServices.GetTimeDisplayFormat();
            TimeServices.TimeChoices formatChoices = TimeServices.GetTimeFormat();
            switch (displayFormat) {
                case TimeServices.TimeDisplayFormat.TwentyFourHour:
                    return formatChoices != TimeServices.TimeChoices.USADateTimeFormat ? "dd/MM/yyyy HH:mm:ss" : "MM/dd/yyyy HH:mm:ss";
                case TimeServices.TimeDisplayFormat.TwelveHour:
                    return formatChoices != TimeServices.TimeChoices.USADateTimeFormat ? "dd/MM/yyyy hh:mm:ss tt" : "MM/dd/yyyy hh:mm:ss tt";
            }
            return "dd/MM/yyyy HH:mm:ss";
        }

        /// <summary>
        /// An input 2 limit editor is enabled only when input 2 is on and its own alarm box is
        /// checked. The readings spinner is capped at 8000 for two inputs and 16000 for one,
        /// matching TotalLogLengthString, and the flag keeps the spinner handler from selecting the
        /// stop-after button.
        /// </summary>
        private void Input2EnabledCheckedChanged(object sender, EventArgs e) {
            ShowInput2(input2Enabled.Checked);
            overAlarm2Enable.Enabled = input2Enabled.Checked;
            underAlarm2Enable.Enabled = input2Enabled.Checked;
            if (input2Enabled.Checked) {
                DisplayInput2High.Enabled = overAlarm2Enable.Checked;
                DisplayInput2Low.Enabled = underAlarm2Enable.Checked;
            } else {
                DisplayInput2High.Enabled = false;
                DisplayInput2Low.Enabled = false;
            }
            label4.Enabled = input2Enabled.Checked;
            label5.Enabled = input2Enabled.Checked;

            noInputs = input2Enabled.Checked ? NumberOfInputsEnum.Two : NumberOfInputsEnum.One;

            totalLength.Text = TotalLogLengthString;

            noReadingsBeingChangedByCode = true;
            if (input2Enabled.Checked && numericUpDown1.Value > 8000)
                numericUpDown1.Value = 8000;
            numericUpDown1.Properties.MaxValue = input2Enabled.Checked ? 8000 : 16000;
            noReadingsBeingChangedByCode = false;

        }

        /// <summary>
        /// Set while code writes the readings spinner, so NumericUpDown1ValueChanged stores the
        /// count without selecting the stop-after button.
        /// </summary>
        private bool noReadingsBeingChangedByCode;
        /// <summary>
        /// Stores the spinner value as the stop-after count; only a user edit also selects the
        /// stop-after radio button.
        /// </summary>
        private void NumericUpDown1ValueChanged(object sender, EventArgs e) {
            stopXReadings = (int)numericUpDown1.Value;
            if (!noReadingsBeingChangedByCode)
                rbStopAfter.Checked = true;
            totalLength.Text = TotalLogLengthString;
        }

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged(string propertyName) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Selections that are not IntervalWrapItem, such as a cleared selection, are ignored and
        /// leave logInterval unchanged.
        /// </summary>
        private void TimeIntervalSelectedValueChanged(object sender, EventArgs e) {
            IntervalWrapItem item = timeInterval.SelectedItem as IntervalWrapItem;
            if (item != null) {
                logInterval = item.Value;
                totalLength.Text = TotalLogLengthString;
            }
        }

        /// <summary>
        /// Copies every field into the controls: battery row, picker formats, input 2 visibility,
        /// radio buttons, temperature editors and their limits, alarm boxes, interval, delay
        /// spinners, readings and pickers, then refreshes the length estimate. Flags set around
        /// each group keep the resulting control events from rewriting the mode.
        /// </summary>
        private void UpdateScreen() {
            if(batteryLevel != null) {
                tableLayoutPanel7.Rows[0].Visible = true;
                winFormsBatteryMeter1.Value = batteryLevel.Value;
            }
            else {
                tableLayoutPanel7.Rows[0].Visible = false;
            }
            startTimePicket.Properties.DisplayFormat.FormatString = GenerateCustomFormatForDateTimePicker();
            startTimePicket.Properties.EditFormat.FormatString = GenerateCustomFormatForDateTimePicker();
            stopTimePicker.Properties.DisplayFormat.FormatString = GenerateCustomFormatForDateTimePicker();
            stopTimePicker.Properties.EditFormat.FormatString = GenerateCustomFormatForDateTimePicker();

            input2Enabled.Checked = noInputs == NumberOfInputsEnum.Two;
            ShowInput2(input2Enabled.Checked);
            totalLength.Text = TotalLogLengthString;
            // Radio buttons sharing a panel uncheck each other, so if several start flags were
            // set, the last matching line wins.
            if (startStop.HasFlag(TCLoggerStartStopModes.StartManually))
                rbStartManually.Checked = true;
            if (startStop.HasFlag(TCLoggerStartStopModes.StartWithDelay))
                rbStartDelay.Checked = true;
            if (startStop.HasFlag(TCLoggerStartStopModes.StartAt))
                rbStartAt.Checked = true;

            if (startStop.HasFlag(TCLoggerStartStopModes.StopWithSoftware))
                rbStopWith.Checked = true;
            if (startStop.HasFlag(TCLoggerStartStopModes.WhenFull))
                rbStopWhen.Checked = true;
            if (startStop.HasFlag(TCLoggerStartStopModes.StopAfterXReadings))
                rbStopAfter.Checked = true;
            if (startStop.HasFlag(TCLoggerStartStopModes.StopAt))
                rbStopAt.Checked = true;

            // Units are assigned before values so the editors display the limits in the current
            // host units.
            DisplayInput1High.DisplayUnits = DisplayTemperatureUnits;
            DisplayInput2High.DisplayUnits = DisplayTemperatureUnits;
            DisplayInput1Low.DisplayUnits = DisplayTemperatureUnits;
            DisplayInput2Low.DisplayUnits = DisplayTemperatureUnits;
            DisplayInput1High.Value = input1High;
            DisplayInput1Low.Value = input1Low;
            DisplayInput2High.Value = input2High;
            DisplayInput2Low.Value = input2Low;
            UpdateLimitNumberics();

            // The handlers are called directly because assigning Checked its existing value raises
            // no CheckedChanged; this makes each limit editor's enabled state follow its box every
            // time.
            overAlarm1Enable.Checked = input1HighAlarmEnabled;
            overAlarm1Enable_CheckedChanged(overAlarm1Enable, new EventArgs());
            underAlarm1Enable.Checked = input1LowAlarmEnabled;
            underAlarm1Enable_CheckedChanged(underAlarm1Enable, new EventArgs());
            overAlarm2Enable.Checked = input2HighAlarmEnabled;
            overAlarm2Enable_CheckedChanged(overAlarm2Enable, new EventArgs());
            underAlarm2Enable.Checked = input2LowAlarmEnabled;
            underAlarm2Enable_CheckedChanged(underAlarm2Enable, new EventArgs());
            // Selects the item whose TimeSpan equals logInterval; a value with no matching item,
            // such as 7 s, leaves the selection unchanged.
            foreach (IntervalWrapItem item in timeInterval.Properties.Items.Cast<IntervalWrapItem>().Where(item => item.Value == logInterval))
                timeInterval.SelectedItem = item;

            // Runs after the alarm boxes are set because it reads overAlarm2Enable and
            // underAlarm2Enable to enable the input 2 editors.
            Input2EnabledCheckedChanged(this, new EventArgs());

            delayStartBeingChangedByCode = true;
            TimeSpan delay = startDelay;
            // Only the hours component is shown, so whole days of a delay do not appear; the
            // designer caps hours at 17 and minutes and seconds at 59.
            DelayStartHours.Value = delay.Hours;
            DelayStartMinutes.Value = delay.Minutes;
            DelayStartSeconds.Value = delay.Seconds;
            delayStartBeingChangedByCode = false;
            noReadingsBeingChangedByCode = true;
            // 0, the constructor default, becomes 1, the spinner minimum.
            if (stopXReadings < 1)
                stopXReadings = 1;
            numericUpDown1.Value = stopXReadings;
            noReadingsBeingChangedByCode = false;

            startStopAtBeingChangedByCode = true;
            // The minimum is moved to now first; any exception from assigning an out-of-range time
            // is swallowed, leaving the picker's earlier value for CheckMinValuesForStartStop to
            // correct.
            startTimePicket.Properties.MinValue = DateTime.Now;
            stopTimePicker.Properties.MinValue = DateTime.Now;
            try {
                startTimePicket.DateTime = startAt;
            } catch (Exception) {
            }
            try {
                stopTimePicker.DateTime = stopAt;
            } catch (Exception) {
            }
            startStopAtBeingChangedByCode = false;
            // Called after the flag is cleared, because it returns immediately while the flag is
            // set.
            CheckMinValuesForStartStop();

            textBox1.Text = deviceName;
            totalLength.Text = TotalLogLengthString;
        }

        /// <summary>
        /// Hiding input 2 also unchecks both of its alarm boxes, whose handlers then clear the
        /// input 2 alarm flags.
        /// </summary>
        private void ShowInput2(bool isVisible)
        {
            tpInput2.Visible = isVisible;
            if (!isVisible)
                DisplayInput2Low.Enabled = DisplayInput2High.Enabled = underAlarm2Enable.Checked = overAlarm2Enable.Checked = false;
        }

        /// <summary>
        /// Set while code writes the pickers; it stops the picker handlers from changing the fields
        /// or radio buttons and stops CheckMinValuesForStartStop from re-entering through
        /// DateTimeChanged.
        /// </summary>
        private bool startStopAtBeingChangedByCode;

        /// <summary>
        /// Keeps the start no earlier than now and the stop at least one interval after the start.
        /// Example: start 10:00, interval 6 minutes, stop 10:03 moves the stop, and stopAt, to
        /// 10:06. Both pickers are limited to 365.25 * 5 days from now, and any failure shows a
        /// message.
        /// </summary>
        private void CheckMinValuesForStartStop()
        {
            if (startStopAtBeingChangedByCode) return;

            bool oldValue = startStopAtBeingChangedByCode;
            try {
                startStopAtBeingChangedByCode = true;
                DateTime newStart = startTimePicket.DateTime;
                DateTime newEnd = stopTimePicker.DateTime;
                if (newStart < DateTime.Now)
                    newStart = DateTime.Now;
                if (newEnd < (newStart + logInterval))
                    stopAt = newEnd = newStart + logInterval;
                startTimePicket.DateTime = newStart;
                startTimePicket.Properties.MinValue = DateTime.Now;
                startTimePicket.Properties.MaxValue = DateTime.Now + TimeSpan.FromDays(365.25 * 5);
                stopTimePicker.DateTime = newEnd;
                stopTimePicker.Properties.MinValue = newStart + logInterval;
                stopTimePicker.Properties.MaxValue = DateTime.Now + TimeSpan.FromDays(365.25 * 5);
            } catch (Exception) {
                XtraMessageBox.Show("Unable to update start/stop timepickers");
            }
            startStopAtBeingChangedByCode = oldValue;
        }

        /// <summary>
        /// Used only through IsWriteLockHeld, as a marker that the ValueChanged handlers were
        /// raised by UpdateLimitNumberics writing the editors.
        /// </summary>
        private readonly ReaderWriterLockSlim ulnLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Fills missing limits with defaults (high 400 °C for type T, 1372 °C otherwise, low -100
        /// °C), writes the four editors, then sets cross limits so each high stays 0.1 above its
        /// low and each low 0.1 below its high in display units; a low of -100 °C makes the high
        /// editor stop at -99.9.
        /// </summary>
        private void UpdateLimitNumberics()
        {
            // Can't hold write lock to change count and input variable before setting high and low
            // so just don't try to update whilst updating variables. We are single threaded so this will not
            // be happening anyway.
            if (ulnLock.IsWriteLockHeld) return;

            // Set the input variables to default constants.
            if (IsDefaultConfiguring) {
                if (input1High == null)
                    input1High = TCLoggerTemperature.Create(1372.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                if (input1Low == null)
                    input1Low = TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                if (input2High == null)
                    input2High = TCLoggerTemperature.Create(1372.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                if (input2Low == null)
                    input2Low = TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
            } else {
                if (InputType == ThermoCoupleInputType.Type_T) {
                    if (input1High == null)
                        input1High = TCLoggerTemperature.Create(400.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                    if (input1Low == null)
                        input1Low = TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                    if (input2High == null)
                        input2High = TCLoggerTemperature.Create(400.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                    if (input2Low == null)
                        input2Low = TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                } else {
                    if (input1High == null)
                        input1High = TCLoggerTemperature.Create(1372.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                    if (input1Low == null)
                        input1Low = TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                    if (input2High == null)
                        input2High = TCLoggerTemperature.Create(1372.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                    if (input2Low == null)
                        input2Low = TCLoggerTemperature.Create(-100.0M, TCLoggerTemperatureUnits.DegreesC, InputType);
                }
            }
            // We don't want any events messing with our events as we update
            ulnLock.EnterWriteLock();
            DisplayInput1High.Value = input1High;
            DisplayInput1Low.Value = input1Low;
            DisplayInput2High.Value = input2High;
            DisplayInput2Low.Value = input2Low;
            // And then update the limits
            DisplayInput1High.LowLimitCantGoBelow = input1Low + new TCLoggerTrim(DisplayTemperatureUnits, InputType) { Value = 0.1M, IsValid = true };
            DisplayInput1Low.HighLimitCantGoAbove = input1High - new TCLoggerTrim(DisplayTemperatureUnits, InputType) { Value = 0.1M, IsValid = true };
            DisplayInput2High.LowLimitCantGoBelow = input2Low + new TCLoggerTrim(DisplayTemperatureUnits, InputType) { Value = 0.1M, IsValid = true };
            DisplayInput2Low.HighLimitCantGoAbove = input2High - new TCLoggerTrim(DisplayTemperatureUnits, InputType) { Value = 0.1M, IsValid = true };
            ulnLock.ExitWriteLock();
        }

        private decimal WrapToK(TCLoggerTemperature tCLoggerTemperature) {
            if (readingDisplayFormat.UnitsAsEnum == UnitsType.KelvinTemperature)
                if (tCLoggerTemperature.Units == TCLoggerTemperatureUnits.DegreesF)
                    return ((tCLoggerTemperature.Value - 32.0M) / 1.8M) + 273.15M;
                else
                    return tCLoggerTemperature.Value + 273.15M;
            else
                return tCLoggerTemperature.Value;
        }

        private decimal FitWithinLimits(System.Windows.Forms.NumericUpDown numericUpDown, decimal p) {
            decimal ret = p;
            if (p > numericUpDown.Maximum) ret = numericUpDown.Maximum;
            if (p < numericUpDown.Minimum) ret = numericUpDown.Minimum;
            return ret;
        }

        /// <summary>
        /// Fetches the new format and redraws, so the temperature editors and limits switch units.
        /// </summary>
        private void ApplicationWideDisplayFormatChanged(Object sender, MSDataSource.AddInViews.DisplayFormatEventArgs e) {
            readingDisplayFormat = theHost.RequestDisplayFormat();
            UpdateScreen();
        }

        /// <summary>
        /// Each alarm box handler reads the box from sender, so UpdateScreen can call it directly;
        /// it stores the alarm flag and enables or disables the matching limit editor.
        /// </summary>
        private void underAlarm2Enable_CheckedChanged(object sender, EventArgs e)
        {
            input2LowAlarmEnabled = (sender as CheckEdit).Checked;
            CommonAlarmCheckBoxChange(sender as CheckEdit, DisplayInput2Low);
        }

        private void overAlarm2Enable_CheckedChanged(object sender, EventArgs e)
        {
            input2HighAlarmEnabled = (sender as CheckEdit).Checked;
            CommonAlarmCheckBoxChange(sender as CheckEdit, DisplayInput2High);
        }

        private void underAlarm1Enable_CheckedChanged(object sender, EventArgs e)
        {
            input1LowAlarmEnabled = (sender as CheckEdit).Checked;
            CommonAlarmCheckBoxChange(sender as CheckEdit, DisplayInput1Low);
        }

        private void overAlarm1Enable_CheckedChanged(object sender, EventArgs e)
        {
            input1HighAlarmEnabled = (sender as CheckEdit).Checked;
            CommonAlarmCheckBoxChange(sender as CheckEdit, DisplayInput1High);
        }

        private void CommonAlarmCheckBoxChange(CheckEdit cb, Control matchingNumberic)
        {
            matchingNumberic.Enabled = cb.Checked;
        }

        /// <summary>
        /// Ignored while UpdateLimitNumberics is writing the editors. Otherwise stores the new high
        /// limit, lowers the ceiling of the low editor to 0.1 below it, and re-runs
        /// UpdateLimitNumberics so both editors and both cross limits agree; the editor events it
        /// raises are ignored through the lock.
        /// </summary>
        private void highAlarm1_ValueChanged(object sender, EventArgs e)
        {
            if (ulnLock.IsWriteLockHeld) return;
            input1High = DisplayInput1High.Value;
            DisplayInput1Low.HighLimitCantGoAbove = input1High - new TCLoggerTrim(DisplayTemperatureUnits, InputType) { Value = 0.1M, IsValid = true };
            UpdateLimitNumberics();
        }

        /// <summary>
        /// Same pattern as the high handler: stores the low limit and raises the floor of the high
        /// editor to 0.1 above it.
        /// </summary>
        private void lowAlarm1_ValueChanged(object sender, EventArgs e)
        {
            if (ulnLock.IsWriteLockHeld) return;
            input1Low = DisplayInput1Low.Value;

            DisplayInput1High.LowLimitCantGoBelow = input1Low + new TCLoggerTrim(DisplayTemperatureUnits, InputType) { Value = 0.1M, IsValid = true };
            UpdateLimitNumberics();
        }

        private void highAlarm2_ValueChanged(object sender, EventArgs e)
        {
            if (ulnLock.IsWriteLockHeld) return;
            input2High = DisplayInput2High.Value;
            DisplayInput2Low.HighLimitCantGoAbove = input2High - new TCLoggerTrim(DisplayTemperatureUnits, InputType) { Value = 0.1M, IsValid = true };
            UpdateLimitNumberics();
        }

        private void lowAlarm2_ValueChanged(object sender, EventArgs e)
        {
            if (ulnLock.IsWriteLockHeld) return;
            input2Low = DisplayInput2Low.Value;
            DisplayInput2High.LowLimitCantGoBelow = input2Low + new TCLoggerTrim(DisplayTemperatureUnits, InputType) { Value = 0.1M, IsValid = true };
            UpdateLimitNumberics();
        }

        /// <summary>
        /// Stores the title as typed; the designer limits the text box to 32 characters.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            deviceName = textBox1.Text;
        }

        /// <summary>
        /// Clears the start half of the mode and adds the one chosen. The button is identified by
        /// its Name string, so the names here must match the designer names. Choosing StartAt or
        /// the delay also shows that option's row; nothing here hides it again.
        /// </summary>
        private void StartingRadioButton_Click(object sender, EventArgs e) {
            RadioButton rb = sender as RadioButton;
            if (rb == null)
                return;
            startStop = startStop.MakeStopOnly();
            switch (rb.Name) {
                case "rbStartManually":
                    startStop |= TCLoggerStartStopModes.StartManually;
                    break;
                case "rbStartAt":
                    tpStartingLogger.Rows[1].Visible = true;
                    startStop |= TCLoggerStartStopModes.StartAt;
                    break;
                case "rbStartDelay":
                    tpStartingLogger.Rows[2].Visible = true;
                    startStop |= TCLoggerStartStopModes.StartWithDelay;
                    break;
            }
            totalLength.Text = TotalLogLengthString;
        }

        /// <summary>
        /// Same pattern for stopping: the stop half is cleared with MakeStartOnly and the chosen
        /// stop flag added; StopAfterXReadings and StopAt also show their row.
        /// </summary>
        private void StoppingLoggerChoice_SelectedIndexChanged(object sender, EventArgs e) {
            RadioButton rb = sender as RadioButton;
            if (rb == null)
                return;
            startStop = startStop.MakeStartOnly();
            switch (rb.Name) {
                case "rbStopWith":
                    startStop |= TCLoggerStartStopModes.StopWithSoftware;
                    break;
                case "rbStopWhen":
                    startStop |= TCLoggerStartStopModes.WhenFull;
                    break;
                case "rbStopAfter":
                    tpStoppingLogger.Rows[1].Visible = true;
                    startStop |= TCLoggerStartStopModes.StopAfterXReadings;
                    break;
                case "rbStopAt":
                    tpStoppingLogger.Rows[2].Visible = true;
                    startStop |= TCLoggerStartStopModes.StopAt;
                    break;
            }
            totalLength.Text = TotalLogLengthString;
        }

        /// <summary>
        /// A user edit selects the StopAt button and stores stopAt; a code edit does neither. The
        /// min check then clamps the pickers, and the length estimate is refreshed.
        /// </summary>
        private void stopTimePicker_DateTimeChanged(object sender, EventArgs e)
        {
            if(!startStopAtBeingChangedByCode)
                rbStopAt.Checked = true;
            if (!startStopAtBeingChangedByCode)
                stopAt = stopTimePicker.DateTime;
            CheckMinValuesForStartStop();
            totalLength.Text = TotalLogLengthString;
        }

        /// <summary>
        /// Same as the stop picker handler, for the start picker and startAt.
        /// </summary>
        private void startTimePicket_DateTimeChanged(object sender, EventArgs e)
        {
            if (!startStopAtBeingChangedByCode)
                rbStartAt.Checked = true;
            if (!startStopAtBeingChangedByCode)
                startAt = startTimePicket.DateTime;
            CheckMinValuesForStartStop();
            totalLength.Text = TotalLogLengthString;
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the control tree and wires the handlers: the start radio buttons' Click events go
        /// to StartingRadioButton_Click, the stop buttons' to
        /// StoppingLoggerChoice_SelectedIndexChanged, and the editors, spinners, pickers and check
        /// boxes to their own handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel2 = new TablePanel();
            this.groupBox3 = new GroupControl();
            this.tableLayoutPanel5 = new TablePanel();
            this.tpInput2 = new TablePanel();
            this.label5 = new LabelControl();
            this.DisplayInput2Low = new TCLoggerNumericUpDown();
            this.DisplayInput2High = new TCLoggerNumericUpDown();
            this.underAlarm2Enable = new CheckEdit();
            this.overAlarm2Enable = new CheckEdit();
            this.label4 = new LabelControl();
            this.input2Enabled = new CheckEdit();
            this.groupBox2 = new GroupControl();
            this.tableLayoutPanel4 = new TablePanel();
            this.underAlarm1Enable = new CheckEdit();
            this.label2 = new LabelControl();
            this.label3 = new LabelControl();
            this.overAlarm1Enable = new CheckEdit();
            this.DisplayInput1High = new TCLoggerNumericUpDown();
            this.DisplayInput1Low = new TCLoggerNumericUpDown();
            this.groupBox1 = new GroupControl();
            this.tableLayoutPanel3 = new TablePanel();
            this.label1 = new LabelControl();
            this.textBox1 = new TextEdit();
            this.groupBox4 = new GroupControl();
            this.tableLayoutPanel6 = new TablePanel();
            this.timeInterval = new ComboBoxEdit();
            this.label6 = new LabelControl();
            this.totalLength = new LabelControl();
            this.tableLayoutPanel7 = new TablePanel();
            this.groupBox7 = new GroupControl();
            this.tpStoppingLogger = new TablePanel();
            this.tablePanel2 = new TablePanel();
            this.numericUpDown1 = new SpinEdit();
            this.label7 = new LabelControl();
            this.label9 = new LabelControl();
            this.tablePanel4 = new TablePanel();
            this.groupBox5 = new GroupControl();
            this.winFormsBatteryMeter1 = new WinFormsBatteryMeter();
            this.groupBox6 = new GroupControl();
            this.tpStartingLogger = new TablePanel();
            this.labelControl1 = new LabelControl();
            this.rbStartDelay = new System.Windows.Forms.RadioButton();
            this.rbStartAt = new System.Windows.Forms.RadioButton();
            this.rbStartManually = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel13 = new TablePanel();
            this.startTimePicket = new DateEdit();
            this.label15 = new LabelControl();
            this.tableLayoutPanel11 = new TablePanel();
            this.DelayStartSeconds = new SpinEdit();
            this.DelayStartMinutes = new SpinEdit();
            this.DelayStartHours = new SpinEdit();
            this.label10 = new LabelControl();
            this.label12 = new LabelControl();
            this.label11 = new LabelControl();
            this.label13 = new LabelControl();
            this.tableLayoutPanel14 = new TablePanel();
            this.rbStopWith = new System.Windows.Forms.RadioButton();
            this.rbStopAfter = new System.Windows.Forms.RadioButton();
            this.rbStopAt = new System.Windows.Forms.RadioButton();
            this.rbStopWhen = new System.Windows.Forms.RadioButton();
            this.labelControl2 = new LabelControl();
            this.labelControl3 = new LabelControl();
            this.label14 = new LabelControl();
            this.stopTimePicker = new DateEdit();
            ((ISupportInitialize)(this.tableLayoutPanel2)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)(this.groupBox3)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((ISupportInitialize)(this.tableLayoutPanel5)).BeginInit();
            this.tableLayoutPanel5.SuspendLayout();
            ((ISupportInitialize)(this.tpInput2)).BeginInit();
            this.tpInput2.SuspendLayout();
            ((ISupportInitialize)(this.underAlarm2Enable.Properties)).BeginInit();
            ((ISupportInitialize)(this.overAlarm2Enable.Properties)).BeginInit();
            ((ISupportInitialize)(this.input2Enabled.Properties)).BeginInit();
            ((ISupportInitialize)(this.groupBox2)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((ISupportInitialize)(this.tableLayoutPanel4)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            ((ISupportInitialize)(this.underAlarm1Enable.Properties)).BeginInit();
            ((ISupportInitialize)(this.overAlarm1Enable.Properties)).BeginInit();
            ((ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.tableLayoutPanel3)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)(this.textBox1.Properties)).BeginInit();
            ((ISupportInitialize)(this.groupBox4)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((ISupportInitialize)(this.tableLayoutPanel6)).BeginInit();
            this.tableLayoutPanel6.SuspendLayout();
            ((ISupportInitialize)(this.timeInterval.Properties)).BeginInit();
            ((ISupportInitialize)(this.tableLayoutPanel7)).BeginInit();
            this.tableLayoutPanel7.SuspendLayout();
            ((ISupportInitialize)(this.groupBox7)).BeginInit();
            this.groupBox7.SuspendLayout();
            ((ISupportInitialize)(this.tpStoppingLogger)).BeginInit();
            this.tpStoppingLogger.SuspendLayout();
            ((ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((ISupportInitialize)(this.numericUpDown1.Properties)).BeginInit();
            ((ISupportInitialize)(this.tablePanel4)).BeginInit();
            this.tablePanel4.SuspendLayout();
            ((ISupportInitialize)(this.groupBox5)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((ISupportInitialize)(this.groupBox6)).BeginInit();
            this.groupBox6.SuspendLayout();
            ((ISupportInitialize)(this.tpStartingLogger)).BeginInit();
            this.tpStartingLogger.SuspendLayout();
            ((ISupportInitialize)(this.tableLayoutPanel13)).BeginInit();
            this.tableLayoutPanel13.SuspendLayout();
            ((ISupportInitialize)(this.startTimePicket.Properties.CalendarTimeProperties)).BeginInit();
            ((ISupportInitialize)(this.startTimePicket.Properties)).BeginInit();
            ((ISupportInitialize)(this.tableLayoutPanel11)).BeginInit();
            this.tableLayoutPanel11.SuspendLayout();
            ((ISupportInitialize)(this.DelayStartSeconds.Properties)).BeginInit();
            ((ISupportInitialize)(this.DelayStartMinutes.Properties)).BeginInit();
            ((ISupportInitialize)(this.DelayStartHours.Properties)).BeginInit();
            ((ISupportInitialize)(this.tableLayoutPanel14)).BeginInit();
            this.tableLayoutPanel14.SuspendLayout();
            ((ISupportInitialize)(this.stopTimePicker.Properties.CalendarTimeProperties)).BeginInit();
            ((ISupportInitialize)(this.stopTimePicker.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel14.SetColumn(this.tableLayoutPanel2, 0);
            this.tableLayoutPanel2.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 5F)});
            this.tableLayoutPanel2.Controls.Add(this.groupBox3);
            this.tableLayoutPanel2.Controls.Add(this.groupBox2);
            this.tableLayoutPanel2.Controls.Add(this.groupBox1);
            this.tableLayoutPanel2.Controls.Add(this.groupBox4);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel14.SetRow(this.tableLayoutPanel2, 0);
            this.tableLayoutPanel2.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 50F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 90F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 120F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 100F),
                new TablePanelRow(TablePanelEntityStyle.Relative, 100F)});
            this.tableLayoutPanel2.Size = new Size(334, 300);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.AutoSize = true;
            this.groupBox3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.SetColumn(this.groupBox3, 0);
            this.groupBox3.Controls.Add(this.tableLayoutPanel5);
            this.groupBox3.Dock = DockStyle.Fill;
            this.groupBox3.Location = new Point(0, 130);
            this.groupBox3.Margin = new Padding(0, 0, 0, 5);
            this.groupBox3.Name = "groupBox3";
            this.tableLayoutPanel2.SetRow(this.groupBox3, 2);
            this.groupBox3.Size = new Size(329, 95);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.Text = "Input 2";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.AutoSize = true;
            this.tableLayoutPanel5.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel5.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 100F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 20F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100F)});
            this.tableLayoutPanel5.Controls.Add(this.tpInput2);
            this.tableLayoutPanel5.Controls.Add(this.input2Enabled);
            this.tableLayoutPanel5.Dock = DockStyle.Fill;
            this.tableLayoutPanel5.Location = new Point(2, 23);
            this.tableLayoutPanel5.Margin = new Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 33.33333F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 33.33333F)});
            this.tableLayoutPanel5.Size = new Size(325, 70);
            this.tableLayoutPanel5.TabIndex = 0;
            // 
            // tpInput2
            // 
            this.tpInput2.AutoSize = true;
            this.tpInput2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel5.SetColumn(this.tpInput2, 0);
            this.tpInput2.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 100F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 20F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100F)});
            this.tableLayoutPanel5.SetColumnSpan(this.tpInput2, 3);
            this.tpInput2.Controls.Add(this.label5);
            this.tpInput2.Controls.Add(this.DisplayInput2Low);
            this.tpInput2.Controls.Add(this.DisplayInput2High);
            this.tpInput2.Controls.Add(this.underAlarm2Enable);
            this.tpInput2.Controls.Add(this.overAlarm2Enable);
            this.tpInput2.Controls.Add(this.label4);
            this.tpInput2.Dock = DockStyle.Fill;
            this.tpInput2.Location = new Point(0, 20);
            this.tpInput2.Margin = new Padding(0);
            this.tpInput2.Name = "tpInput2";
            this.tableLayoutPanel5.SetRow(this.tpInput2, 1);
            this.tpInput2.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 26F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 26F)});
            this.tpInput2.Size = new Size(325, 50);
            this.tpInput2.TabIndex = 2;
            this.tpInput2.Visible = false;
            // 
            // label5
            // 
            this.label5.Appearance.Options.UseTextOptions = true;
            this.label5.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label5.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tpInput2.SetColumn(this.label5, 0);
            this.label5.Dock = DockStyle.Fill;
            this.label5.Location = new Point(0, 25);
            this.label5.Margin = new Padding(0);
            this.label5.Name = "label5";
            this.tpInput2.SetRow(this.label5, 1);
            this.label5.Size = new Size(100, 25);
            this.label5.TabIndex = 1;
            this.label5.Text = "The under alarm is";
            // 
            // DisplayInput2Low
            // 
            this.tpInput2.SetColumn(this.DisplayInput2Low, 2);
            this.DisplayInput2Low.DisplayUnits = TCLoggerTemperatureUnits.DegreesC;
            this.DisplayInput2Low.Dock = DockStyle.Fill;
            this.DisplayInput2Low.HighLimitCantGoAbove = null;
            this.DisplayInput2Low.InputType = ThermoCoupleInputType.Unknown;
            this.DisplayInput2Low.Location = new Point(120, 25);
            this.DisplayInput2Low.LowLimitCantGoBelow = null;
            this.DisplayInput2Low.Margin = new Padding(0, 0, 3, 0);
            this.DisplayInput2Low.Name = "DisplayInput2Low";
            this.tpInput2.SetRow(this.DisplayInput2Low, 1);
            this.DisplayInput2Low.Size = new Size(202, 25);
            this.DisplayInput2Low.TabIndex = 10;
            this.DisplayInput2Low.ValueChanged += new EventHandler(this.lowAlarm2_ValueChanged);
            // 
            // DisplayInput2High
            // 
            this.tpInput2.SetColumn(this.DisplayInput2High, 2);
            this.DisplayInput2High.DisplayUnits = TCLoggerTemperatureUnits.DegreesC;
            this.DisplayInput2High.Dock = DockStyle.Fill;
            this.DisplayInput2High.HighLimitCantGoAbove = null;
            this.DisplayInput2High.InputType = ThermoCoupleInputType.Unknown;
            this.DisplayInput2High.Location = new Point(120, 0);
            this.DisplayInput2High.LowLimitCantGoBelow = null;
            this.DisplayInput2High.Margin = new Padding(0, 0, 3, 0);
            this.DisplayInput2High.Name = "DisplayInput2High";
            this.tpInput2.SetRow(this.DisplayInput2High, 0);
            this.DisplayInput2High.Size = new Size(202, 25);
            this.DisplayInput2High.TabIndex = 9;
            this.DisplayInput2High.ValueChanged += new EventHandler(this.highAlarm2_ValueChanged);
            // 
            // underAlarm2Enable
            // 
            this.tpInput2.SetColumn(this.underAlarm2Enable, 1);
            this.underAlarm2Enable.Dock = DockStyle.Fill;
            this.underAlarm2Enable.Location = new Point(100, 25);
            this.underAlarm2Enable.Margin = new Padding(0);
            this.underAlarm2Enable.Name = "underAlarm2Enable";
            this.tpInput2.SetRow(this.underAlarm2Enable, 1);
            this.underAlarm2Enable.Size = new Size(20, 25);
            this.underAlarm2Enable.TabIndex = 8;
            this.underAlarm2Enable.CheckedChanged += new EventHandler(this.underAlarm2Enable_CheckedChanged);
            // 
            // overAlarm2Enable
            // 
            this.tpInput2.SetColumn(this.overAlarm2Enable, 1);
            this.overAlarm2Enable.Dock = DockStyle.Fill;
            this.overAlarm2Enable.Location = new Point(100, 0);
            this.overAlarm2Enable.Margin = new Padding(0);
            this.overAlarm2Enable.Name = "overAlarm2Enable";
            this.tpInput2.SetRow(this.overAlarm2Enable, 0);
            this.overAlarm2Enable.Size = new Size(20, 25);
            this.overAlarm2Enable.TabIndex = 7;
            this.overAlarm2Enable.CheckedChanged += new EventHandler(this.overAlarm2Enable_CheckedChanged);
            // 
            // label4
            // 
            this.label4.Appearance.Options.UseTextOptions = true;
            this.label4.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label4.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tpInput2.SetColumn(this.label4, 0);
            this.label4.Dock = DockStyle.Fill;
            this.label4.Location = new Point(0, 0);
            this.label4.Margin = new Padding(0);
            this.label4.Name = "label4";
            this.tpInput2.SetRow(this.label4, 0);
            this.label4.Size = new Size(100, 25);
            this.label4.TabIndex = 0;
            this.label4.Text = "The over alarm is";
            // 
            // input2Enabled
            // 
            this.tableLayoutPanel5.SetColumn(this.input2Enabled, 0);
            this.tableLayoutPanel5.SetColumnSpan(this.input2Enabled, 2);
            this.input2Enabled.Dock = DockStyle.Fill;
            this.input2Enabled.EditValue = true;
            this.input2Enabled.Location = new Point(0, 0);
            this.input2Enabled.Margin = new Padding(0);
            this.input2Enabled.Name = "input2Enabled";
            this.input2Enabled.Properties.Caption = "Enabled";
            this.tableLayoutPanel5.SetRow(this.input2Enabled, 0);
            this.input2Enabled.Size = new Size(120, 20);
            this.input2Enabled.TabIndex = 4;
            this.input2Enabled.CheckedChanged += new EventHandler(this.Input2EnabledCheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.AutoSize = true;
            this.groupBox2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.SetColumn(this.groupBox2, 0);
            this.groupBox2.Controls.Add(this.tableLayoutPanel4);
            this.groupBox2.Dock = DockStyle.Fill;
            this.groupBox2.Location = new Point(0, 50);
            this.groupBox2.Margin = new Padding(0, 0, 0, 5);
            this.groupBox2.Name = "groupBox2";
            this.tableLayoutPanel2.SetRow(this.groupBox2, 1);
            this.groupBox2.Size = new Size(329, 75);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.Text = "Input 1";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.AutoSize = true;
            this.tableLayoutPanel4.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel4.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 100F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 20F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100F)});
            this.tableLayoutPanel4.Controls.Add(this.underAlarm1Enable);
            this.tableLayoutPanel4.Controls.Add(this.label2);
            this.tableLayoutPanel4.Controls.Add(this.label3);
            this.tableLayoutPanel4.Controls.Add(this.overAlarm1Enable);
            this.tableLayoutPanel4.Controls.Add(this.DisplayInput1High);
            this.tableLayoutPanel4.Controls.Add(this.DisplayInput1Low);
            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel4.Location = new Point(2, 23);
            this.tableLayoutPanel4.Margin = new Padding(0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 50F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 50F)});
            this.tableLayoutPanel4.Size = new Size(325, 50);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // underAlarm1Enable
            // 
            this.tableLayoutPanel4.SetColumn(this.underAlarm1Enable, 1);
            this.underAlarm1Enable.Dock = DockStyle.Fill;
            this.underAlarm1Enable.Location = new Point(100, 25);
            this.underAlarm1Enable.Margin = new Padding(0);
            this.underAlarm1Enable.Name = "underAlarm1Enable";
            this.tableLayoutPanel4.SetRow(this.underAlarm1Enable, 1);
            this.underAlarm1Enable.Size = new Size(20, 25);
            this.underAlarm1Enable.TabIndex = 7;
            this.underAlarm1Enable.CheckedChanged += new EventHandler(this.underAlarm1Enable_CheckedChanged);
            // 
            // label2
            // 
            this.label2.Appearance.Options.UseTextOptions = true;
            this.label2.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel4.SetColumn(this.label2, 0);
            this.label2.Dock = DockStyle.Fill;
            this.label2.Location = new Point(0, 0);
            this.label2.Margin = new Padding(0);
            this.label2.Name = "label2";
            this.tableLayoutPanel4.SetRow(this.label2, 0);
            this.label2.Size = new Size(100, 25);
            this.label2.TabIndex = 0;
            this.label2.Text = "The over alarm is";
            // 
            // label3
            // 
            this.label3.Appearance.Options.UseTextOptions = true;
            this.label3.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label3.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel4.SetColumn(this.label3, 0);
            this.label3.Dock = DockStyle.Fill;
            this.label3.Location = new Point(0, 25);
            this.label3.Margin = new Padding(0);
            this.label3.Name = "label3";
            this.tableLayoutPanel4.SetRow(this.label3, 1);
            this.label3.Size = new Size(100, 25);
            this.label3.TabIndex = 1;
            this.label3.Text = "The under alarm is";
            // 
            // overAlarm1Enable
            // 
            this.tableLayoutPanel4.SetColumn(this.overAlarm1Enable, 1);
            this.overAlarm1Enable.Dock = DockStyle.Fill;
            this.overAlarm1Enable.Location = new Point(100, 0);
            this.overAlarm1Enable.Margin = new Padding(0);
            this.overAlarm1Enable.Name = "overAlarm1Enable";
            this.tableLayoutPanel4.SetRow(this.overAlarm1Enable, 0);
            this.overAlarm1Enable.Size = new Size(20, 25);
            this.overAlarm1Enable.TabIndex = 6;
            this.overAlarm1Enable.CheckedChanged += new EventHandler(this.overAlarm1Enable_CheckedChanged);
            // 
            // DisplayInput1High
            // 
            this.tableLayoutPanel4.SetColumn(this.DisplayInput1High, 2);
            this.DisplayInput1High.DisplayUnits = TCLoggerTemperatureUnits.DegreesC;
            this.DisplayInput1High.HighLimitCantGoAbove = null;
            this.DisplayInput1High.InputType = ThermoCoupleInputType.Unknown;
            this.DisplayInput1High.Location = new Point(120, 0);
            this.DisplayInput1High.LowLimitCantGoBelow = null;
            this.DisplayInput1High.Margin = new Padding(0, 0, 3, 0);
            this.DisplayInput1High.Name = "DisplayInput1High";
            this.tableLayoutPanel4.SetRow(this.DisplayInput1High, 0);
            this.DisplayInput1High.Size = new Size(202, 25);
            this.DisplayInput1High.TabIndex = 8;
            this.DisplayInput1High.ValueChanged += new EventHandler(this.highAlarm1_ValueChanged);
            // 
            // DisplayInput1Low
            // 
            this.tableLayoutPanel4.SetColumn(this.DisplayInput1Low, 2);
            this.DisplayInput1Low.DisplayUnits = TCLoggerTemperatureUnits.DegreesC;
            this.DisplayInput1Low.HighLimitCantGoAbove = null;
            this.DisplayInput1Low.InputType = ThermoCoupleInputType.Unknown;
            this.DisplayInput1Low.Location = new Point(120, 25);
            this.DisplayInput1Low.LowLimitCantGoBelow = null;
            this.DisplayInput1Low.Margin = new Padding(0, 0, 3, 0);
            this.DisplayInput1Low.Name = "DisplayInput1Low";
            this.tableLayoutPanel4.SetRow(this.DisplayInput1Low, 1);
            this.DisplayInput1Low.Size = new Size(202, 25);
            this.DisplayInput1Low.TabIndex = 9;
            this.DisplayInput1Low.ValueChanged += new EventHandler(this.lowAlarm1_ValueChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.SetColumn(this.groupBox1, 0);
            this.groupBox1.Controls.Add(this.tableLayoutPanel3);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Margin = new Padding(0, 0, 0, 5);
            this.groupBox1.Name = "groupBox1";
            this.tableLayoutPanel2.SetRow(this.groupBox1, 0);
            this.groupBox1.Size = new Size(329, 45);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.Text = "Title";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Relative, 31.09756F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 68.90244F)});
            this.tableLayoutPanel3.Controls.Add(this.label1);
            this.tableLayoutPanel3.Controls.Add(this.textBox1);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(2, 23);
            this.tableLayoutPanel3.Margin = new Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 50F)});
            this.tableLayoutPanel3.Size = new Size(325, 20);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Appearance.Options.UseTextOptions = true;
            this.label1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel3.SetColumn(this.label1, 0);
            this.label1.Dock = DockStyle.Fill;
            this.label1.Location = new Point(0, 0);
            this.label1.Margin = new Padding(0);
            this.label1.Name = "label1";
            this.tableLayoutPanel3.SetRow(this.label1, 0);
            this.label1.Size = new Size(101, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "(UserID)";
            // 
            // textBox1
            // 
            this.tableLayoutPanel3.SetColumn(this.textBox1, 1);
            this.textBox1.Dock = DockStyle.Fill;
            this.textBox1.Location = new Point(101, 0);
            this.textBox1.Margin = new Padding(0);
            this.textBox1.Name = "textBox1";
            this.textBox1.Properties.MaxLength = 32;
            this.tableLayoutPanel3.SetRow(this.textBox1, 0);
            this.textBox1.Size = new Size(224, 20);
            this.textBox1.TabIndex = 1;
            this.textBox1.TextChanged += new EventHandler(this.textBox1_TextChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.AutoSize = true;
            this.groupBox4.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.SetColumn(this.groupBox4, 0);
            this.groupBox4.Controls.Add(this.tableLayoutPanel6);
            this.groupBox4.Dock = DockStyle.Fill;
            this.groupBox4.Location = new Point(0, 230);
            this.groupBox4.Margin = new Padding(0);
            this.groupBox4.Name = "groupBox4";
            this.tableLayoutPanel2.SetRow(this.groupBox4, 3);
            this.groupBox4.Size = new Size(329, 70);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.Text = "Interval between readings";
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.AutoSize = true;
            this.tableLayoutPanel6.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel6.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Relative, 31.09756F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 68.90244F)});
            this.tableLayoutPanel6.Controls.Add(this.timeInterval);
            this.tableLayoutPanel6.Controls.Add(this.label6);
            this.tableLayoutPanel6.Controls.Add(this.totalLength);
            this.tableLayoutPanel6.Dock = DockStyle.Fill;
            this.tableLayoutPanel6.Location = new Point(2, 23);
            this.tableLayoutPanel6.Margin = new Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 25F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 100F)});
            this.tableLayoutPanel6.Size = new Size(325, 45);
            this.tableLayoutPanel6.TabIndex = 0;
            // 
            // timeInterval
            // 
            this.tableLayoutPanel6.SetColumn(this.timeInterval, 1);
            this.timeInterval.Dock = DockStyle.Fill;
            this.timeInterval.Location = new Point(101, 3);
            this.timeInterval.Margin = new Padding(0, 3, 3, 3);
            this.timeInterval.Name = "timeInterval";
            this.timeInterval.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeInterval.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.tableLayoutPanel6.SetRow(this.timeInterval, 0);
            this.timeInterval.Size = new Size(221, 20);
            this.timeInterval.TabIndex = 4;
            this.timeInterval.SelectedValueChanged += new EventHandler(this.TimeIntervalSelectedValueChanged);
            // 
            // label6
            // 
            this.label6.Appearance.Options.UseTextOptions = true;
            this.label6.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label6.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel6.SetColumn(this.label6, 0);
            this.label6.Dock = DockStyle.Fill;
            this.label6.Location = new Point(0, 0);
            this.label6.Margin = new Padding(0);
            this.label6.Name = "label6";
            this.tableLayoutPanel6.SetRow(this.label6, 0);
            this.label6.Size = new Size(101, 26);
            this.label6.TabIndex = 0;
            this.label6.Text = "every";
            // 
            // totalLength
            // 
            this.totalLength.Appearance.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.totalLength.Appearance.Options.UseFont = true;
            this.totalLength.Appearance.Options.UseTextOptions = true;
            this.totalLength.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.tableLayoutPanel6.SetColumn(this.totalLength, 0);
            this.tableLayoutPanel6.SetColumnSpan(this.totalLength, 2);
            this.totalLength.Dock = DockStyle.Fill;
            this.totalLength.Location = new Point(0, 29);
            this.totalLength.Margin = new Padding(0, 3, 0, 3);
            this.totalLength.Name = "totalLength";
            this.tableLayoutPanel6.SetRow(this.totalLength, 1);
            this.totalLength.Size = new Size(325, 13);
            this.totalLength.TabIndex = 2;
            this.totalLength.Text = "(Total 10 days, 3 hours, 2 minutes)";
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.AutoSize = true;
            this.tableLayoutPanel7.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel14.SetColumn(this.tableLayoutPanel7, 1);
            this.tableLayoutPanel7.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100F)});
            this.tableLayoutPanel7.Controls.Add(this.groupBox7);
            this.tableLayoutPanel7.Controls.Add(this.groupBox5);
            this.tableLayoutPanel7.Controls.Add(this.groupBox6);
            this.tableLayoutPanel7.Dock = DockStyle.Fill;
            this.tableLayoutPanel7.Location = new Point(334, 0);
            this.tableLayoutPanel7.Margin = new Padding(0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel14.SetRow(this.tableLayoutPanel7, 0);
            this.tableLayoutPanel7.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 45F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 100F),
                new TablePanelRow(TablePanelEntityStyle.Relative, 100F)});
            this.tableLayoutPanel7.Size = new Size(408, 300);
            this.tableLayoutPanel7.TabIndex = 1;
            // 
            // groupBox7
            // 
            this.groupBox7.AutoSize = true;
            this.groupBox7.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel7.SetColumn(this.groupBox7, 0);
            this.groupBox7.Controls.Add(this.tpStoppingLogger);
            this.groupBox7.Dock = DockStyle.Top;
            this.groupBox7.Location = new Point(0, 177);
            this.groupBox7.Margin = new Padding(0);
            this.groupBox7.Name = "groupBox7";
            this.tableLayoutPanel7.SetRow(this.groupBox7, 2);
            this.groupBox7.Size = new Size(408, 121);
            this.groupBox7.TabIndex = 2;
            this.groupBox7.Text = "Stopping Logger";
            // 
            // tpStoppingLogger
            // 
            this.tpStoppingLogger.AutoSize = true;
            this.tpStoppingLogger.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tpStoppingLogger.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.AutoSize, 50F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100F)});
            this.tpStoppingLogger.Controls.Add(this.labelControl3);
            this.tpStoppingLogger.Controls.Add(this.labelControl2);
            this.tpStoppingLogger.Controls.Add(this.rbStopWhen);
            this.tpStoppingLogger.Controls.Add(this.rbStopAt);
            this.tpStoppingLogger.Controls.Add(this.rbStopAfter);
            this.tpStoppingLogger.Controls.Add(this.rbStopWith);
            this.tpStoppingLogger.Controls.Add(this.tablePanel2);
            this.tpStoppingLogger.Controls.Add(this.tablePanel4);
            this.tpStoppingLogger.Dock = DockStyle.Fill;
            this.tpStoppingLogger.Location = new Point(2, 23);
            this.tpStoppingLogger.Margin = new Padding(0);
            this.tpStoppingLogger.Name = "tpStoppingLogger";
            this.tpStoppingLogger.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 26F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 26F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 26F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 26F)});
            this.tpStoppingLogger.Size = new Size(404, 96);
            this.tpStoppingLogger.TabIndex = 0;
            // 
            // tablePanel2
            // 
            this.tablePanel2.AutoSize = true;
            this.tablePanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tpStoppingLogger.SetColumn(this.tablePanel2, 1);
            this.tablePanel2.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 60F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 80F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel2.Controls.Add(this.numericUpDown1);
            this.tablePanel2.Controls.Add(this.label7);
            this.tablePanel2.Controls.Add(this.label9);
            this.tablePanel2.Dock = DockStyle.Fill;
            this.tablePanel2.Location = new Point(25, 42);
            this.tablePanel2.Margin = new Padding(0);
            this.tablePanel2.Name = "tablePanel2";
            this.tpStoppingLogger.SetRow(this.tablePanel2, 2);
            this.tablePanel2.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.Absolute, 26F)});
            this.tablePanel2.Size = new Size(379, 26);
            this.tablePanel2.TabIndex = 3;
            // 
            // numericUpDown1
            // 
            this.tablePanel2.SetColumn(this.numericUpDown1, 1);
            this.numericUpDown1.Dock = DockStyle.Fill;
            this.numericUpDown1.EditValue = new decimal(new int[] { 16000, 0, 0, 0 });
            this.numericUpDown1.Location = new Point(60, 3);
            this.numericUpDown1.Margin = new Padding(0, 3, 0, 0);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Properties.BeepOnError = false;
            this.numericUpDown1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.numericUpDown1.Properties.DisplayFormat.FormatString = "d";
            this.numericUpDown1.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.numericUpDown1.Properties.EditFormat.FormatString = "d";
            this.numericUpDown1.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.numericUpDown1.Properties.IsFloatValue = false;
            this.numericUpDown1.Properties.MaskSettings.Set("mask", "d");
            this.numericUpDown1.Properties.MaxValue = new decimal(new int[] { 16000, 0, 0, 0 });
            this.numericUpDown1.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            this.tablePanel2.SetRow(this.numericUpDown1, 0);
            this.numericUpDown1.Size = new Size(80, 20);
            this.numericUpDown1.TabIndex = 4;
            this.numericUpDown1.EditValueChanged += new EventHandler(this.NumericUpDown1ValueChanged);
            // 
            // label7
            // 
            this.label7.Appearance.Options.UseTextOptions = true;
            this.label7.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label7.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tablePanel2.SetColumn(this.label7, 0);
            this.label7.Dock = DockStyle.Fill;
            this.label7.Location = new Point(3, 3);
            this.label7.Name = "label7";
            this.tablePanel2.SetRow(this.label7, 0);
            this.label7.Size = new Size(54, 20);
            this.label7.TabIndex = 0;
            this.label7.Text = "After";
            // 
            // label9
            // 
            this.label9.Appearance.Options.UseTextOptions = true;
            this.label9.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label9.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tablePanel2.SetColumn(this.label9, 2);
            this.label9.Dock = DockStyle.Fill;
            this.label9.Location = new Point(140, 0);
            this.label9.Margin = new Padding(0);
            this.label9.Name = "label9";
            this.label9.Padding = new Padding(5, 0, 0, 0);
            this.tablePanel2.SetRow(this.label9, 0);
            this.label9.Size = new Size(239, 26);
            this.label9.TabIndex = 2;
            this.label9.Text = "readings.";
            // 
            // tablePanel4
            // 
            this.tablePanel4.AutoSize = true;
            this.tablePanel4.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tpStoppingLogger.SetColumn(this.tablePanel4, 1);
            this.tablePanel4.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 60F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel4.Controls.Add(this.stopTimePicker);
            this.tablePanel4.Controls.Add(this.label14);
            this.tablePanel4.Dock = DockStyle.Fill;
            this.tablePanel4.Location = new Point(25, 68);
            this.tablePanel4.Margin = new Padding(0);
            this.tablePanel4.Name = "tablePanel4";
            this.tpStoppingLogger.SetRow(this.tablePanel4, 3);
            this.tablePanel4.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel4.Size = new Size(379, 28);
            this.tablePanel4.TabIndex = 4;
            // 
            // groupBox5
            // 
            this.groupBox5.AutoSize = true;
            this.groupBox5.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel7.SetColumn(this.groupBox5, 0);
            this.groupBox5.Controls.Add(this.winFormsBatteryMeter1);
            this.groupBox5.Dock = DockStyle.Fill;
            this.groupBox5.Location = new Point(0, 0);
            this.groupBox5.Margin = new Padding(0, 0, 0, 5);
            this.groupBox5.MinimumSize = new Size(0, 50);
            this.groupBox5.Name = "groupBox5";
            this.tableLayoutPanel7.SetRow(this.groupBox5, 0);
            this.groupBox5.Size = new Size(408, 50);
            this.groupBox5.TabIndex = 0;
            this.groupBox5.Text = "Battery Level";
            // 
            // winFormsBatteryMeter1
            // 
            this.winFormsBatteryMeter1.AutoSize = true;
            this.winFormsBatteryMeter1.Dock = DockStyle.Fill;
            this.winFormsBatteryMeter1.Location = new Point(2, 23);
            this.winFormsBatteryMeter1.LowBatteryThreshold = new decimal(new int[] { 20, 0, 0, 0 });
            this.winFormsBatteryMeter1.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.winFormsBatteryMeter1.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.winFormsBatteryMeter1.Name = "winFormsBatteryMeter1";
            this.winFormsBatteryMeter1.Size = new Size(404, 25);
            this.winFormsBatteryMeter1.TabIndex = 0;
            this.winFormsBatteryMeter1.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // groupBox6
            // 
            this.groupBox6.AutoSize = true;
            this.groupBox6.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel7.SetColumn(this.groupBox6, 0);
            this.groupBox6.Controls.Add(this.tpStartingLogger);
            this.groupBox6.Dock = DockStyle.Top;
            this.groupBox6.Location = new Point(0, 55);
            this.groupBox6.Margin = new Padding(0, 0, 0, 5);
            this.groupBox6.Name = "groupBox6";
            this.tableLayoutPanel7.SetRow(this.groupBox6, 1);
            this.groupBox6.Size = new Size(408, 117);
            this.groupBox6.TabIndex = 1;
            this.groupBox6.Text = "Starting Logger";
            // 
            // tpStartingLogger
            // 
            this.tpStartingLogger.AutoSize = true;
            this.tpStartingLogger.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tpStartingLogger.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.AutoSize, 50F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 100F)});
            this.tpStartingLogger.Controls.Add(this.labelControl1);
            this.tpStartingLogger.Controls.Add(this.rbStartDelay);
            this.tpStartingLogger.Controls.Add(this.rbStartAt);
            this.tpStartingLogger.Controls.Add(this.rbStartManually);
            this.tpStartingLogger.Controls.Add(this.tableLayoutPanel13);
            this.tpStartingLogger.Controls.Add(this.tableLayoutPanel11);
            this.tpStartingLogger.Dock = DockStyle.Fill;
            this.tpStartingLogger.Location = new Point(2, 23);
            this.tpStartingLogger.Margin = new Padding(0);
            this.tpStartingLogger.Name = "tpStartingLogger";
            this.tpStartingLogger.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 26F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 26F),
                new TablePanelRow(TablePanelEntityStyle.AutoSize, 26F)});
            this.tpStartingLogger.Size = new Size(404, 92);
            this.tpStartingLogger.TabIndex = 2;
            // 
            // labelControl1
            // 
            this.tpStartingLogger.SetColumn(this.labelControl1, 1);
            this.labelControl1.Dock = DockStyle.Fill;
            this.labelControl1.Location = new Point(27, 3);
            this.labelControl1.Margin = new Padding(0, 3, 3, 3);
            this.labelControl1.Name = "labelControl1";
            this.tpStartingLogger.SetRow(this.labelControl1, 0);
            this.labelControl1.Size = new Size(374, 13);
            this.labelControl1.TabIndex = 11;
            this.labelControl1.Text = "Manually (Software or Button)";
            // 
            // rbStartDelay
            // 
            this.rbStartDelay.AutoSize = true;
            this.tpStartingLogger.SetColumn(this.rbStartDelay, 0);
            this.rbStartDelay.Dock = DockStyle.Top;
            this.rbStartDelay.Location = new Point(3, 45);
            this.rbStartDelay.Margin = new Padding(3, 5, 3, 3);
            this.rbStartDelay.Name = "rbStartDelay";
            this.rbStartDelay.Padding = new Padding(0, 0, 5, 0);
            this.tpStartingLogger.SetRow(this.rbStartDelay, 2);
            this.rbStartDelay.Size = new Size(21, 13);
            this.rbStartDelay.TabIndex = 10;
            this.rbStartDelay.TabStop = true;
            this.rbStartDelay.UseVisualStyleBackColor = true;
            this.rbStartDelay.Click += new EventHandler(this.StartingRadioButton_Click);
            // 
            // rbStartAt
            // 
            this.rbStartAt.AutoSize = true;
            this.tpStartingLogger.SetColumn(this.rbStartAt, 0);
            this.rbStartAt.Location = new Point(3, 24);
            this.rbStartAt.Margin = new Padding(3, 5, 3, 3);
            this.rbStartAt.Name = "rbStartAt";
            this.rbStartAt.Padding = new Padding(0, 0, 5, 0);
            this.tpStartingLogger.SetRow(this.rbStartAt, 1);
            this.rbStartAt.Size = new Size(19, 13);
            this.rbStartAt.TabIndex = 9;
            this.rbStartAt.TabStop = true;
            this.rbStartAt.UseVisualStyleBackColor = true;
            this.rbStartAt.Click += new EventHandler(this.StartingRadioButton_Click);
            // 
            // rbStartManually
            // 
            this.rbStartManually.AutoSize = true;
            this.tpStartingLogger.SetColumn(this.rbStartManually, 0);
            this.rbStartManually.Location = new Point(3, 3);
            this.rbStartManually.Margin = new Padding(3, 3, 5, 3);
            this.rbStartManually.Name = "rbStartManually";
            this.rbStartManually.Padding = new Padding(0, 0, 5, 0);
            this.tpStartingLogger.SetRow(this.rbStartManually, 0);
            this.rbStartManually.Size = new Size(19, 13);
            this.rbStartManually.TabIndex = 8;
            this.rbStartManually.TabStop = true;
            this.rbStartManually.UseVisualStyleBackColor = true;
            this.rbStartManually.Click += new EventHandler(this.StartingRadioButton_Click);
            // 
            // tableLayoutPanel13
            // 
            this.tableLayoutPanel13.AutoSize = true;
            this.tableLayoutPanel13.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tpStartingLogger.SetColumn(this.tableLayoutPanel13, 1);
            this.tableLayoutPanel13.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Relative, 10.8F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 89.2F)});
            this.tableLayoutPanel13.Controls.Add(this.startTimePicket);
            this.tableLayoutPanel13.Controls.Add(this.label15);
            this.tableLayoutPanel13.Dock = DockStyle.Fill;
            this.tableLayoutPanel13.Location = new Point(27, 19);
            this.tableLayoutPanel13.Margin = new Padding(0);
            this.tableLayoutPanel13.Name = "tableLayoutPanel13";
            this.tpStartingLogger.SetRow(this.tableLayoutPanel13, 1);
            this.tableLayoutPanel13.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.Relative, 50F)});
            this.tableLayoutPanel13.Size = new Size(377, 21);
            this.tableLayoutPanel13.TabIndex = 7;
            // 
            // startTimePicket
            // 
            this.tableLayoutPanel13.SetColumn(this.startTimePicket, 1);
            this.startTimePicket.Dock = DockStyle.Fill;
            this.startTimePicket.EditValue = new DateTime(2020, 12, 10, 10, 40, 10, 0);
            this.startTimePicket.Location = new Point(41, 0);
            this.startTimePicket.Margin = new Padding(0, 0, 3, 0);
            this.startTimePicket.Name = "startTimePicket";
            this.startTimePicket.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.startTimePicket.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.startTimePicket.Properties.DisplayFormat.FormatString = "";
            this.startTimePicket.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.startTimePicket.Properties.EditFormat.FormatString = "";
            this.startTimePicket.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.startTimePicket.Properties.MaskSettings.Set("mask", "");
            this.tableLayoutPanel13.SetRow(this.startTimePicket, 0);
            this.startTimePicket.Size = new Size(333, 20);
            this.startTimePicket.TabIndex = 3;
            this.startTimePicket.DateTimeChanged += new EventHandler(this.startTimePicket_DateTimeChanged);
            // 
            // label15
            // 
            this.label15.Appearance.Options.UseTextOptions = true;
            this.label15.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label15.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel13.SetColumn(this.label15, 0);
            this.label15.Dock = DockStyle.Fill;
            this.label15.Location = new Point(0, 0);
            this.label15.Margin = new Padding(0);
            this.label15.Name = "label15";
            this.tableLayoutPanel13.SetRow(this.label15, 0);
            this.label15.Size = new Size(41, 21);
            this.label15.TabIndex = 3;
            this.label15.Text = "At";
            // 
            // tableLayoutPanel11
            // 
            this.tableLayoutPanel11.AutoSize = true;
            this.tableLayoutPanel11.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tpStartingLogger.SetColumn(this.tableLayoutPanel11, 1);
            this.tableLayoutPanel11.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 40F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 45F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 44F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 45F),
                new TablePanelColumn(TablePanelEntityStyle.Absolute, 176F)});
            this.tableLayoutPanel11.Controls.Add(this.DelayStartSeconds);
            this.tableLayoutPanel11.Controls.Add(this.DelayStartMinutes);
            this.tableLayoutPanel11.Controls.Add(this.DelayStartHours);
            this.tableLayoutPanel11.Controls.Add(this.label10);
            this.tableLayoutPanel11.Controls.Add(this.label12);
            this.tableLayoutPanel11.Controls.Add(this.label11);
            this.tableLayoutPanel11.Controls.Add(this.label13);
            this.tableLayoutPanel11.Dock = DockStyle.Fill;
            this.tableLayoutPanel11.Location = new Point(27, 40);
            this.tableLayoutPanel11.Margin = new Padding(0);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            this.tpStartingLogger.SetRow(this.tableLayoutPanel11, 2);
            this.tableLayoutPanel11.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.Relative, 50F),
                new TablePanelRow(TablePanelEntityStyle.Relative, 50F)});
            this.tableLayoutPanel11.Size = new Size(377, 52);
            this.tableLayoutPanel11.TabIndex = 6;
            // 
            // DelayStartSeconds
            // 
            this.tableLayoutPanel11.SetColumn(this.DelayStartSeconds, 1);
            this.DelayStartSeconds.Dock = DockStyle.Fill;
            this.DelayStartSeconds.EditValue = new decimal(new int[] { 59, 0, 0, 0 });
            this.DelayStartSeconds.Location = new Point(40, 29);
            this.DelayStartSeconds.Margin = new Padding(0, 3, 0, 3);
            this.DelayStartSeconds.Name = "DelayStartSeconds";
            this.DelayStartSeconds.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.DelayStartSeconds.Properties.DisplayFormat.FormatString = "D";
            this.DelayStartSeconds.Properties.EditFormat.FormatString = "D";
            this.DelayStartSeconds.Properties.MaskSettings.Set("mask", "D");
            this.DelayStartSeconds.Properties.MaxValue = new decimal(new int[] { 59, 0, 0, 0 });
            this.tableLayoutPanel11.SetRow(this.DelayStartSeconds, 1);
            this.DelayStartSeconds.Size = new Size(45, 20);
            this.DelayStartSeconds.TabIndex = 3;
            this.DelayStartSeconds.ValueChanged += new EventHandler(this.DelayStartValueChanged);
            // 
            // DelayStartMinutes
            // 
            this.tableLayoutPanel11.SetColumn(this.DelayStartMinutes, 3);
            this.DelayStartMinutes.Dock = DockStyle.Fill;
            this.DelayStartMinutes.EditValue = new decimal(new int[] { 59, 0, 0, 0 });
            this.DelayStartMinutes.Location = new Point(129, 3);
            this.DelayStartMinutes.Margin = new Padding(0, 3, 0, 3);
            this.DelayStartMinutes.Name = "DelayStartMinutes";
            this.DelayStartMinutes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.DelayStartMinutes.Properties.DisplayFormat.FormatString = "D";
            this.DelayStartMinutes.Properties.EditFormat.FormatString = "D";
            this.DelayStartMinutes.Properties.MaskSettings.Set("mask", "D");
            this.DelayStartMinutes.Properties.MaxValue = new decimal(new int[] { 59, 0, 0, 0 });
            this.tableLayoutPanel11.SetRow(this.DelayStartMinutes, 0);
            this.DelayStartMinutes.Size = new Size(45, 20);
            this.DelayStartMinutes.TabIndex = 4;
            this.DelayStartMinutes.ValueChanged += new EventHandler(this.DelayStartValueChanged);
            // 
            // DelayStartHours
            // 
            this.tableLayoutPanel11.SetColumn(this.DelayStartHours, 1);
            this.DelayStartHours.Dock = DockStyle.Fill;
            this.DelayStartHours.EditValue = new decimal(new int[] { 17, 0, 0, 0 });
            this.DelayStartHours.Location = new Point(40, 3);
            this.DelayStartHours.Margin = new Padding(0, 3, 0, 3);
            this.DelayStartHours.Name = "DelayStartHours";
            this.DelayStartHours.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.DelayStartHours.Properties.DisplayFormat.FormatString = "D";
            this.DelayStartHours.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.DelayStartHours.Properties.EditFormat.FormatString = "D";
            this.DelayStartHours.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.DelayStartHours.Properties.MaskSettings.Set("mask", "D");
            this.DelayStartHours.Properties.MaxValue = new decimal(new int[] { 17, 0, 0, 0 });
            this.tableLayoutPanel11.SetRow(this.DelayStartHours, 0);
            this.DelayStartHours.Size = new Size(45, 20);
            this.DelayStartHours.TabIndex = 3;
            this.DelayStartHours.ValueChanged += new EventHandler(this.DelayStartValueChanged);
            // 
            // label10
            // 
            this.label10.Appearance.Options.UseTextOptions = true;
            this.label10.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label10.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel11.SetColumn(this.label10, 2);
            this.label10.Dock = DockStyle.Fill;
            this.label10.Location = new Point(85, 3);
            this.label10.Margin = new Padding(0, 3, 0, 3);
            this.label10.Name = "label10";
            this.label10.Padding = new Padding(5, 0, 0, 0);
            this.tableLayoutPanel11.SetRow(this.label10, 0);
            this.label10.Size = new Size(44, 20);
            this.label10.TabIndex = 3;
            this.label10.Text = "hours,";
            // 
            // label12
            // 
            this.label12.Appearance.Options.UseTextOptions = true;
            this.label12.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label12.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel11.SetColumn(this.label12, 2);
            this.tableLayoutPanel11.SetColumnSpan(this.label12, 3);
            this.label12.Dock = DockStyle.Fill;
            this.label12.Location = new Point(85, 29);
            this.label12.Margin = new Padding(0, 3, 0, 3);
            this.label12.Name = "label12";
            this.label12.Padding = new Padding(5, 0, 0, 0);
            this.tableLayoutPanel11.SetRow(this.label12, 1);
            this.label12.Size = new Size(292, 20);
            this.label12.TabIndex = 5;
            this.label12.Text = "seconds after button press.";
            // 
            // label11
            // 
            this.label11.Appearance.Options.UseTextOptions = true;
            this.label11.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label11.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel11.SetColumn(this.label11, 4);
            this.label11.Dock = DockStyle.Fill;
            this.label11.Location = new Point(174, 3);
            this.label11.Margin = new Padding(0, 3, 0, 3);
            this.label11.Name = "label11";
            this.label11.Padding = new Padding(5, 0, 0, 0);
            this.tableLayoutPanel11.SetRow(this.label11, 0);
            this.label11.Size = new Size(203, 20);
            this.label11.TabIndex = 4;
            this.label11.Text = "minutes, and";
            // 
            // label13
            // 
            this.label13.Appearance.Options.UseTextOptions = true;
            this.label13.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label13.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tableLayoutPanel11.SetColumn(this.label13, 0);
            this.label13.Dock = DockStyle.Fill;
            this.label13.Location = new Point(0, 3);
            this.label13.Margin = new Padding(0, 3, 0, 3);
            this.label13.Name = "label13";
            this.tableLayoutPanel11.SetRow(this.label13, 0);
            this.label13.Size = new Size(40, 20);
            this.label13.TabIndex = 6;
            this.label13.Text = "Delay";
            // 
            // tableLayoutPanel14
            // 
            this.tableLayoutPanel14.AutoSize = true;
            this.tableLayoutPanel14.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel14.Columns.AddRange(new TablePanelColumn[] {
                new TablePanelColumn(TablePanelEntityStyle.Relative, 45F),
                new TablePanelColumn(TablePanelEntityStyle.Relative, 55F)});
            this.tableLayoutPanel14.Controls.Add(this.tableLayoutPanel2);
            this.tableLayoutPanel14.Controls.Add(this.tableLayoutPanel7);
            this.tableLayoutPanel14.Dock = DockStyle.Fill;
            this.tableLayoutPanel14.Location = new Point(0, 0);
            this.tableLayoutPanel14.Margin = new Padding(0);
            this.tableLayoutPanel14.Name = "tableLayoutPanel14";
            this.tableLayoutPanel14.Rows.AddRange(new TablePanelRow[] {
                new TablePanelRow(TablePanelEntityStyle.Relative, 100F)});
            this.tableLayoutPanel14.Size = new Size(742, 300);
            this.tableLayoutPanel14.TabIndex = 1;
            // 
            // rbStopWith
            // 
            this.rbStopWith.AutoSize = true;
            this.tpStoppingLogger.SetColumn(this.rbStopWith, 0);
            this.rbStopWith.Location = new Point(3, 5);
            this.rbStopWith.Margin = new Padding(3, 5, 3, 3);
            this.rbStopWith.Name = "rbStopWith";
            this.rbStopWith.Padding = new Padding(0, 0, 5, 0);
            this.tpStoppingLogger.SetRow(this.rbStopWith, 0);
            this.rbStopWith.Size = new Size(19, 13);
            this.rbStopWith.TabIndex = 5;
            this.rbStopWith.TabStop = true;
            this.rbStopWith.UseVisualStyleBackColor = true;
            this.rbStopWith.Click += new EventHandler(this.StoppingLoggerChoice_SelectedIndexChanged);
            // 
            // rbStopAfter
            // 
            this.rbStopAfter.AutoSize = true;
            this.tpStoppingLogger.SetColumn(this.rbStopAfter, 0);
            this.rbStopAfter.Location = new Point(3, 49);
            this.rbStopAfter.Margin = new Padding(3, 5, 3, 3);
            this.rbStopAfter.Name = "rbStopAfter";
            this.rbStopAfter.Padding = new Padding(0, 0, 5, 0);
            this.tpStoppingLogger.SetRow(this.rbStopAfter, 2);
            this.rbStopAfter.Size = new Size(19, 13);
            this.rbStopAfter.TabIndex = 6;
            this.rbStopAfter.TabStop = true;
            this.rbStopAfter.UseVisualStyleBackColor = true;
            this.rbStopAfter.Click += new EventHandler(this.StoppingLoggerChoice_SelectedIndexChanged);
            // 
            // rbStopAt
            // 
            this.rbStopAt.AutoSize = true;
            this.tpStoppingLogger.SetColumn(this.rbStopAt, 0);
            this.rbStopAt.Location = new Point(3, 75);
            this.rbStopAt.Margin = new Padding(3, 5, 3, 5);
            this.rbStopAt.Name = "rbStopAt";
            this.rbStopAt.Padding = new Padding(0, 0, 5, 0);
            this.tpStoppingLogger.SetRow(this.rbStopAt, 3);
            this.rbStopAt.Size = new Size(19, 13);
            this.rbStopAt.TabIndex = 7;
            this.rbStopAt.TabStop = true;
            this.rbStopAt.UseVisualStyleBackColor = true;
            this.rbStopAt.Click += new EventHandler(this.StoppingLoggerChoice_SelectedIndexChanged);
            // 
            // rbStopWhen
            // 
            this.rbStopWhen.AutoSize = true;
            this.tpStoppingLogger.SetColumn(this.rbStopWhen, 0);
            this.rbStopWhen.Location = new Point(3, 26);
            this.rbStopWhen.Margin = new Padding(3, 5, 3, 3);
            this.rbStopWhen.Name = "rbStopWhen";
            this.rbStopWhen.Padding = new Padding(0, 0, 5, 0);
            this.tpStoppingLogger.SetRow(this.rbStopWhen, 1);
            this.rbStopWhen.Size = new Size(19, 13);
            this.rbStopWhen.TabIndex = 8;
            this.rbStopWhen.TabStop = true;
            this.rbStopWhen.UseVisualStyleBackColor = true;
            this.rbStopWhen.Click += new EventHandler(this.StoppingLoggerChoice_SelectedIndexChanged);
            // 
            // labelControl2
            // 
            this.tpStoppingLogger.SetColumn(this.labelControl2, 1);
            this.labelControl2.Dock = DockStyle.Fill;
            this.labelControl2.Location = new Point(28, 3);
            this.labelControl2.Name = "labelControl2";
            this.tpStoppingLogger.SetRow(this.labelControl2, 0);
            this.labelControl2.Size = new Size(373, 15);
            this.labelControl2.TabIndex = 9;
            this.labelControl2.Text = "Stop with this software";
            // 
            // labelControl3
            // 
            this.tpStoppingLogger.SetColumn(this.labelControl3, 1);
            this.labelControl3.Dock = DockStyle.Fill;
            this.labelControl3.Location = new Point(28, 24);
            this.labelControl3.Name = "labelControl3";
            this.tpStoppingLogger.SetRow(this.labelControl3, 1);
            this.labelControl3.Size = new Size(373, 15);
            this.labelControl3.TabIndex = 10;
            this.labelControl3.Text = "Stop when the logger is full";
            // 
            // label14
            // 
            this.label14.Appearance.Options.UseTextOptions = true;
            this.label14.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.label14.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.tablePanel4.SetColumn(this.label14, 0);
            this.label14.Dock = DockStyle.Fill;
            this.label14.Location = new Point(3, 3);
            this.label14.Name = "label14";
            this.tablePanel4.SetRow(this.label14, 0);
            this.label14.Size = new Size(54, 22);
            this.label14.TabIndex = 2;
            this.label14.Text = "At";
            // 
            // stopTimePicker
            // 
            this.tablePanel4.SetColumn(this.stopTimePicker, 1);
            this.stopTimePicker.Dock = DockStyle.Fill;
            this.stopTimePicker.EditValue = new DateTime(2020, 12, 9, 16, 9, 21, 0);
            this.stopTimePicker.Location = new Point(60, 3);
            this.stopTimePicker.Margin = new Padding(0, 3, 3, 5);
            this.stopTimePicker.Name = "stopTimePicker";
            this.stopTimePicker.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.stopTimePicker.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.stopTimePicker.Properties.DisplayFormat.FormatString = "";
            this.stopTimePicker.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.stopTimePicker.Properties.EditFormat.FormatString = "";
            this.stopTimePicker.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.stopTimePicker.Properties.MaskSettings.Set("mask", "");
            this.tablePanel4.SetRow(this.stopTimePicker, 0);
            this.stopTimePicker.Size = new Size(316, 20);
            this.stopTimePicker.TabIndex = 3;
            this.stopTimePicker.DateTimeChanged += new EventHandler(this.stopTimePicker_DateTimeChanged);
            // 
            // SettingUpTCLogger
            // 
            this.Appearance.BackColor = Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel14);
            this.Margin = new Padding(0);
            this.Name = "SettingUpTCLogger";
            this.Size = new Size(742, 300);
            ((ISupportInitialize)(this.tableLayoutPanel2)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((ISupportInitialize)(this.groupBox3)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((ISupportInitialize)(this.tableLayoutPanel5)).EndInit();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((ISupportInitialize)(this.tpInput2)).EndInit();
            this.tpInput2.ResumeLayout(false);
            this.tpInput2.PerformLayout();
            ((ISupportInitialize)(this.underAlarm2Enable.Properties)).EndInit();
            ((ISupportInitialize)(this.overAlarm2Enable.Properties)).EndInit();
            ((ISupportInitialize)(this.input2Enabled.Properties)).EndInit();
            ((ISupportInitialize)(this.groupBox2)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((ISupportInitialize)(this.tableLayoutPanel4)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((ISupportInitialize)(this.underAlarm1Enable.Properties)).EndInit();
            ((ISupportInitialize)(this.overAlarm1Enable.Properties)).EndInit();
            ((ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)(this.tableLayoutPanel3)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((ISupportInitialize)(this.textBox1.Properties)).EndInit();
            ((ISupportInitialize)(this.groupBox4)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((ISupportInitialize)(this.tableLayoutPanel6)).EndInit();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            ((ISupportInitialize)(this.timeInterval.Properties)).EndInit();
            ((ISupportInitialize)(this.tableLayoutPanel7)).EndInit();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            ((ISupportInitialize)(this.groupBox7)).EndInit();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((ISupportInitialize)(this.tpStoppingLogger)).EndInit();
            this.tpStoppingLogger.ResumeLayout(false);
            this.tpStoppingLogger.PerformLayout();
            ((ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            this.tablePanel2.PerformLayout();
            ((ISupportInitialize)(this.numericUpDown1.Properties)).EndInit();
            ((ISupportInitialize)(this.tablePanel4)).EndInit();
            this.tablePanel4.ResumeLayout(false);
            this.tablePanel4.PerformLayout();
            ((ISupportInitialize)(this.groupBox5)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((ISupportInitialize)(this.groupBox6)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((ISupportInitialize)(this.tpStartingLogger)).EndInit();
            this.tpStartingLogger.ResumeLayout(false);
            this.tpStartingLogger.PerformLayout();
            ((ISupportInitialize)(this.tableLayoutPanel13)).EndInit();
            this.tableLayoutPanel13.ResumeLayout(false);
            this.tableLayoutPanel13.PerformLayout();
            ((ISupportInitialize)(this.startTimePicket.Properties.CalendarTimeProperties)).EndInit();
            ((ISupportInitialize)(this.startTimePicket.Properties)).EndInit();
            ((ISupportInitialize)(this.tableLayoutPanel11)).EndInit();
            this.tableLayoutPanel11.ResumeLayout(false);
            this.tableLayoutPanel11.PerformLayout();
            ((ISupportInitialize)(this.DelayStartSeconds.Properties)).EndInit();
            ((ISupportInitialize)(this.DelayStartMinutes.Properties)).EndInit();
            ((ISupportInitialize)(this.DelayStartHours.Properties)).EndInit();
            ((ISupportInitialize)(this.tableLayoutPanel14)).EndInit();
            this.tableLayoutPanel14.ResumeLayout(false);
            this.tableLayoutPanel14.PerformLayout();
            ((ISupportInitialize)(this.stopTimePicker.Properties.CalendarTimeProperties)).EndInit();
            ((ISupportInitialize)(this.stopTimePicker.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private IContainer components;
        private TablePanel tableLayoutPanel14;
        private TablePanel tableLayoutPanel2;
        private TablePanel tableLayoutPanel3;
        private TablePanel tableLayoutPanel4;
        private TablePanel tableLayoutPanel5;
        private TablePanel tableLayoutPanel6;
        private TablePanel tableLayoutPanel7;
        private TablePanel tableLayoutPanel11;
        private TablePanel tableLayoutPanel13;
        private LabelControl label1;
        private LabelControl label2;
        private LabelControl label3;
        private LabelControl label4;
        private LabelControl label5;
        private LabelControl label6;
        private LabelControl totalLength;
        private LabelControl label10;
        private LabelControl label12;
        private LabelControl label11;
        private LabelControl label13;
        private LabelControl label7;
        private LabelControl label9;
        private LabelControl label15;
        private TextEdit textBox1;
        private GroupControl groupBox1;
        private GroupControl groupBox2;
        private GroupControl groupBox3;
        private GroupControl groupBox4;
        private GroupControl groupBox5;
        private GroupControl groupBox6;
        private GroupControl groupBox7;
        private CheckEdit overAlarm2Enable;
        private CheckEdit underAlarm2Enable;
        private CheckEdit underAlarm1Enable;
        private CheckEdit overAlarm1Enable;
        private CheckEdit input2Enabled;
        private WinFormsBatteryMeter winFormsBatteryMeter1;
        /// <summary>
        /// Temperature editor with units, input type, value and high/low cross limits, all set from
        /// UpdateScreen and UpdateLimitNumberics.
        /// </summary>
        private TCLoggerNumericUpDown DisplayInput2High;
        private TCLoggerNumericUpDown DisplayInput2Low;
        private TCLoggerNumericUpDown DisplayInput1High;
        private TCLoggerNumericUpDown DisplayInput1Low;
        private TablePanel tpStartingLogger;
        private TablePanel tablePanel4;
        private TablePanel tpStoppingLogger;
        private TablePanel tablePanel2;
        /// <summary>
        /// Stop-after readings count, 1 to 16000; Input2EnabledCheckedChanged lowers the maximum to
        /// 8000 when two inputs are on.
        /// </summary>
        private SpinEdit numericUpDown1;
        /// <summary>
        /// Start time picker; UpdateScreen replaces its empty designer format strings with those
        /// from GenerateCustomFormatForDateTimePicker.
        /// </summary>
        private DateEdit startTimePicket;
        private SpinEdit DelayStartSeconds;
        private SpinEdit DelayStartMinutes;
        /// <summary>
        /// Hours of the start delay, capped at 17 by the designer.
        /// </summary>
        private SpinEdit DelayStartHours;
        /// <summary>
        /// Filled with IntervalWrapItem entries by Initialise(IMSDataSourceHost); the text editor
        /// is hidden, so only list choices are possible.
        /// </summary>
        private ComboBoxEdit timeInterval;
        private TablePanel tpInput2;
        private LabelControl labelControl1;
        private System.Windows.Forms.RadioButton rbStartDelay;
        private System.Windows.Forms.RadioButton rbStartAt;
        private System.Windows.Forms.RadioButton rbStartManually;
        private LabelControl labelControl3;
        private LabelControl labelControl2;
        private System.Windows.Forms.RadioButton rbStopWhen;
        private System.Windows.Forms.RadioButton rbStopAt;
        private System.Windows.Forms.RadioButton rbStopAfter;
        private System.Windows.Forms.RadioButton rbStopWith;
        private DateEdit stopTimePicker;
        private LabelControl label14;
    }
}
