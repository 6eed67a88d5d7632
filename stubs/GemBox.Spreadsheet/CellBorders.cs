// Stands in for GemBox.Spreadsheet.CellBorders: records the edges set by SetBorders.
using System.Drawing;

namespace GemBox.Spreadsheet
{
    public sealed class CellBorders
    {
        public MultipleBorders Edges { get; private set; }
        public LineStyle LineStyle { get; private set; }
        public Color Color { get; private set; }

        /// <summary>
        /// One colour and line style are kept for all edges, whichever call came last, unlike
        /// GemBox, which keeps them for each edge.
        /// </summary>
        public void SetBorders(MultipleBorders multipleBorders, Color lineColor, LineStyle lineStyle)
        {
            Edges |= multipleBorders;
            Color = lineColor;
            LineStyle = lineStyle;
        }
    }
}
