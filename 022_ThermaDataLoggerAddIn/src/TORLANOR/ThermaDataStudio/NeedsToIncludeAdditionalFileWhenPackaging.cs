using System;

namespace TORLANOR.ThermaDataStudio
{
	/// <summary>
    /// This attribute specifies a file that should be included when
    /// packaging.
    /// </summary>
    [AttributeUsage( AttributeTargets.Assembly )]
    public class NeedsToIncludeAdditionalFileWhenPackaging : Attribute
    {
        /// <summary>
        /// Constructor to create the NeedsToIncludeAdditionalFileWhenPackaging
        /// attribute.
        /// </summary>
        /// <param name="filename">The name of the file that needs to be included in the package.</param>
        public NeedsToIncludeAdditionalFileWhenPackaging
            (
            string filename
            )
        {
            // AttributeUsage leaves AllowMultiple false, so an assembly can carry only one of
            // these. The name is stored exactly as given, with no check for null or empty.
            this.FileName = filename;
        }
        #region Public Properties
        /// <summary>
        /// Gets or sets the filename of the file that needs to be added to the
        /// package.
        /// </summary>
        public string
            FileName
        {
            get;
            set;
        }
        #endregion
    }
}
