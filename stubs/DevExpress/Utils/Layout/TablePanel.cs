// Stands in for DevExpress.Utils.Layout.TablePanel (DevExpress WinForms, not served): a TableLayoutPanel whose
// Columns and Rows lists are turned into column and row styles.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils.Layout
{
    public class TablePanel : TableLayoutPanel, ISupportInitialize
    {
        public TablePanel()
        {
            Columns = new TablePanelEntityCollection<TablePanelColumn>(this);
            Rows = new TablePanelEntityCollection<TablePanelRow>(this);
        }

        public TablePanelEntityCollection<TablePanelColumn> Columns { get; }

        public TablePanelEntityCollection<TablePanelRow> Rows { get; }

        public bool UseSkinIndents { get; set; }

        private AppearanceObject appearance;

        public AppearanceObject Appearance => appearance ?? (appearance = new AppearanceObject(this));

        private readonly Dictionary<Control, int> columnSpans = new Dictionary<Control, int>();

        private readonly HashSet<Control> displaced = new HashSet<Control>();

        public new void SetColumn(Control control, int column)
        {
            base.SetColumn(control, column);
            ApplyColumnSpan(control);
        }

        /// <summary>
        /// A span reaching past the last column ends at it, as the panel lays it out (a WinForms
        /// table would instead drop its whole layout).
        /// </summary>
        public new void SetColumnSpan(Control control, int value)
        {
            columnSpans[control] = value;
            ApplyColumnSpan(control);
        }

        private void ApplyColumnSpan(Control control)
        {
            if (columnSpans.TryGetValue(control, out int span))
            {
                int room = System.Math.Max(1, Columns.Count - System.Math.Max(0, GetColumn(control)));
                base.SetColumnSpan(control, System.Math.Max(1, System.Math.Min(span, room)));
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            ApplyStyles();
        }

        /// <summary>
        /// DevExpress lets controls share a cell (a progress panel over a list); a WinForms table moves
        /// the later one to a free cell, so after layout it is put back over the cell it was given.
        /// A control that sizes itself and is anchored to the right only keeps its width where its cell is
        /// narrower (a WinForms table cuts it to the cell), growing to the left.
        /// A control put back takes no room in the free cell the table gave it (an auto-sized row there
        /// would grow to its height).
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            foreach (var control in displaced)
                control.Size = System.Drawing.Size.Empty;
            base.OnLayout(levent);
            int[] widths = GetColumnWidths(), heights = GetRowHeights();
            foreach (Control control in Controls)
            {
                bool right = (control.Anchor & (AnchorStyles.Left | AnchorStyles.Right)) == AnchorStyles.Right;
                int width = right && control.AutoSize && control.Dock == DockStyle.None ? control.GetPreferredSize(System.Drawing.Size.Empty).Width : 0;
                if (width > control.Width)
                    control.Bounds = new System.Drawing.Rectangle(control.Right - width, control.Top, width, control.Height);
                int column = GetColumn(control), row = GetRow(control);
                var actual = GetPositionFromControl(control);
                if (column < 0 || row < 0 || column >= widths.Length || row >= heights.Length || (actual.Column == column && actual.Row == row))
                {
                    displaced.Remove(control);
                    continue;
                }
                displaced.Add(control);
                var cell = new System.Drawing.Rectangle(Sum(widths, column), Sum(heights, row), widths[column], heights[row]);
                control.Bounds = control.Dock == DockStyle.Fill ? cell : new System.Drawing.Rectangle(cell.Location, control.Size);
            }
        }

        private static int Sum(int[] sizes, int count)
        {
            int sum = 0;
            for (int i = 0; i < count; i++)
                sum += sizes[i];
            return sum;
        }

        /// <summary>Rebuilds the WinForms styles from the Columns and Rows lists.</summary>
        internal void ApplyStyles()
        {
            ColumnStyles.Clear();
            foreach (var column in Columns)
                ColumnStyles.Add(column.ToStyle());
            RowStyles.Clear();
            foreach (var row in Rows)
                RowStyles.Add(row.ToStyle());
            ColumnCount = System.Math.Max(1, Columns.Count);
            RowCount = System.Math.Max(1, Rows.Count);
            foreach (var control in new List<Control>(columnSpans.Keys))
                ApplyColumnSpan(control);
        }
    }
}
