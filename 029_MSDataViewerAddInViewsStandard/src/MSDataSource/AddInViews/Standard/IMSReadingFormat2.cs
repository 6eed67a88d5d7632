namespace MSDataSource.AddInViews.Standard
{
    /// <summary>
    /// Adds formatting of offsets by probe id.
    /// </summary>
    public interface IMSReadingFormat2 : IMSReadingFormat
    {
        string FormatForDisplay(int probeID, decimal reading, bool convert, bool isOffset);
    }
}
