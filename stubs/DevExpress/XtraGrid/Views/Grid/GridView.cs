// Stands in for DevExpress.XtraGrid.Views.Grid.GridView (DevExpress WinForms, not served).
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView : ColumnView
    {
        public int DetailHeight { get; set; }

        public int FixedLineWidth { get; set; }

        public ScrollVisibility VertScrollVisibility { get; set; }

        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();

        public GridOptionsSelection OptionsSelection { get; }

        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public GridView()
        {
            OptionsSelection = new GridOptionsSelection(this);
        }
    }

    public class GridOptionsCustomization
    {
        public bool AllowFilter { get; set; }
    }

    /// <summary>Several rows may be selected at once when MultiSelect is on.</summary>
    public class GridOptionsSelection
    {
        private readonly GridView view;
        private bool multiSelect;

        internal GridOptionsSelection(GridView view)
        {
            this.view = view;
        }

        public bool MultiSelect
        {
            get => multiSelect;
            set
            {
                multiSelect = value;
                // Set before GridControl is assigned, this never reaches the grid; in DevExpress
                // the setting takes effect once the view is attached.
                if (view.GridControl != null)
                    view.GridControl.MultiSelect = value;
            }
        }
    }

    public class GridOptionsView
    {
        public bool ShowGroupPanel { get; set; }
    }
}
