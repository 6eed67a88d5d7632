// Stands in for BrightIdeasSoftware.BlockFormat (ObjectListView, not served): font, colours and borders of a
// printed block (page header/footer, group header), and drawing a text in it.
using System.Drawing;

namespace BrightIdeasSoftware
{
    public class BlockFormat
    {
        private readonly Pen[] borderPens = new Pen[4];

        public Font Font { get; set; } = new Font("Segoe UI", 9);

        public Color TextColor { get; set; } = Color.Black;

        public Brush BackgroundBrush { get; set; }

        public float TopBorderWidth
        {
            get { return BorderWidth(Sides.Top); }
            set { SetBorderWidth(Sides.Top, value); }
        }

        public float BottomBorderWidth
        {
            get { return BorderWidth(Sides.Bottom); }
            set { SetBorderWidth(Sides.Bottom, value); }
        }

        public void SetBorderPen(Sides side, Pen pen)
        {
            if (side == Sides.All)
            {
                for (int i = 0; i < borderPens.Length; i++)
                    borderPens[i] = pen;
            }
            else
            {
                borderPens[(int)side] = pen;
            }
        }

        public Pen GetBorderPen(Sides side)
        {
            return borderPens[(int)side];
        }

        private float BorderWidth(Sides side)
        {
            return borderPens[(int)side] == null ? 0 : borderPens[(int)side].Width;
        }

        private void SetBorderWidth(Sides side, float width)
        {
            var pen = borderPens[(int)side];
            borderPens[(int)side] = width <= 0 ? null : new Pen(pen == null ? Color.Black : pen.Color, width);
        }

        /// <summary>
        /// The height of one line of this block.
        /// </summary>
        public float CalculateHeight(Graphics g)
        {
            return Font.GetHeight(g) + 4 + TopBorderWidth + BottomBorderWidth;
        }

        /// <summary>
        /// Draws the block: background, the texts (left, centre, right parts split by tabs), borders.
        /// </summary>
        public void Draw(Graphics g, RectangleF r, string text)
        {
            if (BackgroundBrush != null)
                g.FillRectangle(BackgroundBrush, r);
            var parts = (text ?? string.Empty).Split('\t');
            var alignments = new[] { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far };
            using (var brush = new SolidBrush(TextColor))
            {
                for (int i = 0; i < parts.Length && i < 3; i++)
                {
                    using (var format = new StringFormat { Alignment = alignments[i], LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                        g.DrawString(parts[i], Font, brush, r, format);
                }
            }
            DrawBorder(g, Sides.Left, r.Left, r.Top, r.Left, r.Bottom);
            DrawBorder(g, Sides.Top, r.Left, r.Top, r.Right, r.Top);
            DrawBorder(g, Sides.Right, r.Right, r.Top, r.Right, r.Bottom);
            DrawBorder(g, Sides.Bottom, r.Left, r.Bottom, r.Right, r.Bottom);
        }

        private void DrawBorder(Graphics g, Sides side, float x1, float y1, float x2, float y2)
        {
            var pen = borderPens[(int)side];
            if (pen != null && pen.Color.A != 0)
                g.DrawLine(pen, x1, y1, x2, y2);
        }
    }
}
