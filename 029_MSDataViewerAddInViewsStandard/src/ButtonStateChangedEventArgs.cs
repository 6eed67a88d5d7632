using System;

namespace MSDataViewer.AddInViews.Standard
{
  /// <summary>
  /// Event arg if a button state change happens
  /// </summary>
    public abstract class ButtonStateChangedEventArgs : EventArgs
  {
    /// <summary>
    /// the Button Id
    /// </summary>
    /// <returns> The guid</returns>
        public abstract Guid ButtonId { get; }

    /// <summary>
    /// the new value
    /// </summary>
    /// <returns> The value</returns>
        public abstract bool NewState { get; }

    /// <summary>
    /// the Control Id
    /// </summary>
    /// <returns> The guid</returns>
        public abstract Guid ControlId { get; }

    /// <summary>
    /// the Document Id
    /// </summary>
    /// <returns> The guid</returns>
        public abstract Guid DocumentId { get; }
    }
}
