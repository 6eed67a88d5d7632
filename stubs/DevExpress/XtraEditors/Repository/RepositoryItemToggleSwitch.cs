// Stands in for DevExpress.XtraEditors.Repository.RepositoryItemToggleSwitch (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemToggleSwitch : RepositoryItem
    {
        private readonly CheckBox owner;
        private string offText = "Off";
        private string onText = "On";

        public RepositoryItemToggleSwitch(CheckBox owner)
        {
            this.owner = owner;
            owner.Text = offText;
        }

        public string OffText
        {
            get { return offText; }
            set
            {
                offText = value;
                if (!owner.Checked) owner.Text = value;
            }
        }

        public string OnText
        {
            get { return onText; }
            set
            {
                onText = value;
                if (owner.Checked) owner.Text = value;
            }
        }
    }
}
