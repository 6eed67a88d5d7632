// Stands in for DevExpress.Utils.FormatInfo (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.Utils
{
    public class FormatInfo
    {
        public string FormatString { get; set; } = string.Empty;

        public FormatType FormatType { get; set; }
    }
}
