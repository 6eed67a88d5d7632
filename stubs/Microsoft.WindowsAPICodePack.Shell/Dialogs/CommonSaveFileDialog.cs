// Stands in for Microsoft.WindowsAPICodePack.Dialogs.CommonSaveFileDialog (Windows API Code Pack, not served).
using System.IO;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class CommonSaveFileDialog : CommonFileDialog
    {
        public bool AlwaysAppendDefaultExtension { get; set; }

        protected override string Title => "Save As";

        /// <summary>There is no native dialog behind this one; callers that ask get none.</summary>
        internal override object GetNativeFileDialog()
        {
            return null;
        }

        /// <summary>
        /// With AlwaysAppendDefaultExtension a name without the default extension gets it.
        /// </summary>
        protected override string ApplyExtension(string fileName)
        {
            if (AlwaysAppendDefaultExtension && !string.IsNullOrEmpty(DefaultExtension)
                && !string.Equals(Path.GetExtension(fileName), "." + DefaultExtension, System.StringComparison.OrdinalIgnoreCase))
            {
                return fileName + "." + DefaultExtension;
            }
            return fileName;
        }
    }
}
