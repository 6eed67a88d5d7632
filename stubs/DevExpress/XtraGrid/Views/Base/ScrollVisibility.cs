// Stands in for DevExpress.XtraGrid.Views.Base.ScrollVisibility (DevExpress WinForms, not served).
namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility
    {
        Never,
        Always,
        Auto
    }
}
