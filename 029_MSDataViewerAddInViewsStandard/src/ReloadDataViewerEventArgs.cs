/*
 * Abstract event data for a viewer reload; its only member is an int.
 */
using System;

namespace MSDataViewer.AddInViews.Standard
{
    public abstract class ReloadDataViewerEventArgs : EventArgs
    {
        protected ReloadDataViewerEventArgs()
        {
        }

        public abstract int dummy { get; }
    }
}
