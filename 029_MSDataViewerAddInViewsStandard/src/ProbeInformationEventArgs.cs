using System;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// Identifies the probe whose information changed.
    /// </summary>
    public abstract class ProbeInformationEventArgs : EventArgs
    {
        protected ProbeInformationEventArgs()
        {
        }

        /// <summary>
        /// Id of the probe
        /// </summary>
        public abstract int probeID { get; }
        
    }
}
