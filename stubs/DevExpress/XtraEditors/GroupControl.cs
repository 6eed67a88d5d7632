// Stands in for DevExpress.XtraEditors.GroupControl (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class GroupControl : System.Windows.Forms.GroupBox, System.ComponentModel.ISupportInitialize
    {
        private DevExpress.Utils.AppearanceObject appearance;

        public DevExpress.Utils.AppearanceObject Appearance => appearance ?? (appearance = new DevExpress.Utils.AppearanceObject(this));

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
