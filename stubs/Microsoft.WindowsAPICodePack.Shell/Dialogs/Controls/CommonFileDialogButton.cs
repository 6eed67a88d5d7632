// Stands in for Microsoft.WindowsAPICodePack.Dialogs.Controls.CommonFileDialogButton (Windows API Code Pack, not served).
using System;

namespace Microsoft.WindowsAPICodePack.Dialogs.Controls
{
    public class CommonFileDialogButton : CommonFileDialogControl
    {
        public CommonFileDialogButton(string text)
        {
            Text = text;
        }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}
