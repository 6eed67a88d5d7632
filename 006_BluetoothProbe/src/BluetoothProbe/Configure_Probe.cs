/*
 * Dialog that edits a single-sensor probe's name, high and low limits, trim and, for infrared
 * sensors, emissivity, showing temperatures in the units picked through SetUnits.
 * SetConnectedProbe and SetUnits must both be called before the form loads, because the Load
 * handler reads the probe and DisplayUnits. Load converts the probe's Celsius values into display
 * units and clamps them into the editors' ranges. The OK handler converts them back to Celsius and
 * sends them to the probe. The doingInit flag keeps the limit handlers idle while Load fills the
 * editors.
 */
using System;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Help;
using MSDataSource.AddInViews;

namespace BluetoothProbe
{
    public partial class Configure_Probe : DevExpress.XtraEditors.XtraForm
    {
        private ConnectedProbe ConnectedProbe;
        /// <summary>
        /// True only while Load fills the editors, so the ValueChanged handlers don't force the 0.1
        /// gap against a half-loaded pair of limits.
        /// </summary>
        private Boolean doingInit = false;
        /// <summary>
        /// Stays at -1 unless an infrared sensor's emissivity is read, so the OK handler writes
        /// emissivity only when the user changed the loaded value.
        /// </summary>
        private decimal InitialEmissivity = decimal.MinusOne;

        public Configure_Probe(ITellYouWhichTargetAudience ta)
        {
            this.InitializeComponent();
            if (ta.GetTargetAudience() == TargetAudience.ThermaData)
            {
                Text = Text.Replace("BlueTherm™", "BlueTherm®");
            }
        }

