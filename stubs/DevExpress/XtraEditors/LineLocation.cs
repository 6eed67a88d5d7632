// Stands in for DevExpress.XtraEditors.LineLocation (DevExpress WinForms, not served).
namespace DevExpress.XtraEditors
{
    public enum LineLocation
    {
        Default,
        Top,
        Bottom,
        Left,
        Right,
        Center
    }
}
