// Stands in for DevExpress.XtraBars.BarButtonItem (DevExpress WinForms, not served): a command of a bar or backstage.
using System.Drawing;

namespace DevExpress.XtraBars
{
    public class BarButtonItem
    {
        public string Name { get; set; }

        public string Caption { get; set; }

        public bool Enabled { get; set; } = true;

        public int Id { get; set; }

        public Image LargeGlyph { get; set; }

        public DevExpress.Utils.ImageOptions ImageOptions { get; } = new DevExpress.Utils.ImageOptions();

        public BarItemAppearance Appearance { get; } = new BarItemAppearance();

        public event ItemClickEventHandler ItemClick;

        /// <summary>Raises ItemClick, as a click on the item does.</summary>
        public void PerformClick()
        {
            if (Enabled)
                ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }
    }
}
