/*
 * Holds one recent-file entry: the file name, its directory path, and separate file and folder pin
 * flags.
 */
using System;
using System.IO;

namespace TORLANOR.ThermaDataStudio.Win32.Helpers
{
    public class MRUObject
    {
        /// <summary>
        /// The Filename without directory information
        /// </summary>
        public string Filename { get; set; }
        /// <summary>
        /// The absolute file path
        /// </summary>
        public string FilePath { get; set; }
        public bool IsFilePinned { get; set; }
        public bool IsFolderPinned { get; set; }



        /// <summary>
        /// Rejects a null or whitespace name or path with ArgumentNullException and stores both
        /// trimmed, so " a.csv " is kept as "a.csv".
        /// </summary>
        public MRUObject(string filename, string filepath, bool isFilePinned, bool isFolderPinned)
        {
            if (string.IsNullOrWhiteSpace(filename))
                throw new ArgumentNullException("filename", "Valid filename was not supplied");

            if (String.IsNullOrWhiteSpace(filepath))
                throw new ArgumentNullException("filepath", "Valid file path was not supplied");

            this.Filename = filename.Trim();
            this.FilePath = filepath.Trim();
            this.IsFilePinned = isFilePinned;
            this.IsFolderPinned = isFolderPinned;
        }

        /// <summary>
        /// Joins directory and name, so FilePath "C:\Data" and Filename "run.csv" give
        /// "C:\Data\run.csv".
        /// </summary>
        public string GetFullFilename()
        {
            return Path.Combine(this.FilePath, this.Filename);
        }
    }
}
