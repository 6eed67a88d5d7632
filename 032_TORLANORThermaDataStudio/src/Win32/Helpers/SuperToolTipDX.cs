/*
 * Builds a DevExpress SuperToolTip from text and optional images. It stacks an optional header
 * title, the required body and an optional footer title, with separators between the parts that
 * are present. Each call returns a new tooltip.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;

namespace TORLANOR.ThermaDataStudio.Win32.Helpers
{
    public static class SuperToolTipDX
    {
        public static SuperToolTip Create(string bodyText, string headerText = "", string footerText = "",
            Image headerGlyph = null,
            Image bodyGlyph = null,
            Image footerGlyph = null)
        {
            // Blank or whitespace-only body text is rejected too, and is reported as
            // ArgumentNullException even when the string is not null.
            if (string.IsNullOrWhiteSpace(bodyText))
            {
                throw new ArgumentNullException(nameof(bodyText), "Invalid body text supplied");
            }

            var superToolTipDx = new SuperToolTip();

            // A header is added when it has text or only a glyph, so an image-only header gets an
            // empty-text title. The separator after it sets the body apart.
            if (!string.IsNullOrWhiteSpace(headerText) || headerGlyph != null)
            {
                var headerToolTipTitleItem = new ToolTipTitleItem {Text = headerText};
                if (headerGlyph != null)
                {
                    headerToolTipTitleItem.ImageOptions.Image = headerGlyph;
                }

                superToolTipDx.Items.Add(headerToolTipTitleItem);
                superToolTipDx.Items.AddSeparator();
            }

            var bodyToolTipItem = new ToolTipItem
            {
                Text = bodyText
            };

            if (bodyGlyph != null)
            {
                bodyToolTipItem.ImageOptions.Image = bodyGlyph;
            }

            superToolTipDx.Items.Add(bodyToolTipItem);

            if (!string.IsNullOrWhiteSpace(footerText) || footerGlyph != null)
            {
                var footerToolTipTitleItem = new ToolTipTitleItem {Text = footerText};
                if (footerGlyph != null)
                {
                    footerToolTipTitleItem.ImageOptions.Image = footerGlyph;
                }

                // Here the separator goes before the footer, so the full order is header,
                // separator, body, separator, footer.
                superToolTipDx.Items.AddSeparator();
                superToolTipDx.Items.Add(footerToolTipTitleItem);
            }


            return superToolTipDx;
        }
    }
}
