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

        private System.Drawing.Size designSize;

        /// <summary>The size the designer gives it, kept for EndInit (a docked panel is resized before).</summary>
        public new System.Drawing.Size Size
        {
            get => base.Size;
            set => base.Size = designSize = value;
        }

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

        /// <summary>
        /// A control given no cell lies in the cell its designer Location is in, at the panel's designer size (a
        /// WinForms table would flow it into the next free cell).
        /// </summary>
        public void EndInit()
        {
            ApplyStyles();
            foreach (Control control in Controls)
            {
                if (GetColumn(control) < 0)
                    SetColumn(control, CellAt(Columns, designSize.Width, control.Left));
                if (GetRow(control) < 0)
                    SetRow(control, CellAt(Rows, designSize.Height, control.Top));
            }
        }

        /// <summary>The column or row a position lies in: absolute sizes first, relative ones share the rest in whole pixels.</summary>
        private static int CellAt<T>(IList<T> entities, int length, int position) where T : TablePanelEntity
        {
            float absolute = 0, relative = 0, end = 0;
            foreach (var entity in entities)
                if (entity.Style == TablePanelEntityStyle.Absolute)
                    absolute += entity.Extent;
                else if (entity.Style == TablePanelEntityStyle.Relative)
                    relative += entity.Extent;
            for (int i = 0; i < entities.Count; i++)
            {
                var entity = entities[i];
                end += entity.Style == TablePanelEntityStyle.Absolute ? entity.Extent
                    : entity.Style == TablePanelEntityStyle.Relative ? (int)((length - absolute) * entity.Extent / relative) : 0;
                if (position < end)
                    return i;
            }
            return System.Math.Max(0, entities.Count - 1);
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
