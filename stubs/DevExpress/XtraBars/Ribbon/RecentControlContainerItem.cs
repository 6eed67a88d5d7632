// Stands in for DevExpress.XtraBars.Ribbon.RecentControlContainerItem (DevExpress WinForms, not served).
namespace DevExpress.XtraBars.Ribbon
{
    public class RecentControlContainerItem : RecentItemBase
    {
        public int ClientHeight { get; set; }

        public RecentControlItemControlContainer ControlContainer { get; set; }
    }
}
