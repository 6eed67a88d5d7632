namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// Shows a proxy row to a display; column values are read through the row.
    /// </summary>
    public class RowDisplayWrapper
    {
        private readonly DataTableProxyRow row;

        public RowDisplayWrapper(DataTableProxyRow row)
        {
            this.row = row;
        }

        public object this[int index]
        {
            get { return row[index]; }
        }
    }
}
