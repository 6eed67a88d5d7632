using System;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Whether the enum is defined or whether it returns a negative number or a number.
        /// </summary>
        /// <param name="yourEnum"></param>
        /// <returns></returns>
        public static bool IsDefinedEx(this Enum yourEnum)
        {
            // An undefined value prints as its number, so a leading digit or minus sign marks it
            // undefined; for flag enums this also accepts any combination of defined flags.
            string val = yourEnum.ToString();

            // Assumes ToString never returns an empty string.
            var firstChar = val[0];

            if ((char.IsDigit(firstChar)) || (firstChar == '-'))
            {
                return false;
            }

            return true;
        }

        internal static bool IsDefined(Type enumType, byte value)
        {
            // Same test as IsDefinedEx for a raw byte converted to the given enum type.
            string val = Enum.ToObject(enumType, value).ToString();

            char firstChar = val[0];

            if ((char.IsDigit(firstChar)) || (firstChar == '-'))
            {
                return false;
            }

            return true;
        }
    }
}
