// Stands in for DevExpress.Utils.WordWrap (DevExpress WinForms, not served): the values the program uses.

namespace DevExpress.Utils
{
    public enum WordWrap
    {
        Default,
        NoWrap,
        Wrap
    }
}
