// Stands in for DevExpress.XtraEditors.TrackBarControl (DevExpress WinForms, not served): a WinForms TrackBar.
namespace DevExpress.XtraEditors
{
    public class TrackBarControl : System.Windows.Forms.TrackBar
    {
        private DevExpress.XtraEditors.Repository.RepositoryItemTrackBar properties;

        public DevExpress.XtraEditors.Repository.RepositoryItemTrackBar Properties => properties ?? (properties = new DevExpress.XtraEditors.Repository.RepositoryItemTrackBar(this));
    }
}
