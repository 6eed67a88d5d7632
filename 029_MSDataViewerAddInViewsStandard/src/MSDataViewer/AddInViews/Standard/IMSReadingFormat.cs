namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// The document's display units and precision.
    /// </summary>
    public interface IMSReadingFormat
    {
        int NumberOfDecimalPlaces { get; }

        string Units { get; }

        UnitsType UnitsAsEnum { get; }

        string FormatForDisplay(int probeID, decimal reading, bool convert);

        string FormatForDisplay(int probeID, decimal reading, bool convert, bool isOffset);

        /// <summary>
        /// Converts a reading of the given class from °C to the display units
        /// (<paramref name="convertToSelectedUnits"/> true) or back.
        /// </summary>
        decimal ConvertReading(ProbeTypeClass probeTypeClass, decimal reading, bool convertToSelectedUnits);
    }
}
