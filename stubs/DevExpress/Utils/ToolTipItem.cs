// Stands in for DevExpress.Utils.ToolTipItem (DevExpress WinForms, not served).
namespace DevExpress.Utils
{
    public class ToolTipItem : BaseToolTipItem
    {
        public string Text { get; set; }

        public ImageOptions ImageOptions { get; } = new ImageOptions();
    }
}
