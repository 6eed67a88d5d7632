using System;

namespace MSDataViewer.AddInViews.Standard
{
    /// <summary>
    /// One reading of one probe.
    /// </summary>
    public interface IMSReading
    {
        int iProbeID { get; }

        decimal Reading { get; }

        DateTime Time { get; }

        decimal Offset { get; }
    }
}
