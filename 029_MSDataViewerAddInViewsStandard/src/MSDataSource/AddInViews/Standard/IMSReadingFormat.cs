namespace MSDataSource.AddInViews.Standard
{
    /// <summary>
    /// The host's display format: units and decimal places, and readings formatted for display.
    /// </summary>
    public interface IMSReadingFormat
    {
        int NumberOfDecimalPlaces { get; }

        string Units { get; }

        UnitsType UnitsAsEnum { get; }

        string FormatForDisplay(int probeID, decimal reading, bool convert);
    }
}
