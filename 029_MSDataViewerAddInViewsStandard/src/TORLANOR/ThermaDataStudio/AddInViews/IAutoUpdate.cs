using System;

namespace TORLANOR.ThermaDataStudio.AddInViews
{
    /// <summary>
    /// An add-in that can be checked for a newer version.
    /// </summary>
    public interface IAutoUpdate
    {
        /// <summary>
        /// Url to check for an update of the add-in; empty when there is none.
        /// </summary>
        string UpdateCheckUrl { get; }

        Version CurrentVersion { get; }
    }
}
