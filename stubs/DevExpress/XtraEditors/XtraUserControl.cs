// Stands in for DevExpress.XtraEditors.XtraUserControl (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : System.Windows.Forms.UserControl
    {
        private DevExpress.Utils.AppearanceObject appearance;

        public DevExpress.Utils.AppearanceObject Appearance => appearance ?? (appearance = new DevExpress.Utils.AppearanceObject(this));

        /// <summary>The control's DPI, read from its graphics (mono's WinForms has no Control.DeviceDpi).</summary>
        public new int DeviceDpi => DpiOf(this);

        internal static int DpiOf(System.Windows.Forms.Control control)
        {
            using (var graphics = control.CreateGraphics())
                return (int)graphics.DpiX;
        }
    }
}
