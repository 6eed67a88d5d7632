// Stands in for DevExpress.Utils.FormatType (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.Utils
{
    public enum FormatType
    {
        None,
        Numeric,
        DateTime,
        Custom
    }
}
