// Stands in for DevExpress.Utils.HorzAlignment (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.Utils
{
    public enum HorzAlignment
    {
        Default,
        Near,
        Center,
        Far
    }
}
