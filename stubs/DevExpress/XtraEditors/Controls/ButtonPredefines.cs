// Stands in for DevExpress.XtraEditors.Controls.ButtonPredefines (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Glyph,
        Combo,
        SpinUp,
        SpinDown,
        DropDown,
        Ellipsis
    }
}
