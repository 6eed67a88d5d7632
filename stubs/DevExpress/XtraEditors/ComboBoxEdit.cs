// Stands in for DevExpress.XtraEditors.ComboBoxEdit (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class ComboBoxEdit : System.Windows.Forms.ComboBox
    {
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox properties;

        public DevExpress.XtraEditors.Repository.RepositoryItemComboBox Properties => properties ?? (properties = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox(this));
    }
}
