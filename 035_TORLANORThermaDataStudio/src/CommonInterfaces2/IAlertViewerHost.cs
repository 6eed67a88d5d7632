using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.AddInViews;
using MSDataViewer.AddInViews;
using MSDataViewer.AddInViews.Standard;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    /// <summary>
    /// Alert Viewer Host
    /// </summary>
    public interface IAlertViewerHost
    {
        /// <summary>
        /// Occurs when the state of a button has changed.
        /// </summary>
        event EventHandler<ButtonStateChangedEventArgs> ButtonStateChangeOccured;

        /// <summary>
        /// Gets the handle for the main form of the data viewer. Used as the owner for any dialogs.
        /// </summary>
        /// <returns>The form handle.</returns>
        IntPtr GetHandle();

        /// <summary>
        /// Occurs when the alarm status has changed.
        /// </summary>
        event EventHandler<AlarmOccurredEventArgs> AlarmOccured;

        /// <summary>
        /// Occurs when a new reading is available.
        /// </summary>
        event EventHandler<NewReadingEventArgs> NewReadingOccured;

        /// <summary>
        /// Raised when the display format changes; viewers can call RequestDisplayFormat to get the
        /// new format.
        /// </summary>
        event EventHandler<UpdateDisplayEventArgs> UpdateDisplayFormat;

        /// <summary>
        /// Requests the current display format.
        /// </summary>
        /// <returns>The display format.</returns>
        IMSReadingFormat RequestDisplayFormat();

        /// <summary>
        /// Requests the list of probes used to log this log file.
        /// </summary>
        /// <returns>An IList containing the probe information.</returns>
        IList<IProbeInformation> RequestListOfProbes();

        /// <summary>
        /// Requests the probe information.
        /// </summary>
        /// <param name="iProbeID">The probe ID.</param>
        /// <returns>The probe information.</returns>
        IProbeInformation RequestProbeInformation(int iProbeID);

        /// <summary>
        /// Requests the probe type information.
        /// </summary>
        /// <param name="iProbeTypeID">The probe type ID.</param>
        /// <returns>The probe type information.</returns>
        IProbeTypeInformation RequestProbeTypeInformation(int iProbeTypeID);

        /// <summary>
        /// Lets viewers match their colours to the host's current colour scheme.
        /// </summary>
        ColourSchemes GetCurrentColourScheme();
        /// <summary>
        /// Returned as a long, not a colour type, so the value can cross the add-in boundary;
        /// viewers must convert it themselves.
        /// </summary>
        long GetOptionsGradientColour();
    }
}
