// Stands in for DevExpress.XtraBars.Ribbon.RecentControlItemControlContainer (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraBars.Ribbon
{
    public class RecentControlItemControlContainer : System.Windows.Forms.Panel
    {
    }
}
