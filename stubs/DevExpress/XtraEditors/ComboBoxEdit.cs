// Stands in for DevExpress.XtraEditors.ComboBoxEdit (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class ComboBoxEdit : System.Windows.Forms.ComboBox
    {
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox properties;

        public DevExpress.XtraEditors.Repository.RepositoryItemComboBox Properties => properties ?? (properties = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox(this));

        /// <summary>Typed text changes the edit value as a chosen item does, so it raises SelectedValueChanged too.</summary>
        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            if (SelectedIndex == -1)
            {
                OnSelectedValueChanged(e);
            }
        }
    }
}
