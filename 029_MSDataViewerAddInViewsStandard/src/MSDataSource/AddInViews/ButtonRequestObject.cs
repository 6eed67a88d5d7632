using System;
using System.Drawing;

namespace MSDataSource.AddInViews
{
    /// <summary>
    /// The standard button, offered under the name data sources use.
    /// </summary>
    public class ButtonRequestObject : Standard.ButtonRequestObject, IButtonRequestObject
    {
        public ButtonRequestObject(Guid guid, Image icon, bool isChecked, bool showString, bool showIcon, string text,
            string category, bool visible)
            : base(guid, icon, isChecked, showString, showIcon, text, category, visible)
        {
        }
    }
}
