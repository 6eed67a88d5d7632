// Stands in for Microsoft.WindowsAPICodePack.Dialogs.TaskDialogStandardIcon (Windows API Code Pack, not served).
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogStandardIcon
    {
        None = 0,
        Warning = 65535,
        Error = 65534,
        Information = 65533,
        Shield = 65532
    }
}
