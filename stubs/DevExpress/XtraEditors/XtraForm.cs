// Stands in for DevExpress.XtraEditors.XtraForm (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors
{
    public class XtraForm : System.Windows.Forms.Form
    {
        private FormIconOptions iconOptions;

        public FormIconOptions IconOptions => iconOptions ?? (iconOptions = new FormIconOptions(this));

        private DevExpress.Utils.AppearanceObject appearance;

        public DevExpress.Utils.AppearanceObject Appearance => appearance ?? (appearance = new DevExpress.Utils.AppearanceObject(this));

        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();

        /// <summary>The form's DPI, read from its graphics (mono's WinForms has no Control.DeviceDpi).</summary>
        public new int DeviceDpi => XtraUserControl.DpiOf(this);
    }
}
