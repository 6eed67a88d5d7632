// Stands in for DevExpress.Utils.Layout.TablePanelEntityStyle (DevExpress WinForms, not served).
namespace DevExpress.Utils.Layout
{
    public enum TablePanelEntityStyle
    {
        Relative,
        Absolute,
        AutoSize
    }
}
