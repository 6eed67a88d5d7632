using System;
using System.Drawing;

namespace TCLogger
{
    /// <summary>
    /// A ribbon button of this add-in: it carries the prompt shown for it and whether a logger
    /// must be chosen before it acts, and its Click tells which logger it was pressed for.
    /// </summary>
    internal class ButtonRequestObject : MSDataSource.AddInViews.ButtonRequestObject
    {
        public ButtonRequestObject(Guid guid, Image icon, bool isChecked, bool showString, bool showIcon, string text, string category, bool visible, string prompt, bool needsToChooseSerialNumber)
            : base(guid, icon, isChecked, showString, showIcon, text, category, visible)
        {
            Prompt = prompt;
            NeedsToChooseSerialNumber = needsToChooseSerialNumber;
        }

        public string Prompt { get; }

        public bool NeedsToChooseSerialNumber { get; }

        public new event EventHandler<LoggerSerialEventArgs> Click;

        public void OnClick(LoggerSerialEventArgs e)
        {
            Click?.Invoke(this, e);
        }
    }
}
