using System;
using System.Collections.Generic;
using System.IO;

namespace MSDataSource.AddInViews
{
    /// <summary>
    /// What a data source may ask of the host: display format, window handle, probe types,
    /// probes and their readings.
    /// </summary>
    public interface IMSDataSourceHost
    {
        /// <summary>
        /// Raised when the display units or decimal places change; call RequestDisplayFormat again.
        /// </summary>
        event EventHandler<DisplayFormatEventArgs> ApplicationWideDisplayFormatChanged;

        IMSReadingFormat RequestDisplayFormat();

        /// <summary>
        /// Handle of the main window, to own dialogs.
        /// </summary>
        IntPtr GetHandle();

        /// <summary>
        /// Colour for options page backgrounds, as an ARGB value.
        /// </summary>
        long GetOptionsGradientColour();

        /// <summary>
        /// Registers a probe type and returns its id for SignalProbeAddition.
        /// </summary>
        int SignalNewProbeType(string typeName, MemoryStream probeImage, int maximumNoDecimalPlaces, bool isGuaranteedSimultaneous,
            bool viewerMayAlterName, bool viewerMayAlterAlarmLimits, bool viewerMayAlterTrim, decimal highestLegalValue, decimal lowestLegalValue);

        /// <summary>
        /// Adds a probe of a registered type and returns its probe id.
        /// </summary>
        int SignalProbeAddition(int probeTypeID, string serialNumber, DateTime lastCalibrationDate, int probeTypeClass);

        void SignalProbeRemoval(int probeID);

        /// <summary>
        /// The reading is in degrees C.
        /// </summary>
        void SignalNewReading(decimal reading, DateTime time, int probeID);

        void UpdateProbeName(int probeID, string name);

        void UpdateProbeInformation(int probeID, decimal highLimit, decimal lowLimit, decimal offset, DateTime lastCalibrationDate);

        /// <summary>
        /// Opens a new document holding the readings.
        /// </summary>
        void MassAddHistoricDataNewFile(IList<IHistoricReading> readings, string fileName, string additionalInformation);

        void UpdateProgress(bool showProgress, int position, int maximum);
    }
}
