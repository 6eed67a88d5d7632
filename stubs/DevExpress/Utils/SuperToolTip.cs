// Stands in for DevExpress.Utils.SuperToolTip (DevExpress WinForms, not served): a tool tip of title and text items.
using System.Linq;

namespace DevExpress.Utils
{
    public class SuperToolTip
    {
        public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();

        public DefaultBoolean AllowHtmlText { get; set; }

        /// <summary>The items' texts, one a line, as a plain tool tip shows them.</summary>
        public override string ToString()
        {
            return string.Join(System.Environment.NewLine, Items.OfType<ToolTipItem>().Select(i => i.Text));
        }
    }
}
