// Stands in for DevExpress.Utils.Layout's column and row collections (DevExpress WinForms, not served).
using System.Collections.ObjectModel;

namespace DevExpress.Utils.Layout
{
    public class TablePanelEntityCollection<T> : Collection<T> where T : TablePanelEntity
    {
        private readonly TablePanel owner;

        internal TablePanelEntityCollection(TablePanel owner)
        {
            this.owner = owner;
        }

        public void AddRange(T[] items)
        {
            foreach (var item in items)
                Add(item);
        }

        /// <summary>
        /// Only adding re-lays the panel here; DevExpress re-lays on removal too.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
            owner.ApplyStyles();
        }
    }
}
