// Stands in for DevExpress.XtraBars.Ribbon.RecentLabelItem (DevExpress WinForms, not served).
namespace DevExpress.XtraBars.Ribbon
{
    public class RecentLabelItem : RecentItemBase
    {
    }
}
