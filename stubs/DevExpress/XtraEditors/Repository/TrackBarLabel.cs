// Stands in for DevExpress.XtraEditors.Repository.TrackBarLabel (DevExpress WinForms, not served).
namespace DevExpress.XtraEditors.Repository
{
    public class TrackBarLabel
    {
        public string Label { get; set; }

        public int Value { get; set; }
    }
}
