using System;
using System.Drawing;
using System.Drawing.Imaging;
using MSDataViewer.AddInViews;

namespace DataWindowX
{
    /// <summary>
    /// This class has a <see cref="Tag"/> int to allow us to easily store and retrieve log number.
    /// </summary>
    class ButtonRequestObject2 : ButtonRequestObject
    {
        /// <summary>
        /// Log buttons store their log number here. Other buttons leave it at 0.
        /// </summary>
        public int Tag { get; set; }

        public ButtonRequestObject2(Guid buttonId, Image icon, bool isChecked, bool showString, bool showIcon, string text, string category, bool visible)
            : base(buttonId, icon, isChecked, showString, showIcon, text, category, visible) { }

        public ButtonRequestObject2(Image icon, Guid buttonId, string name, string category, bool visible) : base(icon, buttonId, name, category, visible)
        {
            if (icon != null)
            {
                // Truncates whatever the base constructor left in Icon, so the PNG written next
                // replaces it rather than being appended. Icon must be non-null here.
                this.Icon!.SetLength(0);
                icon.Save(Icon, ImageFormat.Png);
            }
        }
    }
}
