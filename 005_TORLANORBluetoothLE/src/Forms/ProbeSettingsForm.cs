/*
 * Lets the user edit a probe's two sensors (name and high/low alarm limits) and its instrument
 * settings through a two-page wizard, then writes the changes back through the data source. The
 * constructor copies the instrument's current state into the editors. The Next click checks the
 * names and fills the confirmation page from the editors. The Finish click validates the limits,
 * closes the form, and sends each sensor's name and limits, then the instrument settings, then
 * refreshes the host. Limits are shown in the host's display units (converted from Celsius when
 * that is Fahrenheit) and converted back to Celsius before sending.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TORLANOR.BluetoothLEProducts;
using Convert = System.Convert;
using MSDataSource.AddInViews;
using static TORLANOR.BluetoothLEProducts.ThermaPenBlueInstrument;
using CancelEventArgs = System.ComponentModel.CancelEventArgs;

namespace TORLANOR.BluetoothLE.Forms
{
    public partial class ProbeSettingsForm : XtraForm
    {
        /// <summary>
        /// Set to true only when SetSensor2Settings loads sensor 2 values; while false, the summary
        /// shows sensor 2 as Disabled and Finish sends no second probe update.
        /// </summary>
        private bool _sensor2Enabled;
        private readonly ThermapenProbe _instrument;
        private readonly ThermapenDataSource _dataSource;

        /// <summary>
        /// The order matters: InitializeComponent must create the controls before any Set call.
        /// SetSensor1Settings sets the sensor 2 enabled switch that SetSensor2Settings reads, and
        /// SetAvailability reads the switches both of them set.
        /// </summary>
        public ProbeSettingsForm(ThermapenProbe probe, ThermapenDataSource thermapenDataSource)
        {
            _dataSource = thermapenDataSource;
            _instrument = probe;
            InitializeComponent();
            SetSensor1Settings(probe.Instrument);
            SetSensor2Settings(probe.Instrument);
            SetBitmapImage();
            SetAvailability();
            SetEmissivity();
            SetLabels();
        }


        /// <summary>
        /// Each wrapper casts the toggle's EditValue to bool, so reading one throws if EditValue
        /// holds no bool. Setting one writes EditValue, the property the matching ValueChanged
        /// handler below is subscribed to.
        /// </summary>
        private Boolean s1HighSwitch { get => (bool)sensor1HighSwitch.EditValue; set => sensor1HighSwitch.EditValue = value; }
        private Boolean s1LowSwitch { get => (bool)sensor1LowSwitch.EditValue; set => sensor1LowSwitch.EditValue = value; }
        private Boolean s2HighSwitch { get => (bool)sensor2HighSwitch.EditValue; set => sensor2HighSwitch.EditValue = value; }
        private Boolean s2LowSwitch { get => (bool)sensor2LowSwitch.EditValue; set => sensor2LowSwitch.EditValue = value; }
        private Boolean s2EnabledSwitch { get => (bool)sensor2EnabledSwitch.EditValue; set => sensor2EnabledSwitch.EditValue = value; }

        private void SetMax(SpinEdit control, decimal max)
        {
            control.Properties.MaxValue = max;
        }

        private void SetMin(SpinEdit control, decimal min)
        {
            control.Properties.MinValue = min;
        }

        /// <summary>
        /// The limit arrives in Celsius and is converted only when the host displays Fahrenheit,
        /// then clamped by SetValue; for example, 100 is shown as 212.
        /// </summary>
        private void SetUnits(SpinEdit control, decimal limit)
        {
            var units = _dataSource.Host.RequestDisplayFormat2().UnitsAsEnum;
            SetValue(control, units == UnitsType.Fahrenheit ? ConvertCToF(limit) : limit);
        }

        /// <summary>
        /// The ranges are set before the values so that SetValue clamps against the sensor type's
        /// bounds rather than the designer range of -50 to 100.
        /// </summary>
        private void SetSensorLimits(SpinEdit ctrlHigh, SpinEdit ctrlLow, SensorType instr, decimal highLimit,
            decimal lowLimit)
        {
            SetMax(ctrlHigh, instr.GetMax());
            SetMin(ctrlHigh, instr.GetMin());
            SetMax(ctrlLow, instr.GetMax());
            SetMin(ctrlLow, instr.GetMin());
            SetUnits(ctrlHigh, highLimit);
            SetUnits(ctrlLow, lowLimit);
        }


        /// <summary>
        /// Each alarm editor stays editable only while its on/off switch is on.
        /// </summary>
        private void sensor1HighSwitch_ValueChanged(object sender, EventArgs e)
        {
            sensor1High.Enabled = s1HighSwitch;
        }

        private void sensor1LowSwitch_ValueChanged(object sender, EventArgs e)
        {
            sensor1Low.Enabled = s1LowSwitch;
        }

        private void sensor2HighSwitch_ValueChanged(object sender, EventArgs e)
        {
            sensor2High.Enabled = s2HighSwitch;
        }

        private void sensor2LowSwitch_ValueChanged(object sender, EventArgs e)
        {
            sensor2Low.Enabled = s2LowSwitch;
        }

        /// <summary>
        /// This switch enables or disables the whole Sensor 2 group, not just one editor.
        /// </summary>
        private void sensor2EnabledSwitch_ValueChanged(object sender, EventArgs e)
        {
            groupBox3.Enabled = s2EnabledSwitch;
        }

        /// <summary>
        /// 0.95 matches the designer's starting value for the emissivity editor.
        /// </summary>
        private void resetButton_Click(object sender, EventArgs e)
        {
            emissivityText.Value = 0.95M;
        }

        /// <summary>
        /// Besides sensor 1, this sets the form caption and the sensor 2 enabled switch. Each alarm
        /// switch is the inverse of the limit's IsDisabled flag.
        /// </summary>
        private void SetSensor1Settings(ThermaPenBlueInstrument selectedItem)
        {
            Text = "Settings for " + selectedItem.DeviceName;
            sensor1Name.Text = selectedItem.Sensor1Name;
            SetSensorLimits(sensor1High, sensor1Low, selectedItem.Sensor1Type, selectedItem.Sensor1HighLimit.Limit,
                selectedItem.Sensor1LowLimit.Limit);

            s1HighSwitch = !selectedItem.Sensor1HighLimit.IsDisabled;
            s1LowSwitch = !selectedItem.Sensor1LowLimit.IsDisabled;
            s2EnabledSwitch = selectedItem.Sensor2Enabled;
        }

        private void SetSensor2Settings(ThermaPenBlueInstrument selectedItem)
        {
            // Sensor 2 is skipped only when its type is 0 and it is also not enabled. The switch
            // and group are then locked off, the summary labels are preset, and _sensor2Enabled
            // stays false.
            if (selectedItem.Sensor2Type == 0 && !selectedItem.Sensor2Enabled)
            {
                /* No probe type found, disable settings */
                sensor2EnabledSwitch.Enabled = groupBox3.Enabled = false;
                finS2HighAlarm.Text = finS2LowAlarm.Text = finS2Name.Text = @"DISABLED";
                return;
            }

            /* Probe type found, assign probe settings */
            sensor2Name.Text = selectedItem.Sensor2Name;
            // These are written straight to EditValue, which has the same effect as the
            // s2HighSwitch and s2LowSwitch setters.
            sensor2HighSwitch.EditValue = !selectedItem.Sensor2HighLimit.IsDisabled;
            sensor2LowSwitch.EditValue = !selectedItem.Sensor2LowLimit.IsDisabled;
            SetSensorLimits(sensor2High, sensor2Low, selectedItem.Sensor2Type, selectedItem.Sensor2HighLimit.Limit,
                selectedItem.Sensor2LowLimit.Limit);
            _sensor2Enabled = true;
            // The group follows the enabled switch that SetSensor1Settings has already set.
            groupBox3.Enabled = s2EnabledSwitch;
        }

        /// <summary>
        /// Scales the model image to fit a 60x60 white canvas, keeping its aspect ratio and
        /// centring it. For a 120x60 image, ratio = min(0.5, 1) = 0.5, so it is drawn at 60x30 at
        /// (0, 15).
        /// </summary>
        private void SetBitmapImage()
        {
            var instrument = GetBitmapImage(_instrument.Instrument.ModelNumber);
            const float canvasWidth = 60f, canvasHeight = 60f;
            var solidBrush = new SolidBrush(Color.White);
            var ratio = Math.Min(canvasWidth / instrument.Width, canvasHeight / instrument.Height);
            var canvas = new Bitmap((int)canvasWidth, (int)canvasHeight);
            var graphics = Graphics.FromImage(canvas);
            var newWidth = (int)(instrument.Width * ratio);
            var newHeight = (int)(instrument.Height * ratio);
            graphics.FillRectangle(solidBrush, new RectangleF(0, 0, canvasWidth, canvasHeight));
            graphics.DrawImage(instrument, ((int)canvasWidth - newWidth) / 2, ((int)canvasHeight - newHeight) / 2, newWidth, newHeight);
            wizard1.HeaderImage = canvas;
        }

        /// <summary>
        /// Plain and THS-prefixed model numbers map to images; any other value, including null,
        /// falls to the default case.
        /// </summary>
        private Bitmap GetBitmapImage(string model)
        {
            switch (model)
            {
                default:
                    return new Bitmap(Properties.Resources.ThermaPen);
                case "292-910":
                case "THS-292-910":
                    return new Bitmap(Properties.Resources.TempTestBlue);
                case "228-920":
                case "THS-228-920":
                    return new Bitmap(Properties.Resources.Raytemp);
                case "292-911":
                    return new Bitmap(Properties.Resources.Bluetherm_One);
                case "THS-292-911":
                    return new Bitmap(Properties.Resources.Bluetherm_One_THS);
                case "292-921":
                    return new Bitmap(Properties.Resources.ThermaQ_Blue);
                case "THS-292-921":
                    return new Bitmap(Properties.Resources.ThermaQ_Blue_THS);
            }
        }

        private void SetAvailability()
        {
            _dataSource.TrackScreenName("Edit Settings");

            sensor1High.Enabled = s1HighSwitch;
            sensor1Low.Enabled = s1LowSwitch;
            sensor2High.Enabled = s2HighSwitch;
            sensor2Low.Enabled = s2LowSwitch;

            // An alarm that is switched off shows a parked value: -40 for low, the editor's
            // maximum for high. Finish ignores these and sends ±1500 instead.
            if (!s1LowSwitch) sensor1Low.Value = -40;
            if (!s2LowSwitch) sensor2Low.Value = -40;
            if (!s1HighSwitch) sensor1High.Value = sensor1High.Properties.MaxValue;
            if (!s2HighSwitch) sensor2High.Value = sensor2High.Properties.MaxValue;

            // The int cast truncates to whole seconds, so 2.7 s shows as 2.
            updateIntervalUpDown.Value = (int)_instrument.Instrument.MeasurementInterval.TotalSeconds;
        }

        private void SetLabels()
        {
            // Units is the host's display text for the units, while SetUnits and ConvertIfF test
            // UnitsAsEnum.
            var units = _dataSource.Host.RequestDisplayFormat2().Units;
            label2.Text = label5.Text = @"High Alarm (" + units + @") : ";
            label3.Text = label6.Text = @"Low Alarm (" + units + @") : ";
        }

        private void SetEmissivity()
        {
            // The device value is divided by 100 for display, so 95 shows as 0.95. With no value,
            // the editor shows 0, it and Reset are disabled, and the summary reads Disabled.
            if (_instrument.Instrument.Emissivity != null)
            {
                /* Send back a value only if the device has one */
                emissivityText.Value = (decimal)((float)_instrument.Instrument.Emissivity / 100);
                return;
            }

            emissivityText.Value = 0;
            resetButton.Enabled = emissivityText.Enabled = false;
        }

        /// <summary>
        /// For example, 100 gives 100 * 9 / 5 + 32 = 212, and -40 maps to -40.
        /// </summary>
        private decimal ConvertCToF(decimal limit)
        {
            return limit * 9.0M / 5.0M + 32.0M;
        }

        /// <summary>
        /// Clamps into the editor's range before assigning; with a range of -40 to 150, 200 becomes
        /// 150.
        /// </summary>
        private void SetValue(SpinEdit nud, decimal limit)
        {
            if (limit > nud.Properties.MaxValue)
                limit = nud.Properties.MaxValue;
            if (limit < nud.Properties.MinValue)
                limit = nud.Properties.MinValue;
            nud.Value = limit;
        }

        /// <summary>
        /// Only forwards to the base. Being sealed, the setter called from the constructor through
        /// SetSensor1Settings cannot be overridden by a derived class.
        /// </summary>
        public sealed override string Text
        {
            get => base.Text;
            set => base.Text = value;
        }

        private void SetLabelValue(LabelControl label, Boolean trigger, string value)
        {
            // A switched-off setting shows "Disabled" in place of its value.
            label.Text = trigger ? value : "Disabled";
        }

        private string GetVal(SpinEdit control, Boolean IsInvariantCulture = false)
        { 
            // The current culture is the default; the emissivity summary passes true so it always
            // uses a '.' decimal separator.
            return control.Value.ToString(IsInvariantCulture ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Sensor 2's values are shown only when they were loaded and its enabled switch is on;
        /// otherwise all three labels read Disabled.
        /// </summary>
        private void OnFinalPageDisplayed()
        {
            SetLabelValue(finS1HighAlarm, s1HighSwitch, GetVal(sensor1High));
            SetLabelValue(finS1LowAlarm, s1LowSwitch, GetVal(sensor1Low));
            finS1Name.Text = sensor1Name.Text;
            intervalText.Text = GetVal(updateIntervalUpDown) + @" s";
            SetLabelValue(emLabel, _instrument.Instrument.Emissivity != null, GetVal(emissivityText, true));

            if (_sensor2Enabled && s2EnabledSwitch)
            {
                SetLabelValue(finS2HighAlarm, s2HighSwitch, GetVal(sensor2High));
                SetLabelValue(finS2LowAlarm, s2LowSwitch, GetVal(sensor2Low));
                finS2Name.Text = sensor2Name.Text;
                return;
            }

            finS2HighAlarm.Text = finS2LowAlarm.Text = finS2Name.Text = "Disabled";
        }

        /// <summary>
        /// The limits are compared at 0.1 resolution after truncation: 25.04 and 25.0 both become
        /// 250, so high is not above low and validation fails. Sensor 1 passes outright unless both
        /// of its alarms are on. The sensor 2 check can only turn a pass into a fail, and it runs
        /// whether or not sensor 2 was loaded.
        /// </summary>
        private Boolean ValidateSettings()
        {
            var ret = false;
            var type1 = _instrument.Instrument.Sensor1Type;
            var type2 = _instrument.Instrument.Sensor2Type;
            if (s1HighSwitch && s1LowSwitch)
            {
                if ((int)(sensor1High.Value * 10.0M) > (int)(sensor1Low.Value * 10.0M)
                    && type1.IsInRange(sensor1High.Value, _instrument.Instrument.DisplayUnits)
                    && type1.IsInRange(sensor1Low.Value, _instrument.Instrument.DisplayUnits))
                    ret = true;
            }
            else
            {
                ret = true;
            }

            if (s2HighSwitch && s2LowSwitch)
            {
                if (!((int)(sensor2High.Value * 10.0M) > (int)(sensor2Low.Value * 10.0M)
                    && type2.IsInRange(sensor2High.Value, _instrument.Instrument.DisplayUnits)
                    && type2.IsInRange(sensor2Low.Value, _instrument.Instrument.DisplayUnits)))
                    ret = false;
            }

            return ret;
        }

        private decimal ConvertIfF(decimal val)
        {
            // This is the inverse of SetUnits: a Fahrenheit display value goes back to Celsius,
            // and anything else passes through.
            return _dataSource.Host.RequestDisplayFormat2().UnitsAsEnum != UnitsType.Fahrenheit ? val : ConvertFToC(val);
        }

        private decimal GetSwitchValue(bool isOn, decimal val, Boolean isHigh)
        {
            // A switched-off alarm is sent as 1500 (high) or -1500 (low), with no unit conversion.
            return isOn ? ConvertIfF(val) : isHigh ? 1500 : -1500;
        }

        /// <summary>
        /// Being async void, the caller cannot await this. Failures are caught here and shown in a
        /// message box. The host name is updated first, and the trim's reading is sent, or 0 when
        /// there is no trim.
        /// </summary>
        private async void UpdateProbe(int id, string name, decimal hiVal, decimal loVal, TemperatureReading trim)
        {
            try
            {
                _dataSource.Host.UpdateProbeName(id, name);
                await _dataSource.UpdateProbeInformation2(id, name, hiVal, loVal, trim?.Reading ?? 0);
            }
            catch (Exception)
            {
                XtraMessageBox.Show(@"Error updating the device settings.", @"Settings Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// When validation fails, only a message is shown and the wizard stays open. On success the
        /// form closes first, and the remaining steps run after that.
        /// </summary>
        private async void wizard1_FinishButtonClickAsync(object sender, CancelEventArgs e)
        {
            try
            {
                if (ValidateSettings())
                {
                    Close();
                    UpdateProbe(_instrument.Probe1Id, sensor1Name.Text, GetSwitchValue(sensor1HighSwitch.IsOn, sensor1High.Value, true),
                        GetSwitchValue(sensor1LowSwitch.IsOn, sensor1Low.Value, false), _instrument.Instrument.Sensor1Trim);

                    if (_sensor2Enabled)
                        UpdateProbe(_instrument.Probe2Id, sensor2Name.Text, GetSwitchValue(sensor2HighSwitch.IsOn, sensor2High.Value, true),
                            GetSwitchValue(sensor2LowSwitch.IsOn, sensor2Low.Value, false), _instrument.Instrument.Sensor2Trim);

                    // The probe updates are still running unawaited while this blocks for 500 ms,
                    // before the instrument settings are sent.
                    Thread.Sleep(500);

                    // The emissivity is scaled back to the device's form, so 0.95 gives 95.
                    var emValue = Convert.ToByte(emissivityText.Value * 100);
                    await _instrument.Instrument.SetInstrumentSettingsAsync(_dataSource.Host.RequestDisplayFormat2().UnitsAsEnum.GetDisplayUnitsEnum(),
                      TimeSpan.FromSeconds((double)updateIntervalUpDown.Value), _instrument.Instrument.AutoOffInterval,
                        sensor2EnabledSwitch.IsOn, emValue);

                    Thread.Sleep(500);

                    // The host is refreshed only after the instrument settings call has completed
                    // and a second 500 ms pause.
                    _instrument.UpdateHost(_dataSource.Host);
                    return;
                }

                XtraMessageBox.Show(@"Error with some of the device settings.", @"Settings Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (NullReferenceException)
            {
            }
        }

        private decimal ConvertFToC(decimal value)
        {
            // For example, 212 gives (212 - 32) * 5 / 9 = 100.
            return (value - 32.0M) * 5.0M / 9.0M;
        }

        private void sensor1Name_TextChanged(object sender, EventArgs e)
        {
            // MaxLength caps characters at 12, and this also caps UTF-8 bytes at 12. It drops the
            // last character and moves the caret to the end. Setting Text raises TextChanged
            // again, so trimming repeats until the name fits; seven two-byte characters (14 bytes)
            // lose one and end at 12 bytes.
            if (Encoding.UTF8.GetBytes(sensor1Name.Text).Length > 12)
            {
                sensor1Name.Text = sensor1Name.Text.Substring(0, sensor1Name.Text.Length - 1);
                sensor1Name.SelectionStart = sensor1Name.Text.Length;
            }
        }

        private void sensor2Name_TextChanged(object sender, EventArgs e)
        {
            if (Encoding.UTF8.GetBytes(sensor2Name.Text).Length > 12)
            {
                sensor2Name.Text = sensor2Name.Text.Substring(0, sensor2Name.Text.Length - 1);
                sensor2Name.SelectionStart = sensor2Name.Text.Length;
            }
        }

        private void wizard1_NextButtonClick(object sender, DevExpress.XtraWizard.WizardCommandButtonClickEventArgs e)
        {
            // A blank name shows a message and marks the click handled. Sensor 2's name is
            // required only when it has a nonzero type. The summary is filled in either case.
            if (sensor1Name.Text.Equals(""))
            {
                XtraMessageBox.Show(@"Please provide a name for the sensor.", @"Error with settings");
                e.Handled = true;
            }
            if ((_instrument.Instrument.Sensor2Type != 0) && sensor2Name.Text.Equals(""))
            {
                XtraMessageBox.Show(@"Please provide a name for the sensor.", @"Error with settings");
                e.Handled = true;
            }
            OnFinalPageDisplayed();
        }
    }
}
