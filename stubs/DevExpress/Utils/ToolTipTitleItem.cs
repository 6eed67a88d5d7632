// Stands in for DevExpress.Utils.ToolTipTitleItem (DevExpress WinForms, not served).
namespace DevExpress.Utils
{
    public class ToolTipTitleItem : ToolTipItem
    {
    }
}
