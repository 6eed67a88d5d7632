// Stands in for DevExpress.XtraEditors.Controls.EditorButtonCollection (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

using System.Collections.Generic;

namespace DevExpress.XtraEditors.Controls
{
    public class EditorButtonCollection : List<EditorButton>
    {
    }
}
