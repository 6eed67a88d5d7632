using System;
using System.Globalization;

namespace DataViewerPipelineCommon.Standard
{
    /// <summary>
    /// A probe reading with its offset, stored as text in the form "PRC|reading|offset"
    /// (invariant culture), e.g. "PRC|21.5|-0.5".
    /// </summary>
    public class ProbeReadingClass
    {
        private const string Prefix = "PRC|";

        public decimal Reading { get; set; }

        public decimal Offset { get; set; }

        /// <summary>
        /// Text starting "PRC|" (any case) gives a ProbeReadingClass; any other text is read as a
        /// plain number and given back as a double.
        /// </summary>
        public static object Parse(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (!value.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase))
                return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);

            string[] parts = value.Substring(Prefix.Length).Split('|');
            var result = new ProbeReadingClass();
            result.Reading = decimal.Parse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture);
            if (parts.Length > 1)
                result.Offset = decimal.Parse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture);
            return result;
        }

        public override string ToString()
        {
            return Prefix + Reading.ToString(CultureInfo.InvariantCulture) + "|" + Offset.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The corrected value: reading plus offset.
        /// </summary>
        public static explicit operator double(ProbeReadingClass value)
        {
            return (double)(value.Reading + value.Offset);
        }
    }
}
