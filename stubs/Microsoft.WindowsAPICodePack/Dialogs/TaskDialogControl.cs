// Stands in for Microsoft.WindowsAPICodePack.Dialogs.TaskDialogControl (Windows API Code Pack, not served):
// a control of a task dialog, named, knowing the dialog that shows it.
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public abstract class TaskDialogControl
    {
        protected TaskDialogControl(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        /// <summary>
        /// The dialog the control was added to.
        /// </summary>
        public object HostingDialog { get; internal set; }
    }
}
