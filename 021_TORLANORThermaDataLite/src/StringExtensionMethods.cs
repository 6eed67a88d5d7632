using System.Globalization;

namespace TORLANOR.ThermaDataLite
{
    internal static class StringExtensionMethods
    {
        /// <summary>
        /// string.Format with the string as the format.
        /// </summary>
        public static string F(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }
    }
}
