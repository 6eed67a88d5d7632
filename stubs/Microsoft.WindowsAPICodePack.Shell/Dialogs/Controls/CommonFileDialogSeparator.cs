// Stands in for Microsoft.WindowsAPICodePack.Dialogs.Controls.CommonFileDialogSeparator (Windows API Code Pack, not served).
namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    public class CommonFileDialogSeparator : CommonFileDialogControl
    {
    }
}
