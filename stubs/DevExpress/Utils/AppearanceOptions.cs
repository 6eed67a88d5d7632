// Stands in for DevExpress.Utils.AppearanceOptions (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.Utils
{
    public class AppearanceOptions
    {
        public bool UseTextOptions { get; set; }

        public bool UseFont { get; set; }

        public bool UseBackColor { get; set; }

        public bool UseForeColor { get; set; }

        public bool UseBorderColor { get; set; }
    }
}
