// Stands in for DevExpress.XtraGrid.GridControl (DevExpress WinForms, not served): a DataGridView showing its data source.
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        public GridControl()
        {
            AllowUserToAddRows = false;
            ReadOnly = true;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        public ControlNavigator EmbeddedNavigator { get; } = new ControlNavigator();

        public BaseView MainView { get; set; }

        public ViewCollection ViewCollection { get; } = new ViewCollection();
    }

    /// <summary>The grid's navigator bar; only its spacing is set.</summary>
    public class ControlNavigator
    {
        public Padding Margin { get; set; }
    }

    public class ViewCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (var view in views)
                Add(view);
        }
    }
}
