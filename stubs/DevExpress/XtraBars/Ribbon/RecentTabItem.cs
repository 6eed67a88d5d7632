// Stands in for DevExpress.XtraBars.Ribbon.RecentTabItem (DevExpress WinForms, not served).
namespace DevExpress.XtraBars.Ribbon
{
    public class RecentTabItem : RecentItemBase
    {
        public RecentStackPanel TabPanel { get; set; }
    }
}
