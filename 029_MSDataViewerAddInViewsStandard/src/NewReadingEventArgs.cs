/*
 * Abstract event data carrying one reading: the probe id, its decimal value and its time.
 */
using System;

namespace MSDataViewer.AddInViews.Standard
{
    public abstract class NewReadingEventArgs : EventArgs
    {
        protected NewReadingEventArgs()
        {
        }

        public abstract int iProbeID { get; }
        public abstract decimal reading { get; }
        public abstract DateTime time { get; }
    }
}
