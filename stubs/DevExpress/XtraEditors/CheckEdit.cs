// Stands in for DevExpress.XtraEditors.CheckEdit (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class CheckEdit : System.Windows.Forms.CheckBox
    {
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit properties;

        public DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit Properties => properties ?? (properties = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit(this));

        public CheckEdit()
        {
            AutoCheck = false;
        }

        /// <summary>As DevExpress raises them: Click first, then the check changes (CheckedChanged).</summary>
        protected override void OnClick(System.EventArgs e)
        {
            base.OnClick(e);
            Checked = !Checked;
        }

        public object EditValue
        {
            get { return Checked; }
            set { Checked = value is bool b && b; }
        }
    }
}
