/*
 * A button request whose image-first constructor re-encodes the given icon as PNG into the base's
 * Icon stream; the other constructor passes everything to the base unchanged.
 */
namespace DataViewers.ActiveInstruments
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    using MSDataViewer.AddInViews;

    internal class ButtonRequestObject2 : ButtonRequestObject
    {
        public ButtonRequestObject2(
            Guid buttonId,
            Image icon,
            bool isChecked,
            bool showString,
            bool showIcon,
            string text,
            string category,
            bool visible)
            : base(buttonId, icon, isChecked, showString, showIcon, text, category, visible)
        {
        }

        public ButtonRequestObject2(Image icon, Guid buttonId, string name, string category, bool visible)
            : base(icon, buttonId, name, category, visible)
        {
            if (icon != null)
            {
                // Emptying the stream first leaves only the PNG bytes in it, with nothing left
                // over from earlier content.
                base.Icon.SetLength(0L);
                icon.Save(base.Icon, ImageFormat.Png);
            }
        }
    }
}
