// Stands in for DevExpress.Utils.Layout.TablePanelColumn (DevExpress WinForms, not served).
using System.Windows.Forms;

namespace DevExpress.Utils.Layout
{
    public class TablePanelColumn : TablePanelEntity
    {
        public TablePanelColumn() : base(TablePanelEntityStyle.Relative, 1F)
        {
        }

        public TablePanelColumn(TablePanelEntityStyle style, float width) : base(style, width)
        {
        }

        public float Width
        {
            get => Size;
            set => Size = value;
        }

        internal ColumnStyle ToStyle()
        {
            return new ColumnStyle(SizeType, Visible ? Width : 0);
        }
    }
}
