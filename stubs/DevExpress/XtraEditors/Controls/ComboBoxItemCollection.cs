// Stands in for DevExpress.XtraEditors.Controls.ComboBoxItemCollection (DevExpress WinForms, not served): the items of a ComboBoxEdit, kept in the real WinForms combo box.

using System.Collections;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly ComboBox owner;

        public ComboBoxItemCollection(ComboBox owner)
        {
            this.owner = owner;
        }

        public int Count => owner.Items.Count;

        public int Add(object item) => owner.Items.Add(item);

        public void AddRange(object[] items) => owner.Items.AddRange(items);

        public void Clear() => owner.Items.Clear();

        public void BeginUpdate() => owner.BeginUpdate();

        public void EndUpdate() => owner.EndUpdate();

        public IEnumerator GetEnumerator() => owner.Items.GetEnumerator();
    }
}
