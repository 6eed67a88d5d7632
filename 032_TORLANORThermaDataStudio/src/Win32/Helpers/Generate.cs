/*
 * Builds preconfigured DevExpress controls for the backstage view and toolbars: plain buttons, bar
 * buttons, and the recent-item panels, containers, labels and tabs. Each factory method sets a
 * name plus layout defaults and returns a new control. BackStageToolMenu combines several of the
 * other factories into one tab. It puts the given tools in a control container, wraps that in a
 * container item, places the item in a main stack panel, and attaches everything to a
 * RecentItemControl. IntEncode turns names into numeric bar item Ids.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using System.Linq;


namespace TORLANOR.ThermaDataStudio.Win32.Helpers
{
    public static class Generate
    {
        /// <summary>
        /// Wires the control to two stack panels: rsp becomes the default content panel and main
        /// the main panel. Every control in ctrl is added to its Controls, so ctrl must not be
        /// null; an empty array adds nothing.
        /// </summary>
        public static DevExpress.XtraBars.Ribbon.RecentItemControl RecentItemControl(string name, string title, DevExpress.XtraBars.Ribbon.RecentStackPanel rsp, System.Windows.Forms.Control[] ctrl, DevExpress.XtraBars.Ribbon.RecentStackPanel main)
        {
            DevExpress.XtraBars.Ribbon.RecentItemControl ric = new DevExpress.XtraBars.Ribbon.RecentItemControl
            {
                Name = name,
                Title = title,
                BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder,
                Dock = System.Windows.Forms.DockStyle.Fill,
                DefaultContentPanel = rsp,
                MainPanel = main
            };

            foreach (System.Windows.Forms.Control c in ctrl)
                ric.Controls.Add(c);

            return ric;
        }

        /// <summary>
        /// The items array is optional; when it is null the panel starts with no items, and no item
        /// is preselected.
        /// </summary>
        public static RecentStackPanel RecentStackPanel(string name, string caption, RecentItemBase[] rib = null)
        {
            DevExpress.XtraBars.Ribbon.RecentStackPanel rsp = new DevExpress.XtraBars.Ribbon.RecentStackPanel()
            {
                Name = name,
                Caption = caption,
                SelectedItem = null
            };

            if (rib != null)
                rsp.Items.AddRange(rib);

            return rsp;
        }

        /// <summary>
        /// When size is omitted the button defaults to 267 by 40, the same size BackStageToolMenu
        /// gives its container; docking fills the parent.
        /// </summary>
        public static SimpleButton SimpleButton(string name, string text, System.Drawing.Image glyph = null, EventHandler eh = null, System.Drawing.Size? size = null)
        {
            DevExpress.XtraEditors.SimpleButton sb = new DevExpress.XtraEditors.SimpleButton()
            {
                Name = name,
                Text = text,
                Size = size ?? new System.Drawing.Size(267, 40),
                Dock = System.Windows.Forms.DockStyle.Fill,

            };
            // The near (left) alignment only takes effect because UseTextOptions is switched on
            // right after it.
            sb.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            sb.Appearance.Options.UseTextOptions = true;
            sb.Appearance.Options.UseFont = false;
            if (glyph != null)
            {
                sb.ImageOptions.Image = glyph;
                // The 20-pixel indent is set only when a glyph is given, spacing the text away
                // from the image.
                sb.ImageOptions.ImageToTextIndent = 20;
            }

            if (eh != null)
                sb.Click += eh;

            return sb;
        }

        /// <summary>
        /// The name is required because it also produces the item Id through IntEncode. The glyph
        /// may be a raster Image, used as the large glyph, or an SvgImage, drawn at 32 by 32; any
        /// other type is ignored.
        /// </summary>
        public static BarButtonItem SimpleBarButton(string name, string caption = "", object glyph = null, bool enabled = true, ItemClickEventHandler eHandler = null)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException(nameof(name), "Button name must be supplied");
            BarButtonItem bbtn = new BarButtonItem() { Name = name, Enabled = enabled, Id = IntEncode(name) };
            bbtn.Appearance.Options.UseFont = false;
            // A blank or whitespace caption is skipped, leaving the caption unset.
            if (!string.IsNullOrWhiteSpace(caption))
                bbtn.Caption = caption;
            if (glyph != null)
            {
                Image img = glyph as Image;
                SvgImage svg = glyph as SvgImage;
                if (img != null)
                    bbtn.LargeGlyph = img;
                if (svg != null)
                {
                    bbtn.ImageOptions.SvgImage = svg;
                    bbtn.ImageOptions.SvgImageSize = new System.Drawing.Size(32, 32);
                }
            }
            if (eHandler != null)
                bbtn.ItemClick += eHandler;

            return bbtn;
        }

        /// <summary>
        /// Reads the string as a base-26 number where 'A' is 1 and 'B' is 2, so "AB" gives 1*26+2 =
        /// 28 and a single "A" gives 1. Other characters still map by their distance from 'A', so
        /// 'a' counts as 33. Null or empty input returns -1.
        /// </summary>
        public static int IntEncode(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return -1;
            }
            return str.Select(c => c - 'A' + 1)
                      .Aggregate((sum, next) => sum * 26 + next);
        }
        public static RecentControlItemControlContainer RecentControlItemControlContainer(string name, System.Drawing.Size size, System.Windows.Forms.Control[] ctrl)
        {
            DevExpress.XtraBars.Ribbon.RecentControlItemControlContainer rcicc = new DevExpress.XtraBars.Ribbon.RecentControlItemControlContainer
            {
                Name = name,
                Size = size
            };

            foreach (System.Windows.Forms.Control c in ctrl)
                rcicc.Controls.Add(c);
            return rcicc;
        }

        /// <summary>
        /// The item shows the given control container in a client area of the given height in
        /// pixels.
        /// </summary>
        public static RecentControlContainerItem RecentControlContainerItem(string name, RecentControlItemControlContainer container, int height)
        {
            DevExpress.XtraBars.Ribbon.RecentControlContainerItem rcci = new DevExpress.XtraBars.Ribbon.RecentControlContainerItem()
            {
                Name = name,
                ClientHeight = height,
                ControlContainer = container
            };

            return rcci;
        }

        public static RecentLabelItem RecentLabelItem(string name, string caption)
        {
            DevExpress.XtraBars.Ribbon.RecentLabelItem rlbl = new DevExpress.XtraBars.Ribbon.RecentLabelItem()
            {
                Caption = caption,
                Name = name
            };

            return rlbl;
        }

        public static RecentTabItem RecentTabItem(string caption, string name, RecentStackPanel rsp)
        {
            DevExpress.XtraBars.Ribbon.RecentTabItem rti = new DevExpress.XtraBars.Ribbon.RecentTabItem()
            {
                Caption = caption,
                Name = name,
                TabPanel = rsp
            };

            return rti;
        }

        /// <summary>
        /// For tabName "Tools" the parts are named rciccTools, rcciTools, rspToolsR, rspToolsMain
        /// and ricTools, and the tab title is "Tools" itself.
        /// </summary>
        public static RecentItemControl BackStageToolMenu(string tabName, System.Windows.Forms.Control[] ToolList)
        {
            RecentControlItemControlContainer rcicc = Generate.RecentControlItemControlContainer("rcicc" + tabName,//name
                new System.Drawing.Size(267, 40),//size
                ToolList); //controls

            RecentControlContainerItem rcci = Generate.RecentControlContainerItem("rcci" + tabName, //name
                rcicc,//control
                40);//height

            // The R panel is created empty and serves as the default content panel, while the Main
            // panel holds the single container item.
            RecentStackPanel rspR = Generate.RecentStackPanel("rsp" + tabName + "R", string.Empty);
            RecentStackPanel rspMain = Generate.RecentStackPanel("rsp" + tabName + "Main", string.Empty,
                new RecentItemBase[] { rcci });
            RecentItemControl ric = Generate.RecentItemControl("ric" + tabName, tabName,//name
                rspR, //recentstackpanel
                new System.Windows.Forms.Control[] { rcicc },//controls to add
                rspMain); // recentstackpanel

            return ric;
        }
    }
}
