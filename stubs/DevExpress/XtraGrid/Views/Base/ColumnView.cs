// Stands in for DevExpress.XtraGrid.Views.Base.ColumnView (DevExpress WinForms, not served): a view of columns
// over the grid's rows; selection and deletion act on the grid's selected rows.
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    public class ColumnView : BaseView
    {
        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        /// <summary>The indexes of the selected rows.</summary>
        public int[] GetSelectedRows()
        {
            if (GridControl == null)
                return new int[0];
            return GridControl.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();
        }

        /// <summary>Removes the selected rows from the data source.</summary>
        public void DeleteSelectedRows()
        {
            if (GridControl == null)
                return;
            foreach (var row in GridControl.SelectedRows.Cast<DataGridViewRow>().ToList())
            {
                if (row.DataBoundItem is DataRowView view)
                    view.Row.Delete();
                else if (!row.IsNewRow && GridControl.DataSource == null)
                    GridControl.Rows.Remove(row);
            }
            (GridControl.DataSource as DataTable)?.AcceptChanges();
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        public void AddRange(GridColumn[] columns)
        {
            foreach (var column in columns)
                Add(column);
        }
    }
}
