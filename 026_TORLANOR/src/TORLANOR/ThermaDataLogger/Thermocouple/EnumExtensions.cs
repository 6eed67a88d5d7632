using System;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    public static class EnumExtensions
    {
        /// <summary>
        /// This relies on Enum.ToString returning the bare number for undefined values. Unlike
        /// Enum.IsDefined, a combination of defined flags counts as defined here.
        /// </summary>
        public static bool IsDefinedEx(this Enum yourEnum)
        {
            char c = yourEnum.ToString()[0];
            if (Char.IsDigit(c) || c == '-')
                return false;
            return true;
        }

        #region Nasty Older Version
        /// <summary>
        /// Uses the same leading-digit test on the value converted from a byte.
        /// </summary>
        internal static bool IsDefined(Type enumType, byte value)
        {
            // Enum.ToObject accepts any byte, even one with no matching member. The string check
            // below is what detects that case.
            var ret = Enum.ToObject( enumType, value ).ToString();

            // if the first character is numeric or '-' then this is not 
            // an enumeration value, so return false

            char c = ret[0];
            if (Char.IsDigit(c) || c == '-')
                return false;

            return true;
        }
        #endregion
    }
}
