using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.Analytics
{
    /// <summary>
    /// The host's usage analytics; the dictionary holds extra custom dimensions by index.
    /// </summary>
    public interface IProvideAnalytics
    {
        void TrackEvent(string action, string label, string Event, int value = 0, IDictionary<int, string> extraCustomDimensions = null);

        void TrackScreenName(string name, IDictionary<int, string> extraCustomDimensions);
    }
}
