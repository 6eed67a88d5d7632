/*
 * Stores a button's icon image as PNG bytes in the Icon stream that the base button request holds.
 * Both constructors pass their arguments to the base and then do the same icon step; a null icon
 * leaves the stream as the base left it.
 */
namespace SpanAddIn
{
    using System;
    using MSDataViewer.AddInViews;
    using System.Drawing.Imaging;

    internal class ButtonRequestObject2 : ButtonRequestObject
    {
        public ButtonRequestObject2(Guid buttonId, System.Drawing.Image icon, bool isChecked, bool showString, bool showIcon, string text, string category, bool visible) : base(buttonId, icon, isChecked, showString, showIcon, text, category, visible)
        {
            if (icon != null)
            {
                // Emptying the stream first means only the newly saved PNG bytes remain in it.
                Icon.SetLength(0);
                icon.Save(Icon, ImageFormat.Png);
            }
        }

        public ButtonRequestObject2(System.Drawing.Image icon, Guid buttonId, string name, string category, bool visible) : base(icon, buttonId, name, category, visible)
        {
            if (icon != null)
            {
                Icon.SetLength(0);
                icon.Save(Icon, ImageFormat.Png);
            }
        }
    }
}
