// Stands in for DevExpress.Utils.ToolTipSeparatorItem (DevExpress WinForms, not served).
namespace DevExpress.Utils
{
    public class ToolTipSeparatorItem : BaseToolTipItem
    {
    }
}
