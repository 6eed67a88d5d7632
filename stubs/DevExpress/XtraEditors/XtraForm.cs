// Stands in for DevExpress.XtraEditors.XtraForm (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class XtraForm : System.Windows.Forms.Form
    {
        private FormIconOptions iconOptions;

        public FormIconOptions IconOptions => iconOptions ?? (iconOptions = new FormIconOptions(this));
    }
}
