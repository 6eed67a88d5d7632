// Stands in for DevExpress.XtraBars.Ribbon.RecentItemEventHandler (DevExpress WinForms, not served).
namespace DevExpress.XtraBars.Ribbon
{
    public delegate void RecentItemEventHandler(object sender, RecentItemEventArgs e);
}
