// Stands in for DevExpress.XtraBars.Ribbon.RecentStackPanel (DevExpress WinForms, not served): a list of backstage entries.
namespace DevExpress.XtraBars.Ribbon
{
    public class RecentStackPanel : RecentItemBase
    {
        public RecentItemCollection Items { get; } = new RecentItemCollection();

        public RecentItemBase SelectedItem { get; set; }
    }
}
