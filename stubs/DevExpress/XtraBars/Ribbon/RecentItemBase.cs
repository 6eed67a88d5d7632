// Stands in for DevExpress.XtraBars.Ribbon.RecentItemBase (DevExpress WinForms, not served): an entry of a backstage list.
using System.Drawing;

namespace DevExpress.XtraBars.Ribbon
{
    public class RecentItemBase
    {
        public string Name { get; set; }

        public string Caption { get; set; }

        public Image Glyph { get; set; }

        public object Tag { get; set; }

        public DevExpress.Utils.SuperToolTip SuperTip { get; set; }

        public event RecentItemEventHandler ItemClick;

        /// <summary>Raises ItemClick, as a click on the entry does.</summary>
        public void PerformClick()
        {
            ItemClick?.Invoke(this, new RecentItemEventArgs(this));
        }
    }
}
