/*
 * Builds a modal dialog with a drop-down of every non-null entry in DefaultsManager.Items, read
 * once at construction. OK stays disabled until an entry is selected. Pressing OK stores the
 * selection in Result and closes with OK; Cancel closes and leaves Result null.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// Lists the named defaults kept under the add-in's Defaults registry key (DefaultsManager).
    /// With OK, Result holds the defaults chosen.
    /// </summary>
    internal class ChooseDefaultToUseDialog : XtraForm
    {
        /// <summary>
        /// The field is internal rather than private, so code in this assembly and in assemblies
        /// granted its internals can reach the list.
        /// </summary>
        internal readonly ComboBox DefaultsList;
        private readonly Button _okButton;

        public ChooseDefaultToUseDialog()
        {
            Text = "Initialise with Defaults";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(320, 90);

            var prompt = new Label { Text = "Choose the defaults to initialise the instrument with:", Location = new Point(12, 9), Size = new Size(296, 20) };
            // DropDownList allows picking listed entries only, never typing text, so SelectedItem
            // is always either a listed wrapper or null.
            DefaultsList = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 30), Size = new Size(296, 21) };
            foreach (var wrapper in DefaultsManager.Items)
            {
                if (wrapper != null)
                {
                    DefaultsList.Items.Add(wrapper);
                }
            }
            _okButton = new Button { Text = "OK", Location = new Point(152, 60), Size = new Size(75, 23), Enabled = false };
            var cancelButton = new Button { Text = "Cancel", Location = new Point(233, 60), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };
            DefaultsList.SelectedIndexChanged += (s, e) => _okButton.Enabled = DefaultsList.SelectedItem != null;
            _okButton.Click += (s, e) =>
            {
                // The 'as' cast yields null when the chosen item does not implement
                // ILoggerSettings, and the dialog still closes with OK in that case.
                Result = DefaultsList.SelectedItem as ILoggerSettings;
                DialogResult = DialogResult.OK;
            };
            Controls.AddRange(new Control[] { prompt, DefaultsList, _okButton, cancelButton });
            // Enter reaches the OK handler through PerformClick, which does nothing while the
            // button is disabled. Enter therefore has no effect until an entry is chosen.
            AcceptButton = _okButton;
            CancelButton = cancelButton;
        }

        /// <summary>The defaults chosen; set when the dialog closes with OK.</summary>
        public ILoggerSettings Result { get; private set; }
    }
}
