// Stands in for BrightIdeasSoftware.ListViewPrinter (ObjectListView, not served): a PrintDocument that prints
// a details ListView as shown (visible columns in display order, rows by group, cell colours and fonts),
// with a page header, a footer carrying the page number, and the column titles on each page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ListViewPrinter : PrintDocument
    {
        private const float PointsPerUnit = 0.72f;

        private List<object> rows;
        private int nextRow;
        private int pageNumber;

        public ListView ListView { get; set; }

        public string Header { get; set; }

        /// <summary>
        /// "{0}" in it is replaced by the page number.
        /// </summary>
        public string Footer { get; set; }

        public bool AlwaysCenterListHeader { get; set; }

        public bool IsListHeaderOnEachPage { get; set; } = true;

        public Color ListGridColor { get; set; } = Color.DarkGray;

        public BlockFormat HeaderFormat { get; set; } = new BlockFormat { Font = new Font("Segoe UI", 12, FontStyle.Bold) };

        public BlockFormat FooterFormat { get; set; } = new BlockFormat { Font = new Font("Segoe UI", 9, FontStyle.Italic) };

        public BlockFormat ListHeaderFormat { get; set; } = new BlockFormat { Font = new Font("Segoe UI", 9, FontStyle.Bold), BackgroundBrush = Brushes.LightGray };

        public BlockFormat groupHeaderFormat = new BlockFormat { Font = new Font("Segoe UI", 10, FontStyle.Bold) };

        /// <summary>
        /// Shows the list as it will print, in a print preview dialog.
        /// </summary>
        public void PrintPreview()
        {
            using (var dialog = new PrintPreviewDialog())
            {
                dialog.Document = this;
                dialog.UseAntiAlias = true;
                dialog.ShowDialog(ListView?.FindForm());
            }
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            rows = CollectRows();
            nextRow = 0;
            pageNumber = 0;
        }

        /// <summary>
        /// The rows to print: each group's header then its items, in the list's order; a list without
        /// groups gives its items.
        /// </summary>
        private List<object> CollectRows()
        {
            var result = new List<object>();
            if (ListView == null)
                return result;
            var items = ListView.Items.Cast<ListViewItem>().ToList();
            if (ListView.ShowGroups && ListView.Groups.Count > 0)
            {
                foreach (ListViewGroup group in ListView.Groups)
                {
                    var inGroup = items.Where(i => i.Group == group).ToList();
                    if (inGroup.Count == 0)
                        continue;
                    result.Add(group);
                    result.AddRange(inGroup);
                }
                result.AddRange(items.Where(i => i.Group == null));
            }
            else
            {
                result.AddRange(items);
            }
            return result;
        }

        private List<ColumnHeader> VisibleColumns()
        {
            return ListView.Columns.Cast<ColumnHeader>().Where(c => c.Width > 0).OrderBy(c => c.DisplayIndex).ToList();
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            if (rows == null)
                rows = CollectRows();
            pageNumber++;
            var g = e.Graphics;
            // Drawn in points: on the print surface libgdiplus places text in points whatever the page
            // unit. The margins and column widths (hundredths of an inch) are converted.
            g.PageUnit = GraphicsUnit.Point;
            RectangleF bounds = e.MarginBounds;
            bounds = new RectangleF(bounds.X * PointsPerUnit, bounds.Y * PointsPerUnit, bounds.Width * PointsPerUnit, bounds.Height * PointsPerUnit);
            float y = bounds.Top;

            if (!string.IsNullOrEmpty(Header))
            {
                var h = HeaderFormat.CalculateHeight(g);
                HeaderFormat.Draw(g, new RectangleF(bounds.Left, y, bounds.Width, h), Header);
                y += h + 4;
            }

            float footerHeight = string.IsNullOrEmpty(Footer) ? 0 : FooterFormat.CalculateHeight(g);
            float bottom = bounds.Bottom - footerHeight;

            if (ListView != null)
            {
                var columns = VisibleColumns();
                float listWidth = columns.Sum(c => c.Width);
                // a list wider than the page is shrunk to fit it
                float scale = listWidth * PointsPerUnit > bounds.Width ? bounds.Width / listWidth : PointsPerUnit;
                float left = bounds.Left;
                if (AlwaysCenterListHeader && listWidth * scale < bounds.Width)
                    left += (bounds.Width - listWidth * scale) / 2;

                if (pageNumber == 1 || IsListHeaderOnEachPage)
                    y = PrintListHeader(g, columns, left, y, scale);

                while (nextRow < rows.Count)
                {
                    var row = rows[nextRow];
                    float height = row is ListViewGroup ? groupHeaderFormat.CalculateHeight(g) : RowHeight(g, (ListViewItem)row);
                    if (y + height > bottom && y > bounds.Top + 1)
                        break;
                    if (row is ListViewGroup group)
                        groupHeaderFormat.Draw(g, new RectangleF(left, y, listWidth * scale, height), group.Header);
                    else
                        PrintItem(g, (ListViewItem)row, columns, left, y, height, scale);
                    y += height;
                    nextRow++;
                }
            }

            if (!string.IsNullOrEmpty(Footer))
                FooterFormat.Draw(g, new RectangleF(bounds.Left, bounds.Bottom - footerHeight, bounds.Width, footerHeight), string.Format(Footer, pageNumber));

            e.HasMorePages = ListView != null && nextRow < rows.Count;
            if (!e.HasMorePages)
            {
                rows = null;
                nextRow = 0;
                pageNumber = 0;
            }
        }

        private float PrintListHeader(Graphics g, List<ColumnHeader> columns, float left, float y, float scale)
        {
            var height = ListHeaderFormat.CalculateHeight(g);
            float x = left;
            foreach (var column in columns)
            {
                var r = new RectangleF(x, y, column.Width * scale, height);
                ListHeaderFormat.Draw(g, r, column.Text);
                x += r.Width;
            }
            return y + height;
        }

        private float RowHeight(Graphics g, ListViewItem item)
        {
            float height = 0;
            foreach (ListViewItem.ListViewSubItem sub in item.SubItems)
                height = Math.Max(height, (sub.Font ?? ListView.Font).GetHeight(g));
            return height + 4;
        }

        private void PrintItem(Graphics g, ListViewItem item, List<ColumnHeader> columns, float left, float y, float height, float scale)
        {
            float x = left;
            foreach (var column in columns)
            {
                var r = new RectangleF(x, y, column.Width * scale, height);
                var sub = column.Index < item.SubItems.Count ? item.SubItems[column.Index] : null;
                var back = item.UseItemStyleForSubItems || sub == null ? item.BackColor : sub.BackColor;
                var fore = item.UseItemStyleForSubItems || sub == null ? item.ForeColor : sub.ForeColor;
                var font = (item.UseItemStyleForSubItems || sub == null ? item.Font : sub.Font) ?? ListView.Font;
                using (var brush = new SolidBrush(back))
                    g.FillRectangle(brush, r);
                var alignment = column.TextAlign == HorizontalAlignment.Center ? StringAlignment.Center
                    : column.TextAlign == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Near;
                using (var brush = new SolidBrush(fore))
                using (var format = new StringFormat { Alignment = alignment, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                    g.DrawString(column.Index == 0 ? item.Text : sub?.Text ?? string.Empty, font, brush, r, format);
                using (var pen = new Pen(ListGridColor))
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                x += r.Width;
            }
        }
    }
}
