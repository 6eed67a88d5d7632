// Stands in for Microsoft.WindowsAPICodePack.Dialogs.Controls.CommonFileDialogControlCollection (Windows API Code Pack, not served).
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    /// <summary>Controls added here know the dialog that hosts them.</summary>
    public class CommonFileDialogControlCollection : Collection<CommonFileDialogControl>
    {
        private readonly CommonFileDialog host;

        internal CommonFileDialogControlCollection(CommonFileDialog host)
        {
            this.host = host;
        }

        protected override void InsertItem(int index, CommonFileDialogControl item)
        {
            item.HostingDialog = host;
            base.InsertItem(index, item);
        }
    }
}
