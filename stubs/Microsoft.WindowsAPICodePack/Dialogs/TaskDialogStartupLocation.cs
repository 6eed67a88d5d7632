// Stands in for Microsoft.WindowsAPICodePack.Dialogs.TaskDialogStartupLocation (Windows API Code Pack, not served).
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogStartupLocation
    {
        CenterScreen,
        CenterOwner
    }
}
