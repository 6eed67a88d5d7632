namespace TORLANOR.ThermaDataStudio.Standard
{
    using System;

    /// <summary>
    /// 	Used to pass an 'open document' request to a 'document' interface.
    /// </summary>
    public class OpenDocumentEventArgs : EventArgs
    {
        /// <summary>
        /// 	Constructor.
        /// </summary>
        public OpenDocumentEventArgs(string fileName)
        {
            // Stored as given; the name is not checked here.
            FileName = fileName;
        }

        /// <summary>
        /// 	The name of a file for the open request
        /// </summary>
        public string FileName { get; private set; }
    }
}
