// Stands in for DevExpress.XtraBars.Ribbon.RecentButtonItem (DevExpress WinForms, not served).
using System.Windows.Forms;

namespace DevExpress.XtraBars.Ribbon
{
    public class RecentButtonItem : RecentItemBase
    {
        public Padding Padding { get; set; }

        public int GlyphToCaptionIndent { get; set; }
    }
}
