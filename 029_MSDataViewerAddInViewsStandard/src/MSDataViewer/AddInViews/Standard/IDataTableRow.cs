namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// One row of a document's readings table: column 0 is the time, the others the probes.
    /// </summary>
    public interface IDataTableRow
    {
        int RowId { get; }

        IDataTableRowValue this[int columnNo] { get; set; }

        IDataTableRowValue this[string name] { get; set; }

        decimal? GetReadingForProbe(int p);

        IDataTableRowValue GetDateTime();
    }
}
