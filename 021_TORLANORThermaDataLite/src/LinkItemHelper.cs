/*
 * Appends text to a LinkLabel, optionally making only the appended span a link.
 */
using System.Windows.Forms;

namespace TORLANOR.ThermaDataLite
{
    public static class LinkItemHelper
    {
        public static void AddLinkItem(this LinkLabel target, string value, ConfigureInstrumentUserControl.StartOnSpecialParkClicked type)
        {
            // Old length is the link start; e.g. 10 chars plus "Park" links offset 10, length 4,
            // with type as LinkData.
            var currentLength = target.Text.Length;
            target.Text = target.Text + value;
            if (type != ConfigureInstrumentUserControl.StartOnSpecialParkClicked.DoNotLink)
                target.Links.Add(currentLength, target.Text.Length - currentLength, type);
        }
    }
}
