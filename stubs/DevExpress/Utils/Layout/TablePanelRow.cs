// Stands in for DevExpress.Utils.Layout.TablePanelRow (DevExpress WinForms, not served).
using System.Windows.Forms;

namespace DevExpress.Utils.Layout
{
    public class TablePanelRow : TablePanelEntity
    {
        public TablePanelRow() : base(TablePanelEntityStyle.Relative, 1F)
        {
        }

        public TablePanelRow(TablePanelEntityStyle style, float height) : base(style, height)
        {
        }

        public float Height
        {
            get => Size;
            set => Size = value;
        }

        internal RowStyle ToStyle()
        {
            return new RowStyle(SizeType, Visible ? Height : 0);
        }
    }
}
