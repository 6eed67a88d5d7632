// Stands in for DevExpress.XtraBars.Ribbon.RecentItemControl (DevExpress WinForms, not served): a backstage view.
namespace DevExpress.XtraBars.Ribbon
{
    public class RecentItemControl : System.Windows.Forms.Panel
    {
        public string Title
        {
            get => Text;
            set => Text = value;
        }

        public new DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        public RecentStackPanel DefaultContentPanel { get; set; }

        public RecentStackPanel MainPanel { get; set; }
    }
}
