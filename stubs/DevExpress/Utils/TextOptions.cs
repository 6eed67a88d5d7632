// Stands in for DevExpress.Utils.TextOptions (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.Utils
{
    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }

        public VertAlignment VAlignment { get; set; }

        public WordWrap WordWrap { get; set; }
    }
}
