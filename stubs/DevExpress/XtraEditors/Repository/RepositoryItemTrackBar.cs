// Stands in for DevExpress.XtraEditors.Repository.RepositoryItemTrackBar (DevExpress WinForms, not served).
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTrackBar : RepositoryItem
    {
        private readonly TrackBar owner;

        public RepositoryItemTrackBar(TrackBar owner)
        {
            this.owner = owner;
            Labels = new TrackBarLabelCollection(this);
            LabelAppearance = new DevExpress.Utils.AppearanceObject(owner);
        }

        /// <summary>The labelled positions; the bar reaches the highest one.</summary>
        public TrackBarLabelCollection Labels { get; }

        public DevExpress.Utils.AppearanceObject LabelAppearance { get; }

        /// <summary>
        /// Stored only: this stub never draws the labels, unlike DevExpress, which shows them when
        /// this is true.
        /// </summary>
        public bool ShowLabels { get; set; }

        internal void LabelsChanged()
        {
            if (Labels.Count > 0)
                owner.Maximum = Labels.Max(l => l.Value);
        }
    }
}
