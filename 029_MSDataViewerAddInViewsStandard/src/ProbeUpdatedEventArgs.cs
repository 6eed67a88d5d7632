/*
 * Abstract event data carrying the updated information for one probe.
 */
using System;

namespace MSDataViewer.AddInViews.Standard
{
    public abstract class ProbeUpdatedEventArgs : EventArgs
    {
        protected ProbeUpdatedEventArgs()
        {
        }

        public abstract IProbeInformation newProbeInformation { get; }
    }
}