        /// <summary>
        /// Rejects probes flagged IsBlueThermDuo; Load dereferences ConnectedProbe, so this must
        /// run first.
        /// </summary>
        internal void SetConnectedProbe(ConnectedProbe value)
        {
            if (value.IsBlueThermDuo)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "The Connected probe isn't a BlueTherm Probe");
            }
            ConnectedProbe = value;
        }

        /// <summary>
        /// Locks the probe and fetches its information structure before the fields are overwritten.
        /// Only the name and sensor-1 flags are then sent.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            ConnectedProbe.LockForDetailsUpdate();
            ConnectedProbe.upo.GetSetInformationStructure(DetailsToUpdate.ProbeName | DetailsToUpdate.HighLimit1 | DetailsToUpdate.LowLimit1 | DetailsToUpdate.Trim1 | DetailsToUpdate.HighLimit2 | DetailsToUpdate.LowLimit2 | DetailsToUpdate.Trim2, 0);
            ConnectedProbe.Sensor1Name = Sensor1Name.Text;
            ConnectedProbe.HighLimit1 = ConvertUnitsReverse(DisplayUnits, Sensor1HighLimit.Value);
            ConnectedProbe.LowLimit1 = ConvertUnitsReverse(DisplayUnits, Sensor1LowLimit.Value);
            ConnectedProbe.Trim1 = ConvertUnitsReverseNoOffset(DisplayUnits, Sensor1Trim.Value);
            ConnectedProbe.TrimDate1 = DateTime.Now;
            ConnectedProbe.SendNewDetailsToProbe(DetailsToUpdate.ProbeName | DetailsToUpdate.HighLimit1 | DetailsToUpdate.LowLimit1 | DetailsToUpdate.Trim1);
            if (ConnectedProbe.upo.Sensor1Type == SensorTypes.Infrared && numericUpDown1.Value != this.InitialEmissivity)
            {
                ConnectedProbe.SetEmissivity(numericUpDown1.Value);
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Treats any non-Celsius unit as Fahrenheit, e.g. 212 becomes (212 - 32) / 1.8 = 100 °C.
        /// </summary>
        private decimal ConvertUnitsReverse(Units units, decimal value)
        {
            if (units != Units.DegreesC)
            {
                return (value - 32) / 1.8m;
            }
            return value;
        }

        /// <summary>
        /// Trim is a difference, so no 32 offset applies: 5.4 °F becomes 3.0 °C.
        /// </summary>
        private decimal ConvertUnitsReverseNoOffset(Units units, decimal value)
        {
            if (units != Units.DegreesC)
            {
                return value / 1.8m;
            }
            return value;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// The await keeps doingInit true until emissivity has been read. If upo is null, the
        /// editors keep their designer values.
        /// </summary>
        private async void Configure_Duo_Load(object sender, EventArgs e)
        {
            doingInit = true;
            if (ConnectedProbe.upo != null)
            {
                Sensor1Name.Text = ConnectedProbe.upo.Sensor1Name;
                // The range -200 to 1372 °C becomes -328 to 2501.6 in °F. Ranges are set before
                // values so CapAndSetValue clamps against the right bounds.
                Sensor1HighLimit.Properties.MaxValue = Sensor1LowLimit.Properties.MaxValue = ConvertUnits(DisplayUnits, 1372);
                Sensor1HighLimit.Properties.MinValue = Sensor1LowLimit.Properties.MinValue = ConvertUnits(DisplayUnits, -200);
                // ±3.0 °C of trim equals ±5.4 °F, since 3.0 × 1.8 = 5.4.
                Sensor1Trim.Properties.MaxValue = DisplayUnits == Units.DegreesF ? 5.4m : 3.0m;
                Sensor1Trim.Properties.MinValue = DisplayUnits == Units.DegreesF ? -5.4m : -3.0m;

                CapAndSetValue(Sensor1HighLimit, ConvertUnits(DisplayUnits, ConnectedProbe.upo.Sensor1HighLimit));
                CapAndSetValue(Sensor1LowLimit, ConvertUnits(DisplayUnits, ConnectedProbe.upo.Sensor1LowLimit));
                CapAndSetValue(Sensor1Trim, ConvertUnitsNoOffset(DisplayUnits, ConnectedProbe.upo.Sensor1Trim));
                labelControl7.Text = labelControl6.Text = labelControl8.Text = DisplayUnits == Units.DegreesF ? "°F" : "°C";
                labelControl5.Enabled = false;
                numericUpDown1.Enabled = false;
                if (ConnectedProbe.upo.Sensor1Type == SensorTypes.Infrared)
                {
                    decimal Emissivity = await ConnectedProbe.GetEmissivity();
                    InitialEmissivity = Emissivity;
                    numericUpDown1.Value = InitialEmissivity;
                    labelControl5.Enabled = ConnectedProbe.upo.Sensor1Type == SensorTypes.Infrared;
                    numericUpDown1.Enabled = ConnectedProbe.upo.Sensor1Type == SensorTypes.Infrared;
                }
            }
            doingInit = false;
        }

        /// <summary>
        /// Clamps p into [MinValue, MaxValue] before assigning, so an out-of-range probe value
        /// shows as the nearest bound.
        /// </summary>
        private static void CapAndSetValue(DevExpress.XtraEditors.SpinEdit numericUpDown, decimal p)
        {
            if (p > numericUpDown.Properties.MaxValue)
            {
                numericUpDown.Value = numericUpDown.Properties.MaxValue;
            }
            else if (p < numericUpDown.Properties.MinValue)
            {
                numericUpDown.Value = numericUpDown.Properties.MinValue;
            }
            else
            {
                numericUpDown.Value = p;
            }
        }

        /// <summary>
        /// E.g. a trim of 2 °C shows as 3.6 °F.
        /// </summary>
        private static decimal ConvertUnitsNoOffset(Units units, decimal value)
        {
            if (units != Units.DegreesC)
            {
                return value * 1.8m;
            }
            return value;
        }

        /// <summary>
        /// E.g. 100 °C shows as 212 °F.
        /// </summary>
        private static decimal ConvertUnits(Units units, decimal value)
        {
            if (units != Units.DegreesC)
            {
                return value * 1.8m + 32;
            }
            return value;
        }

        /// <summary>
        /// Keeps the low limit at least 0.1 below the high one: with high at 50, a low of 49.95
        /// becomes 49.9. The assignment raises this event again, which then finds the gap
        /// satisfied.
        /// </summary>
        private void Sensor1LowLimit_ValueChanged(object sender, EventArgs e)
        {
            if (doingInit)
            {
                return;
            }
            if ((Sensor1LowLimit.Value + 0.1m) > Sensor1HighLimit.Value)
            {
                Sensor1LowLimit.Value = Sensor1HighLimit.Value - 0.1m;
            }
        }

        /// <summary>
        /// Mirror rule: with low at 20, a high of 20.05 becomes 20.1.
        /// </summary>
        private void Sensor1HighLimit_ValueChanged(object sender, EventArgs e)
        {
            if (doingInit)
            {
                return;
            }
            if ((Sensor1HighLimit.Value - 0.1m) < Sensor1LowLimit.Value)
            {
                Sensor1HighLimit.Value = Sensor1LowLimit.Value + 0.1m;
            }
        }

        /// <summary>
        /// Any value other than Fahrenheit selects Celsius.
        /// </summary>
        internal void SetUnits(UnitsType unitsType)
        {
            if (unitsType == UnitsType.Fahrenheit)
            {
                DisplayUnits = Units.DegreesF;
                return;
            }
            DisplayUnits = Units.DegreesC;
        }

        private Units DisplayUnits { get; set; }
    }
}
