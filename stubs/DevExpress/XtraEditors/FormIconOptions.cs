// Stands in for DevExpress.XtraEditors.FormIconOptions (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class FormIconOptions
    {
        private readonly Form owner;

        public FormIconOptions(Form owner)
        {
            this.owner = owner;
        }

        public bool ShowIcon
        {
            get { return owner.ShowIcon; }
            set { owner.ShowIcon = value; }
        }
    }
}
