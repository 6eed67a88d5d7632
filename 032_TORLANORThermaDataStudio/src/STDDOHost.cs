using System;
using System.Collections.Generic;
using System.IO;
using MSDataSource.AddInViews;
using MSDataViewer.AddInViews;
using MSDataViewer.AddInViews.Standard;
using IMSReadingFormat = MSDataSource.AddInViews.IMSReadingFormat;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// The stand-alone host the add-ins page initialises add-in copies with, only to read their
    /// descriptions and pictures: it takes their calls and acts on none, so these copies never
    /// add probes or readings to the open documents.
    /// </summary>
    internal class STDDOHost : IMSDataSourceHost, IMSDataViewersHost, Help.ITellYouWhichTargetAudience
    {
        /// <summary>
        /// The audience is the only state this host keeps; every other call returns a fixed value
        /// or does nothing.
        /// </summary>
        private readonly Help.TargetAudience audience;

        public STDDOHost(Help.TargetAudience audience)
        {
            this.audience = audience;
        }

        /// <summary>
        /// These events exist only to meet the interfaces. Nothing in this class raises them, so an
        /// add-in that subscribes never hears from them.
        /// </summary>
        public event EventHandler<DisplayFormatEventArgs> ApplicationWideDisplayFormatChanged;
        public event EventHandler<ButtonStateChangedEventArgs> ButtonStateChangeOccured;
        public event EventHandler<CommonEventsEventArgs> DocumentActivated;
        public event EventHandler<CommonEventsEventArgs> ControlGotFocus;
        public event EventHandler<CommonEventsEventArgs> ControlLostFocus;
        public event EventHandler<CommonEventsEventArgs> Print;
        public event EventHandler<CommonEventsEventArgs> PrintPreview;

        public Help.TargetAudience GetTargetAudience() => audience;

        /// <summary>
        /// Add-ins get no display format from this host, only null.
        /// </summary>
        public IMSReadingFormat RequestDisplayFormat() => null;

        /// <summary>
        /// With no window handle, an add-in has no parent window for its dialogs.
        /// </summary>
        public IntPtr GetHandle() => IntPtr.Zero;

        /// <summary>
        /// White as a signed ARGB int, widened to long.
        /// </summary>
        public long GetOptionsGradientColour() => System.Drawing.Color.White.ToArgb();

        /// <summary>
        /// Returns -1 in place of a probe type ID, so no type is registered.
        /// </summary>
        public int SignalNewProbeType(string typeName, MemoryStream probeImage, int maximumNoDecimalPlaces, bool isGuaranteedSimultaneous,
            bool viewerMayAlterName, bool viewerMayAlterAlarmLimits, bool viewerMayAlterTrim, decimal highestLegalValue, decimal lowestLegalValue) => -1;

        /// <summary>
        /// Returns -1 in place of a probe ID, so no probe is ever added.
        /// </summary>
        public int SignalProbeAddition(int probeTypeID, string serialNumber, DateTime lastCalibrationDate, int probeTypeClass) => -1;

        /// <summary>
        /// The probe, reading, progress and window calls below are taken and ignored.
        /// </summary>
        public void SignalProbeRemoval(int probeID)
        {
        }

        public void SignalNewReading(decimal reading, DateTime time, int probeID)
        {
        }

        public void UpdateProbeName(int probeID, string name)
        {
        }

        public void UpdateProbeInformation(int probeID, decimal highLimit, decimal lowLimit, decimal offset, DateTime lastCalibrationDate)
        {
        }

        public void MassAddHistoricDataNewFile(IList<MSDataSource.AddInViews.IHistoricReading> readings, string fileName, string additionalInformation)
        {
        }

        public void UpdateProgress(bool showProgress, int position, int maximum)
        {
        }

        public void ShowMDIChild(IMSDataViewer source, string name, object control, Guid controlId, bool visible, Guid documentId)
        {
        }

        public void UpdateMDIChildTitle(Guid controlId, string title)
        {
        }
    }
}
