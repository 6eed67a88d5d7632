using System;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// Carries the display format after the user changed it.
    /// </summary>
    public abstract class UpdateDisplayEventArgs : EventArgs
    {
        protected UpdateDisplayEventArgs()
        {
        }

        public abstract IMSReadingFormat displayFormat { get; }
    }
}
