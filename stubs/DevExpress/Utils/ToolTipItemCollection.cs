// Stands in for DevExpress.Utils.ToolTipItemCollection (DevExpress WinForms, not served).
using System.Collections.ObjectModel;

namespace DevExpress.Utils
{
    public class ToolTipItemCollection : Collection<BaseToolTipItem>
    {
        public ToolTipTitleItem AddTitle(string text)
        {
            var item = new ToolTipTitleItem { Text = text };
            Add(item);
            return item;
        }

        public void AddSeparator()
        {
            Add(new ToolTipSeparatorItem());
        }
    }
}
