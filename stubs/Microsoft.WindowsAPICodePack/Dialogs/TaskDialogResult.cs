// Stands in for Microsoft.WindowsAPICodePack.Dialogs.TaskDialogResult (Windows API Code Pack, not served).
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32,
        CustomButtonClicked = 256
    }
}
