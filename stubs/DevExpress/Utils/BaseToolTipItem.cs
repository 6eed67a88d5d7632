// Stands in for DevExpress.Utils.BaseToolTipItem (DevExpress WinForms, not served).
namespace DevExpress.Utils
{
    public class BaseToolTipItem
    {
    }
}
