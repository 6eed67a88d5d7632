// Stands in for DevExpress.XtraEditors.Repository.RepositoryItemComboBox (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemComboBox : RepositoryItem
    {
        private readonly ComboBox owner;

        public RepositoryItemComboBox(ComboBox owner)
        {
            this.owner = owner;
        }

        private ComboBoxItemCollection items;

        public ComboBoxItemCollection Items => items ?? (items = new ComboBoxItemCollection(owner));

        /// <summary>
        /// Without a text editor the box only offers its list.
        /// </summary>
        public TextEditStyles TextEditStyle
        {
            get { return owner.DropDownStyle == ComboBoxStyle.DropDownList ? TextEditStyles.HideTextEditor : TextEditStyles.Standard; }
            set { owner.DropDownStyle = value == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList; }
        }
    }
}
