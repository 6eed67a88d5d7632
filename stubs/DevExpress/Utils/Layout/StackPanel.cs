// Stands in for DevExpress.Utils.Layout.StackPanel (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.Utils.Layout
{
    public class StackPanel : System.Windows.Forms.FlowLayoutPanel, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
