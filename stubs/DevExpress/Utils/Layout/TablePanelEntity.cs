// Stands in for DevExpress.Utils.Layout.TablePanelEntity (DevExpress WinForms, not served).
using System.Windows.Forms;

namespace DevExpress.Utils.Layout
{
    /// <summary>A column or row: its style and size; a change re-lays the panel.</summary>
    public abstract class TablePanelEntity
    {
        private TablePanelEntityStyle style;
        private float size;

        protected TablePanelEntity(TablePanelEntityStyle style, float size)
        {
            this.style = style;
            this.size = size;
        }

        internal TablePanel Owner { get; set; }

        public TablePanelEntityStyle Style
        {
            get => style;
            set { style = value; Owner?.ApplyStyles(); }
        }

        protected float Size
        {
            get => size;
            set { size = value; Owner?.ApplyStyles(); }
        }

        public bool Visible { get; set; } = true;

        /// <summary>The size it takes: none while hidden.</summary>
        internal float Extent => Visible ? size : 0;

        internal SizeType SizeType
        {
            get
            {
                switch (style)
                {
                    case TablePanelEntityStyle.Absolute: return SizeType.Absolute;
                    case TablePanelEntityStyle.Relative: return SizeType.Percent;
                    default: return SizeType.AutoSize;
                }
            }
        }
    }
}
