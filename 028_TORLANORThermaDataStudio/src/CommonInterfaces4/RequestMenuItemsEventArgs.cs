/*
 * Event data that asks for the menu items to show for one probe, given by ProbeId.
 */
using System;
using System.Collections.Generic;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
    public class RequestMenuItemsEventArgs : EventArgs
    {
        public RequestMenuItemsEventArgs()
        {
            // The setter is private, so this list is never replaced and every handler adds to the
            // same list.
            ItemsToShow = new List<TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces.IMenuItems>();
        }
        public int ProbeId { get; set; }
        public IList<TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces.IMenuItems> ItemsToShow
        { get; private set; }
    }
}
