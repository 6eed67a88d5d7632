// Stands in for DevExpress.XtraEditors.Repository.TrackBarLabelCollection (DevExpress WinForms, not served).
using System.Collections.ObjectModel;

namespace DevExpress.XtraEditors.Repository
{
    public class TrackBarLabelCollection : Collection<TrackBarLabel>
    {
        private readonly RepositoryItemTrackBar owner;

        internal TrackBarLabelCollection(RepositoryItemTrackBar owner)
        {
            this.owner = owner;
        }

        public void AddRange(TrackBarLabel[] labels)
        {
            foreach (var label in labels)
                Add(label);
            owner.LabelsChanged();
        }
    }
}
