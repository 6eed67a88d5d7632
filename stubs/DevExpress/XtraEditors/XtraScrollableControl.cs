// Stands in for DevExpress.XtraEditors.XtraScrollableControl (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class XtraScrollableControl : System.Windows.Forms.ScrollableControl
    {
        public XtraScrollableControl()
        {
            AutoScroll = true;
        }
    }
}
