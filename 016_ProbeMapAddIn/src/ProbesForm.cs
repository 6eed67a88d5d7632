/*
 * Builds a modal checklist with one row per probe, in the order of the given list. Each row shows
 * the probe's name and serial number and is ticked when its ID is in shown. After OK, the caller
 * reads ListToCreate and ListToRemove, which compare the final ticks against shown by probe ID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ProbeMapAddIn
{
    /// <summary>
    /// Lists the document's probes, ticked where the map shows them. On OK, the probes newly
    /// ticked are to be created on the map and the probes unticked removed from it.
    /// </summary>
    internal class ProbesForm : XtraForm
    {
        private readonly CheckedListBox probesList = new CheckedListBox { CheckOnClick = true };
        private readonly IList<IProbeInformation> probes;
        private readonly List<int> shown;

        public ProbesForm(IList<IProbeInformation> probes, List<int> shown, string mapName)
        {
            this.probes = probes;
            this.shown = shown;

            Text = "Select Probes - " + mapName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(320, 320);

            probesList.SetBounds(10, 10, 300, 260);
            foreach (var probe in probes)
            {
                probesList.Items.Add(probe.Name + " (" + probe.SerialNumber + ")", shown.Contains(probe.iProbeID));
            }

            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 154, Top = 285, Width = 75 };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 235, Top = 285, Width = 75 };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { probesList, okButton, cancelButton });
        }

        /// <summary>
        /// Ticked matches each probe with the row at the same index, so it depends on the rows
        /// having been added in the order of probes. It is evaluated again each time it is used.
        /// </summary>
        private IEnumerable<int> Ticked => probes.Where((p, i) => probesList.GetItemChecked(i)).Select(p => p.iProbeID);

        public IEnumerable<int> ListToCreate => Ticked.Where(id => !shown.Contains(id)).ToList();

        /// <summary>
        /// Example: shown = {1, 2} and the rows for probes 1 and 3 are ticked. ListToCreate gives
        /// {3}, because 1 is already shown, and ListToRemove gives {2}, because it is no longer
        /// ticked.
        /// </summary>
        public IEnumerable<int> ListToRemove => shown.Where(id => !Ticked.Contains(id)).ToList();
    }
}
