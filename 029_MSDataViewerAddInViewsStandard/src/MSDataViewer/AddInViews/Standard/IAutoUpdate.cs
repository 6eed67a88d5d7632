using System;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// A viewer that can be checked for a newer version.
    /// </summary>
    public interface IAutoUpdate
    {
        /// <summary>
        /// Url to check for an update of the viewer; empty when there is none.
        /// </summary>
        string UpdateCheckUrl { get; }

        Version CurrentVersion { get; }
    }
}
