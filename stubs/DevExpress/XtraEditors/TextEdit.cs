// Stands in for DevExpress.XtraEditors.TextEdit (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class TextEdit : System.Windows.Forms.TextBox
    {
        /// <summary>Raised when the text changes.</summary>
        public event System.EventHandler EditValueChanged
        {
            add { TextChanged += value; }
            remove { TextChanged -= value; }
        }

        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit properties;

        public DevExpress.XtraEditors.Repository.RepositoryItemTextEdit Properties => properties ?? (properties = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit(this));
    }
}
