namespace FileSupport.Excel
{
    /// <summary>
    /// The version holder.
    /// </summary>
    public class VersionHolder
    {
        /// <summary>
        /// The update url.
        /// </summary>
        public static string UpdateURL = string.Empty;
        /// <summary>
        /// The company name.
        /// </summary>
        public const string CompanyName = "Example Vendor Co";
        /// <summary>
        /// The version.
        /// </summary>
        public const string Version = "1.0.16.0";
        /// <summary>
        /// The name of the module.
        /// </summary>
        public const string Name = "FileSupport.Excel";
    }
}
