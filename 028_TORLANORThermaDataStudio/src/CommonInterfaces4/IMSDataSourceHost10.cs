/*
 * Contract for a data source host. Its Signal methods push per-probe values keyed by probe id:
 * measurement and transmission intervals, access text, auto-archiving state and colour, next
 * update time, lateness and instrument name. Its events are raised to subscribers for
 * add-instrument requests, menu items, instrument type lists and logger settings.
 */
using System;
using System.Drawing;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
	public interface IMSDataSourceHost10
	{
		void SignalMeasurmentInterval(int probeID, TimeSpan measurementInterval);
		void SignalTransmissionInterval(int probeID, TimeSpan transmissionInterval);
		void SignalAccessToShow(int probeID, string value);
		/// <summary>
		/// Both the flag and the colour are nullable, so a caller can pass either one as null.
		/// </summary>
		void SignalIsAutoArchiving(int probeID, bool? isAutoArchiving,
			Color? AutoArchivingColour);
		void SignalNextUpdateIn(int probeID, DateTime nextUpdateAt);
        void SignalLatenessStateChangeForProbe(int iProbeID, bool state);
        void SignalInstrumentNameForProbe(int probeID, string name);
        event EventHandler RemoveAddInstrumentButtons;
        event EventHandler<AddInstrumentRequestEventArgs> RequestAddInstrument;
        event EventHandler<MenuItemToShowEventArgs> ActionMenuItem;
        event EventHandler<RequestMenuItemsEventArgs> RequestMenuItems;
        /// <summary>
        /// The args arrive with an empty InstrumentsToAdd list, and handlers add entries to it.
        /// </summary>
        event EventHandler<SupportInstrumentToShowForAddEventArgs> GetListOfSupportInstrumentForAdd;
        event EventHandler<InstrumentTypesEventArgs> GetInstrumentTypes;
        event EventHandler<LoggerSettingsToSetEventArgs> SetLoggerSettings;
        event EventHandler<GetLoggerSettingsEventArgs> GetLoggerSettings;
    }
}
