using System;

namespace DataViewers.ActiveInstruments
{
    /// <summary>
    /// A button state change the viewer raises for itself (when its window is unloaded).
    /// </summary>
    internal class ButtonStateChangedEventArgs2 : ButtonStateChangedEventArgs
    {
        public ButtonStateChangedEventArgs2(Guid buttonId, bool newState, Guid controlId, Guid documentId)
        {
            ButtonId = buttonId;
            NewState = newState;
            ControlId = controlId;
            DocumentId = documentId;
        }

        public override Guid ButtonId { get; }

        public override bool NewState { get; }

        public override Guid ControlId { get; }

        public override Guid DocumentId { get; }
    }
}
