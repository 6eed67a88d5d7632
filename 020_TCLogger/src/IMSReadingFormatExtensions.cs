/*
 * Adapts the logger's TCLoggerTemperature and TCLoggerTrim values to the IMSReadingFormat and
 * IMSReadingFormat2 conversion and display methods. Most overloads turn the reading into its
 * ToDegreesC value and forward it, with the other arguments unchanged, to the interface method of
 * the same name, so the reading format implementation keeps all unit and display rules. Overloads
 * differ by probe key (numeric probe ID, ProbeTypeClass or serial number) and by whether an offset
 * flag is passed on.
 */
using TORLANOR.ThermaDataLogger.Thermocouple;
using MSDataSource.AddInViews;

namespace TCLogger
{
    public static class IMSReadingFormatExtensions
    {
        /// <summary>
        /// The ProbeTypeClass key and the convertToSelectedUnits flag go through untouched; only
        /// the reading is reduced to its ToDegreesC value.
        /// </summary>
        public static decimal ConvertReading(this IMSReadingFormat readingFormat, ProbeTypeClass probeID, TCLoggerTemperature reading, bool convertToSelectedUnits)
        {
            return readingFormat.ConvertReading(probeID, reading.ToDegreesC(), convertToSelectedUnits);
        }

        /// <summary>
        /// Forwards the same three values as the overload above, so for equal inputs both return
        /// the same result.
        /// </summary>
        public static decimal ConvertReading(this IMSReadingFormat readingFormat, ProbeTypeClass probeID, TCLoggerTemperature reading, bool convertToSelectedUnits, bool isOffset)
        {
            return readingFormat.ConvertReading(probeID, reading.ToDegreesC(), convertToSelectedUnits);
        }
        public static string FormatForDisplay(this IMSReadingFormat readingFormat, int probeID, TCLoggerTemperature reading, bool convert)
        {
            return readingFormat.FormatForDisplay(probeID, reading.ToDegreesC(), convert);
        }

        /// <summary>
        /// Keyed by serial number rather than probe ID, and passes isOffset through to the
        /// interface.
        /// </summary>
        public static string FormatForDisplay(this IMSReadingFormat readingFormat, string serialNo, TCLoggerTemperature reading, bool convert, bool isOffset)
        {
            return readingFormat.FormatForDisplay(serialNo, reading.ToDegreesC(), convert, isOffset);
        }

        public static string FormatForDisplay(this IMSReadingFormat2 readingFormat, int probeID, TCLoggerTemperature reading, bool convert, bool isOffset)
        {
            return readingFormat.FormatForDisplay(probeID, reading.ToDegreesC(), convert, isOffset);
        }

        public static string FormatForDisplay(this IMSReadingFormat2 readingFormat, int probeID, TCLoggerTrim reading, bool convert, bool isOffset)
        {
            return readingFormat.FormatForDisplay(probeID, reading.ToDegreesC(), convert, isOffset);
        }
        /// <summary>
        /// Unlike the overloads around it, hands reading.Value to the formatter directly, so the
        /// trim's stored value never goes through ToDegreesC.
        /// </summary>
        public static string FormatForDisplayPassThru(this IMSReadingFormat2 readingFormat, int probeID, TCLoggerTrim reading, bool convert, bool isOffset)
        {
            return readingFormat.FormatForDisplay(probeID, reading.Value, convert, isOffset);
        }

        /// <summary>
        /// Calls the four-argument IMSReadingFormat2 method with isOffset always set to true, so
        /// callers of this overload cannot format a trim as a non-offset value.
        /// </summary>
        public static string FormatForDisplay(this IMSReadingFormat2 readingFormat, int probeID, TCLoggerTrim reading, bool convert)
        {
            return readingFormat.FormatForDisplay(probeID, reading.ToDegreesC(), convert, true);
        }

        public static string FormatForDisplay(this IMSReadingFormat readingFormat, int probeID, TCLoggerTrim reading, bool convert)
        {
            return readingFormat.FormatForDisplay(probeID, reading.ToDegreesC(), convert);
        }

        /// <summary>
        /// Serial-number counterpart of the trim overloads, passing isOffset through unchanged.
        /// </summary>
        public static string FormatForDisplay(this IMSReadingFormat readingFormat, string serialNo, TCLoggerTrim reading, bool convert, bool isOffset)
        {
            return readingFormat.FormatForDisplay(serialNo, reading.ToDegreesC(), convert, isOffset);
        }
    }
}
