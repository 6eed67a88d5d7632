// Stands in for DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

using System.Windows.Forms;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckBox owner;

        public RepositoryItemCheckEdit(CheckBox owner)
        {
            this.owner = owner;
        }

        private DevExpress.Utils.AppearanceObject appearance;

        public DevExpress.Utils.AppearanceObject Appearance => appearance ?? (appearance = new DevExpress.Utils.AppearanceObject(owner));

        /// <summary>A plain check box has one look in every state; these settings go to a look of their own.</summary>
        public DevExpress.Utils.AppearanceObject AppearanceDisabled { get; } = new DevExpress.Utils.AppearanceObject(new CheckBox());

        public DevExpress.Utils.AppearanceObject AppearanceFocused { get; } = new DevExpress.Utils.AppearanceObject(new CheckBox());

        public DevExpress.Utils.AppearanceObject AppearanceReadOnly { get; } = new DevExpress.Utils.AppearanceObject(new CheckBox());

        public string Caption
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }
    }
}
