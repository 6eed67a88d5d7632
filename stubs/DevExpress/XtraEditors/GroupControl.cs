// Stands in for DevExpress.XtraEditors.GroupControl (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class GroupControl : System.Windows.Forms.GroupBox, System.ComponentModel.ISupportInitialize
    {
        private DevExpress.Utils.AppearanceObject appearance;

        public DevExpress.Utils.AppearanceObject Appearance => appearance ?? (appearance = new DevExpress.Utils.AppearanceObject(this));

        /// <summary>
        /// Sized to its content, as DevExpress sizes it: a docked child counts with its own preferred size. (Mono's
        /// GroupBox counts the size the child was docked to, so a box sizing itself grew at each layout.)
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            var size = System.Drawing.Size.Empty;
            foreach (System.Windows.Forms.Control c in Controls)
            {
                var p = c.Dock == System.Windows.Forms.DockStyle.None ? new System.Drawing.Size(c.Right - DisplayRectangle.X, c.Bottom - DisplayRectangle.Y) : c.GetPreferredSize(System.Drawing.Size.Empty) + c.Margin.Size;
                size = new System.Drawing.Size(System.Math.Max(size.Width, p.Width), System.Math.Max(size.Height, p.Height));
            }
            return size + (Size - DisplayRectangle.Size);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
