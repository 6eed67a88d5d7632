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
    }
}
