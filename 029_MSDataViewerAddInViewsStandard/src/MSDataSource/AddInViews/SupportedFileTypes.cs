namespace MSDataSource.AddInViews
{
    /// <summary>
    /// A file type a data source can open, shown in the host's open dialog.
    /// </summary>
    public class SupportedFileTypes
    {
        public string Description { get; set; }

        /// <summary>
        /// Without the dot, for example "msdb".
        /// </summary>
        public string Extension { get; set; }
    }
}
