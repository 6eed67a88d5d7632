using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DataViewers.ActiveInstruments
{
    /// <summary>
    /// A details list whose columns can be hidden (width 0) and shown again, that reports
    /// right-clicks on its column headers, and whose rows can be made taller.
    /// </summary>
    internal class ListView2 : ListView
    {
        private const int WM_CONTEXTMENU = 0x007B;

        private readonly HashSet<ColumnHeader> hidden = new HashSet<ColumnHeader>();

        public class ColumnClickEventArgs2 : EventArgs
        {
            public ColumnClickEventArgs2(int column)
            {
                Column = column;
            }

            /// <summary>
            /// Index in <see cref="ListView.Columns"/>, or -1 when no column is under the mouse.
            /// </summary>
            public int Column { get; }
        }

        public event EventHandler<ColumnClickEventArgs2> ColumnRightClick;

        public ListView2()
        {
            DoubleBuffered = true;
        }

        public void SetRowHeight(int height)
        {
            SmallImageList = new ImageList { ImageSize = new Size(1, height) };
        }

        public void HideColumn(ColumnHeader column)
        {
            hidden.Add(column);
            column.Width = 0;
        }

        public void ShowColumn(ColumnHeader column)
        {
            hidden.Remove(column);
        }

        public bool IsHidden(ColumnHeader column)
        {
            return hidden.Contains(column);
        }

        /// <summary>
        /// The column under a client x position, walking the columns in display order.
        /// </summary>
        public int ColumnAt(int x)
        {
            var left = 0;
            foreach (var column in Columns.Cast<ColumnHeader>().OrderBy(c => c.DisplayIndex))
            {
                if (x >= left && x < left + column.Width)
                {
                    return column.Index;
                }

                left += column.Width;
            }

            return -1;
        }

        protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
        {
            // a hidden column stays at width 0
            if (hidden.Contains(Columns[e.ColumnIndex]))
            {
                e.NewWidth = 0;
                e.Cancel = true;
            }

            base.OnColumnWidthChanging(e);
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawSubItem(e);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_CONTEXTMENU)
            {
                var position = PointToClient(Cursor.Position);
                if (View == View.Details && position.Y >= 0 && position.Y < Font.Height + 8)
                {
                    ColumnRightClick?.Invoke(this, new ColumnClickEventArgs2(ColumnAt(position.X)));
                    return;
                }
            }

            base.WndProc(ref m);
        }
    }
}
