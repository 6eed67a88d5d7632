/*
 * Shows a temperature in a spin box, labelled with the display units. The high and low limits set
 * the box's maximum and minimum after conversion to the display units. A value set from any units
 * is converted and clamped into that range. Reading Value builds a temperature from the number
 * shown, tagged with DisplayUnits and InputType.
 */
using System;
using System.Windows.Forms;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// Edits a temperature in the display units, kept between the limits it must not cross.
    /// </summary>
    public class TCLoggerNumericUpDown : UserControl
    {
        /// <summary>
        /// When no limit is set, the range falls back to -500 to 2600. The value is edited in steps
        /// of 0.1 and shown with one decimal place.
        /// </summary>
        private readonly NumericUpDown upDown = new NumericUpDown { DecimalPlaces = 1, Increment = 0.1M, Minimum = -500M, Maximum = 2600M, Dock = DockStyle.Fill };
        private readonly Label unitsLabel = new Label { AutoSize = true, Dock = DockStyle.Right };
        private TCLoggerTemperatureUnits displayUnits;
        private TCLoggerTemperature highLimitCantGoAbove;
        private TCLoggerTemperature lowLimitCantGoBelow;

        public TCLoggerNumericUpDown()
        {
            Controls.Add(upDown);
            Controls.Add(unitsLabel);
            // Raises this control's own ValueChanged, with this control as the sender, whenever
            // the inner box changes. Changes caused by clamping in the Value setter count too.
            upDown.ValueChanged += (sender, e) => ValueChanged?.Invoke(this, e);
        }

        public event EventHandler ValueChanged;

        public ThermoCoupleInputType InputType { get; set; }

        public TCLoggerTemperatureUnits DisplayUnits
        {
            get { return displayUnits; }
            // Changing the units does not convert the current value or limits. Set DisplayUnits
            // before setting the limits and the value, because both are converted using the units
            // in force at the time they are set.
            set
            {
                displayUnits = value;
                unitsLabel.Text = value.GetPrintable();
            }
        }

        public TCLoggerTemperature HighLimitCantGoAbove
        {
            get { return highLimitCantGoAbove; }
            set
            {
                highLimitCantGoAbove = value;
                // A null limit restores the 2600 default maximum.
                upDown.Maximum = value == null ? 2600M : value.ToUnits(DisplayUnits).Value;
            }
        }

        public TCLoggerTemperature LowLimitCantGoBelow
        {
            get { return lowLimitCantGoBelow; }
            set
            {
                lowLimitCantGoBelow = value;
                upDown.Minimum = value == null ? -500M : value.ToUnits(DisplayUnits).Value;
            }
        }

        /// <summary>
        /// A value set in other units is shown converted, and held within the limits.
        /// </summary>
        public TCLoggerTemperature Value
        {
            // The number shown is tagged with the current DisplayUnits and InputType, whatever
            // units the value was set in.
            get { return TCLoggerTemperature.Create(upDown.Value, DisplayUnits, InputType); }
            set
            {
                var shown = value.ToUnits(DisplayUnits).Value;
                // NumericUpDown throws when Value falls outside Minimum..Maximum, so the number is
                // clamped first. For example, with limits -10 and 50, a value of 75 shows as 50.
                upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, shown));
            }
        }
    }
}
