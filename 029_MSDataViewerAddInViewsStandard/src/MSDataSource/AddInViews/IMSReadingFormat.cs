namespace MSDataSource.AddInViews
{
    /// <summary>
    /// The host's display format: units, decimal places and conversion from degrees C.
    /// </summary>
    public interface IMSReadingFormat
    {
        int NumberOfDecimalPlaces { get; }

        string Units { get; }

        UnitsType UnitsAsEnum { get; }

        decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits);

        decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits, bool isOffset);

        string FormatForDisplay(int probeID, decimal reading, bool convert);

        string FormatForDisplay(string serialNo, decimal reading, bool convert, bool isOffset);
    }
}
