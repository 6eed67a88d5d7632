using System.Windows.Forms;

namespace DataViewers.ActiveInstruments
{
    /// <summary>
    /// One row of the list: the probe it shows, and whether that probe is disconnected (removed),
    /// which sorts it to the bottom.
    /// </summary>
    internal class ActiveInstrumentListViewItem : ListViewItem
    {
        public ActiveInstrumentListViewItem(int probeID)
        {
            ProbeID = probeID;
        }

        public int ProbeID { get; }

        public bool IsDisconnected { get; set; }
    }
}
