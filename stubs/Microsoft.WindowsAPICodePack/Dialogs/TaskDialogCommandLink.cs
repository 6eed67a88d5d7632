// Stands in for Microsoft.WindowsAPICodePack.Dialogs.TaskDialogCommandLink (Windows API Code Pack, not served).
using System;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class TaskDialogCommandLink : TaskDialogControl
    {
        public TaskDialogCommandLink(string name, string text)
            : base(name)
        {
            Text = text;
        }

        public string Text { get; set; }

        /// <summary>
        /// Unused here, whereas the Code Pack shows it beneath the link text.
        /// </summary>
        public string Instruction { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}
