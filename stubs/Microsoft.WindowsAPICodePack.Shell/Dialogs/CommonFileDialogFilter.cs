// Stands in for Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogFilter (Windows API Code Pack, not served).
using System.Collections.ObjectModel;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// A named file type; the extension list is split on ',' and ';' and loses its "*." prefixes.
    /// </summary>
    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string rawDisplayName, string extensionList)
        {
            DisplayName = rawDisplayName;
            Extensions = new Collection<string>(extensionList.Split(',', ';')
                .Select(e => e.Trim().TrimStart('*').TrimStart('.'))
                .Where(e => e.Length > 0).ToList());
        }

        public string DisplayName { get; set; }

        public Collection<string> Extensions { get; }

        public override string ToString()
        {
            return DisplayName + " (" + string.Join(", ", Extensions.Select(e => "*." + e)) + ")";
        }
    }
}
