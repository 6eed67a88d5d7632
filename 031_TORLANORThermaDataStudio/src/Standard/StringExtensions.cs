/*
 * Adds a Contains overload that takes a StringComparison, implemented with IndexOf after the
 * arguments are validated.
 */
using System;


namespace TORLANOR.ThermaDataStudio.Standard
{
    public static class StringExtensions
    {
        public static bool Contains(this string str, string substring,
                                    StringComparison comp)
        {
            if (substring == null)
                throw new ArgumentNullException("substring",
                                                "substring cannot be null.");
            else if (!Enum.IsDefined(typeof(StringComparison), comp))
                throw new ArgumentException("comp is not a member of StringComparison",
                                            "comp");

            // An empty substring returns true, since IndexOf finds it at position 0; a null str
            // throws from the IndexOf call.
            return str.IndexOf(substring, comp) >= 0;
        }
    }
}
