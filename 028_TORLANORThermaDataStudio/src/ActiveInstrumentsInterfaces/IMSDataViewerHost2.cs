/*
 * Declares what a data viewer host offers. It can list the instrument types that can be added,
 * take an add request or a probe menu click with a parent window, and raise an event when a
 * probe's lateness changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces
{
	public interface IMSDataViewerHost2
	{
		void SignalAddInsToRemoveAddInstrumentButtons();
		List<ISupportedInstrumentTypesToAdd> GetListOfInstrumentSupportingAdd();
		void RequestAddInstrument(Guid dataSourceId, Guid InstrumentId, IWin32Window parent);
		List<IMenuItems> RequestMenuItemsToShowForProbe(Guid documentId, int probeId);
		void MenuItemClicked(Guid dataSourceId, Guid menuItemId, Guid documentId, int probeId, IWin32Window parent);
		event EventHandler<ProbeLatenessChangeEventArgs> ProbeLatenessChanged;
	}
}
