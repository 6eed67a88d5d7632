using System;
using System.Windows;
using System.Windows.Documents;

namespace DataWindowX
{
    /// <summary>
    /// Pages of a data window for printing: each page is a <see cref="PageElement"/> showing the rows
    /// that fit its height and the columns that fit its width. Row blocks go down the log; within each
    /// row block the columns that did not fit follow on further pages.
    /// </summary>
    internal class RevisedDataWindowPaginator : DocumentPaginator
    {
        private readonly RevisedDataWindowBackingObject backer;
        private readonly RevisedDataWindow2 window;
        private Size pageSize;

        public RevisedDataWindowPaginator(RevisedDataWindowBackingObject backer, RevisedDataWindow2 window, Size pageSize)
        {
            this.backer = backer;
            this.window = window;
            this.pageSize = pageSize;
        }

        /// <summary>Data rows on a page: the rows PageElement lays out, less its header row.</summary>
        internal int RowsPerPage => Math.Max(1, (int)(pageSize.Height / 20.0) - 8 - 1);

        /// <summary>Reading columns on a page, counted as PageElement adds them (120 each, beside the date column).</summary>
        internal int ColumnsPerPage
        {
            get
            {
                var width = 120;
                var columns = 0;
                do {
                    columns++;
                    width += 120;
                } while (width <= pageSize.Width - 200);
                return columns;
            }
        }

        internal int ColumnPages => Math.Max(1, (window.MainReadings.Children.Count + ColumnsPerPage - 1) / ColumnsPerPage);

        internal int RowPages => Math.Max(1, (backer.Count + RowsPerPage - 1) / RowsPerPage);

        public override DocumentPage GetPage(int pageNumber)
        {
            var columnPages = ColumnPages;
            // PageElement reads the cells through the backer, whose Position is the first data row shown.
            backer.Position = (pageNumber / columnPages) * RowsPerPage;
            var element = new PageElement(backer.Position, backer, window, pageSize, pageNumber, PageCount, (pageNumber % columnPages) * ColumnsPerPage);
            element.Measure(pageSize);
            element.Arrange(new Rect(pageSize));
            element.UpdateLayout();
            return new DocumentPage(element, pageSize, new Rect(pageSize), new Rect(pageSize));
        }

        public override bool IsPageCountValid => true;

        public override int PageCount => RowPages * ColumnPages;

        public override Size PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        public override IDocumentPaginatorSource Source => null;
    }
}
