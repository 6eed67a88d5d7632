/*
 * Shows a dialog that lists "Factory Default" followed by each stored default, with the first
 * entry selected. After the dialog closes, SelectedDefault returns the stored settings that were
 * chosen, or builds factory defaults from the units and input type passed in.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// Asks which defaults to initialise a logger with: the factory defaults for its type, or one
    /// of the stored defaults.
    /// </summary>
    internal class SelectDefaultToUse : XtraForm
    {
        private const string FactoryDefault = "Factory Default";
        private readonly TCLoggerTemperatureUnits units;
        private readonly ThermoCoupleInputType inputType;
        /// <summary>
        /// Dock Fill combined with adding the list first means the list fills the space left above
        /// the bottom-docked button panel.
        /// </summary>
        private readonly ListBox defaults = new ListBox { Dock = DockStyle.Fill };

        public SelectDefaultToUse(TCLoggerTemperatureUnits units, ThermoCoupleInputType inputType)
        {
            this.units = units;
            this.inputType = inputType;
            Text = "Initialise with defaults";
            StartPosition = FormStartPosition.CenterParent;
            // With RightToLeft flow, Cancel (added first) sits at the right edge and OK sits to
            // its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(defaults);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            defaults.Items.Add(FactoryDefault);
            foreach (var stored in DefaultsManager.DefaultSettings)
            {
                defaults.Items.Add(stored);
            }
            // Preselects "Factory Default", so pressing OK without changing the selection gives
            // the factory defaults.
            defaults.SelectedIndex = 0;
        }

        internal ListBox Defaults => defaults;

        /// <summary>
        /// The "Factory Default" string is not a StoredLoggerSettings, so the "as" yields null and
        /// factory defaults are built. The same happens when nothing is selected.
        /// </summary>
        public ILoggerSettings SelectedDefault => defaults.SelectedItem as StoredLoggerSettings ?? DefaultsManager.GetFactoryDefaults(units, inputType);
    }
}
