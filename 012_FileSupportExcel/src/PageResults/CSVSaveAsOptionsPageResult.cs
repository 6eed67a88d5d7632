namespace FileSupport.Excel.PageResults
{
    using TORLANOR.ThermaDataStudio.Extension.Interfaces;

    /// <summary>
    /// The csvSave as options page result.
    /// </summary>
    public class CSVSaveAsOptionsPageResult : SaveAsOptionsPageResult
    {
        /// <summary>
        /// Gets or sets the separator.
        /// </summary>
#pragma warning disable CA1720 // Identifier contains type name
        public string Seporator { get; set; }
#pragma warning restore CA1720 // Identifier contains type name

        /// <summary>
        /// Initializes a new instance of the <see cref="CSVSaveAsOptionsPageResult"/> class.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        public CSVSaveAsOptionsPageResult(string fileName)
            : base(fileName)
        {
        }
    }
}
