// Stands in for Microsoft.WindowsAPICodePack.Dialogs.Controls.CommonFileDialogControl (Windows API Code Pack, not served).
namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    public abstract class CommonFileDialogControl
    {
        public string Text { get; set; }

        public CommonFileDialog HostingDialog { get; internal set; }
    }
}
