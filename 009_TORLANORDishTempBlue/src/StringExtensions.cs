namespace TORLANOR.DishTempBlue
{
    static class StringExtensions
    {
        /// <summary>
        /// The last length characters, or the whole string when it is shorter: "0000112233445566"
        /// gives "112233445566" for 12.
        /// </summary>
        internal static string Right(this string source, int length)
        {
            if (source.Length <= length)
            {
                return source;
            }

            return source.Substring(source.Length - length);
        }
    }
}
