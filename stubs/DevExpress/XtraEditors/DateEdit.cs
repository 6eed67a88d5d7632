// Stands in for DevExpress.XtraEditors.DateEdit (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class DateEdit : System.Windows.Forms.DateTimePicker
    {
        private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit properties;

        public DateEdit()
        {
            ValueChanged += (sender, e) => DateTimeChanged?.Invoke(this, e);
        }

        public DevExpress.XtraEditors.Repository.RepositoryItemDateEdit Properties => properties ?? (properties = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit(this));

        public event System.EventHandler DateTimeChanged;

        /// <summary>A date typed outside MinValue/MaxValue is brought within them, as DevExpress does.</summary>
        protected override void OnValueChanged(System.EventArgs eventargs)
        {
            var kept = Properties.KeepInRange(Value);
            if (kept != Value)
                Value = kept;
            else
                base.OnValueChanged(eventargs);
        }

        public System.DateTime DateTime
        {
            get { return Value; }
            set { Value = value; }
        }

        public object EditValue
        {
            get { return Value; }
            set { if (value is System.DateTime d) Value = d; }
        }
    }
}
