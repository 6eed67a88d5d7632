namespace TORLANOR.ThermaDataStudio.Standard
{
    using System;

    /// <summary>
    /// 	Used to pass a 'save document' request to a 'document' interface.
    /// </summary>
    public class SaveDocumentEventArgs : EventArgs
    {
        /// <summary>
        /// 	constructor
        /// </summary>
        public SaveDocumentEventArgs(bool overwrite, bool saveAs)
        {
            Overwrite = overwrite;
            SaveAs = saveAs;
        }

        /// <summary>
        /// 	Allows overwrite of existing file
        /// </summary>
        public bool Overwrite { get; private set; }

        /// <summary>
        /// 	Allow renaming of file
        /// </summary>
        public bool SaveAs { get; private set; }
    }
}
