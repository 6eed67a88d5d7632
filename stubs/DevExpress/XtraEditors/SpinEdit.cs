// Stands in for DevExpress.XtraEditors.SpinEdit (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class SpinEdit : System.Windows.Forms.NumericUpDown
    {
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit properties;

        public SpinEdit()
        {
            // No limits until MinValue and MaxValue are set, as in the editor it stands for.
            Minimum = -1000000000M;
            Maximum = 1000000000M;
            ValueChanged += (sender, e) => EditValueChanged?.Invoke(this, e);
        }

        public DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit Properties => properties ?? (properties = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit(this));

        public event System.EventHandler EditValueChanged;

        public object EditValue
        {
            get { return Value; }
            set { Value = System.Convert.ToDecimal(value); }
        }

        /// <summary>
        /// Shows the value in the display format when one is set ("n2" shows 0.95), else as the up-down does.
        /// </summary>
        protected override void UpdateEditText()
        {
            string format = Properties.DisplayFormat.FormatString;
            if (string.IsNullOrEmpty(format))
            {
                base.UpdateEditText();
                return;
            }

            if (UserEdit)
                ParseEditText();
            ChangingText = true;
            // A whole value is formatted as an integer, so that integer formats ("D") show it too.
            Text = Value == decimal.Truncate(Value)
                ? decimal.ToInt64(Value).ToString(format, System.Globalization.CultureInfo.CurrentCulture)
                : Value.ToString(format, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The display format is set after the value's first display, so the text is made again once shown.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            UpdateEditText();
        }
    }
}
