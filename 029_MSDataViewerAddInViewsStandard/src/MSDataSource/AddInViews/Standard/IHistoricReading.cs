using System;

namespace MSDataSource.AddInViews.Standard
{
    /// <summary>
    /// One stored reading of a probe, in degrees C.
    /// </summary>
    public interface IHistoricReading
    {
        int probeID { get; set; }

        decimal reading { get; set; }

        DateTime timeOfReading { get; set; }
    }
}
