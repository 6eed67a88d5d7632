using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DataViewers.ActiveInstruments
{
    /// <summary>
    /// A button clipped to a circle (the round "+" over the list).
    /// </summary>
    internal class RoundedButton : Button
    {
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            using (var path = new GraphicsPath())
            {
                path.AddEllipse(0, 0, Width, Height);
                Region = new System.Drawing.Region(path);
            }
        }
    }
}
