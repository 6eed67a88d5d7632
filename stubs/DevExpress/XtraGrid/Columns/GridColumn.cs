// Stands in for DevExpress.XtraGrid.Columns.GridColumn (DevExpress WinForms, not served).
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        public string FieldName { get; set; }

        public int MinWidth { get; set; }

        public string Name { get; set; }

        public string Caption { get; set; }

        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
    }

    /// <summary>
    /// Bools start false here; DevExpress defaults AllowEdit, AllowFocus, AllowMove and AllowSize
    /// to true.
    /// </summary>
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; }
        public bool AllowFocus { get; set; }
        public DefaultBoolean AllowGroup { get; set; }
        public bool AllowIncrementalSearch { get; set; }
        public DefaultBoolean AllowMerge { get; set; }
        public bool AllowMove { get; set; }
        public bool AllowShowHide { get; set; }
        public bool AllowSize { get; set; }
        public DefaultBoolean AllowSort { get; set; }
        public bool FixedWidth { get; set; }
    }
}
