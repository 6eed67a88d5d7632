// Stands in for DevExpress.XtraWaitForm.ProgressPanel (DevExpress WinForms, not served): the members the program calls, on real WinForms controls.

namespace DevExpress.XtraWaitForm
{
    public class ProgressPanel : System.Windows.Forms.ProgressBar
    {
        public ProgressPanel()
        {
            Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        }

        public System.Drawing.ContentAlignment ContentAlignment { get; set; }
    }
}
