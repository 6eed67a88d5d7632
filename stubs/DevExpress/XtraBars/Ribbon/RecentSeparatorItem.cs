// Stands in for DevExpress.XtraBars.Ribbon.RecentSeparatorItem (DevExpress WinForms, not served).
namespace DevExpress.XtraBars.Ribbon
{
    public class RecentSeparatorItem : RecentItemBase
    {
    }
}
