// Stands in for DevExpress.XtraBars.Ribbon.RecentPinButtonVisibility (DevExpress WinForms, not served).
namespace DevExpress.XtraBars.Ribbon
{
    public enum RecentPinButtonVisibility
    {
        Default,
        Auto,
        Always,
        Never,
        Whenever
    }
}
