/*
 * Event data for a chosen menu item: the item id, the probe it applies to, and the window that any
 * UI should be parented to.
 */
using System;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
    public class MenuItemToShowEventArgs : EventArgs
    {
        public Guid MenuItemID { get; set; }
        public IWin32Window ParentWindow { get; set; }
        public int ProbeID { get; set; }
    }
}
