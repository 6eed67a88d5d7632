namespace TORLANOR.ThermaDataStudio.Win32.Properties
{
    /// <summary>
    /// The strings and images the program reads, in plain form: no .resx exists, so the strings are
    /// the values the generated Resources.Designer.cs names and the images are blank.
    /// </summary>
    internal static class Resources
    {
        internal static string ApplicationName => "ThermaData Studio";

        internal static string FindResources => "Download Center";

        internal static string Management => "Management";

        internal static string MergeFilesForm_buttonAdd_Click_Choose_Files_to_merge => "Choose files to merge";

        internal static string MSDB_FILE_FILTER => "ThermaData Database (*.tdd)|*.tdd";

        internal static System.Drawing.Bitmap Computer16 => Blank(16);

        internal static System.Drawing.Bitmap Folder => Blank(16);

        internal static System.Drawing.Bitmap LargeFolder24 => Blank(24);

        internal static System.Drawing.Bitmap UpOneLevel => Blank(16);

        internal static System.Drawing.Bitmap ThermaData_Studio_UnknownFile => Blank(32);

        internal static System.Drawing.Bitmap ThermaData_Studio_UnknownFile_Small => Blank(16);

        internal static System.Drawing.Bitmap office2010black_preview => Blank(64);

        internal static System.Drawing.Bitmap office2010blue_preview => Blank(64);

        internal static System.Drawing.Bitmap TWKoffice2010black_preview => Blank(64);

        internal static System.Drawing.Bitmap TWKoffice2010blue_preview => Blank(64);

        private static System.Drawing.Bitmap Blank(int size)
        {
            return new System.Drawing.Bitmap(size, size);
        }
    }
}
