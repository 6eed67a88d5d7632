// Stands in for the Windows API Code Pack's DialogControlCollection<TaskDialogControl> (not served): the
// controls of one task dialog; adding a control makes the dialog its HostingDialog.
using System.Collections.ObjectModel;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class TaskDialogControlCollection : Collection<TaskDialogControl>
    {
        private readonly TaskDialog owner;

        internal TaskDialogControlCollection(TaskDialog owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, TaskDialogControl item)
        {
            item.HostingDialog = owner;
            base.InsertItem(index, item);
        }
    }
}
