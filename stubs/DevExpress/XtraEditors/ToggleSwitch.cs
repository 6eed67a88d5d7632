// Stands in for DevExpress.XtraEditors.ToggleSwitch (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.
using System;

namespace DevExpress.XtraEditors
{
    public class ToggleSwitch : System.Windows.Forms.CheckBox
    {
        private DevExpress.XtraEditors.Repository.RepositoryItemToggleSwitch properties;

        public ToggleSwitch()
        {
            // Drawn as a pressed or raised button showing the On or Off text, not as the sliding
            // switch that DevExpress draws.
            Appearance = System.Windows.Forms.Appearance.Button;
            CheckedChanged += (s, e) =>
            {
                Text = Checked ? Properties.OnText : Properties.OffText;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
                Toggled?.Invoke(this, EventArgs.Empty);
            };
        }

        public DevExpress.XtraEditors.Repository.RepositoryItemToggleSwitch Properties => properties ?? (properties = new DevExpress.XtraEditors.Repository.RepositoryItemToggleSwitch(this));

        public object EditValue
        {
            get { return Checked; }
            set { Checked = value is bool b && b; }
        }

        public bool IsOn
        {
            get { return Checked; }
            set { Checked = value; }
        }

        public event EventHandler EditValueChanged;

        public event EventHandler Toggled;
    }
}
