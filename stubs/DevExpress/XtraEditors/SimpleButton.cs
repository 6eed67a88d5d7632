// Stands in for DevExpress.XtraEditors.SimpleButton (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class SimpleButton : System.Windows.Forms.Button
    {
        private DevExpress.Utils.AppearanceObject appearance;

        public DevExpress.Utils.AppearanceObject Appearance => appearance ?? (appearance = new DevExpress.Utils.AppearanceObject(this));

        /// <summary>Only used inside DevExpress layout controls; a plain button keeps its own width.</summary>
        public bool AutoWidthInLayoutControl { get; set; }

        private DevExpress.Utils.ImageOptions imageOptions;

        public DevExpress.Utils.ImageOptions ImageOptions => imageOptions ?? (imageOptions = new DevExpress.Utils.ImageOptions(this));

        /// <summary>
        /// The caption is drawn centred in whatever height the button has. A WinForms button under mono
        /// leaves it out once the button is lower than the text plus its 4-pixel insets (a 26-pixel table
        /// row leaves 20), so it is drawn here then.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ClientSize.Height - 8 < Font.GetHeight())
            {
                System.Windows.Forms.TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : System.Drawing.SystemColors.GrayText,
                    System.Windows.Forms.TextFormatFlags.HorizontalCenter | System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.SingleLine | System.Windows.Forms.TextFormatFlags.EndEllipsis);
            }
        }
    }
}
