// Stands in for DevExpress.XtraEditors.LabelAutoSizeMode (DevExpress WinForms, not served): the values the program uses.

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode
    {
        Default,
        None,
        Horizontal,
        Vertical
    }
}
