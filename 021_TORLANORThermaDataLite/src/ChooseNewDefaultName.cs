/*
 * Asks for a name for a new default and refuses names already in use. SetBlacklistedItems must run
 * before any typing, because the text-changed check reads the list it builds. That check enables
 * Create only for a name that is not in the list and has at least three characters. Clicking
 * Create stores the typed text in NewName and closes the dialog with OK.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataLite
{

    public partial class ChooseNewDefaultName : XtraForm
    {
        string[] _BlacklistedItems = null;
        internal string NewName = null;
        public ChooseNewDefaultName()
        {
            InitializeComponent();
        }

        private void newDefaultName_TextChanged(object sender, EventArgs e)
        {
            // Both the typed text and the list entries are lowercased, so "Oven" is rejected when
            // "OVEN" exists.
            if (_BlacklistedItems.Contains(newDefaultName.Text.ToLowerInvariant()))
            {
                CreateNewDefaultButton.Enabled = false;
                toolTip1.SetToolTip(CreateNewDefaultButton, "A default with this name already exists");
            }
            else if (newDefaultName.Text.Length < 3)
            {
                toolTip1.SetToolTip(CreateNewDefaultButton, "A default needs to be at least 2 characters long");
                CreateNewDefaultButton.Enabled = false;
            }
            else
            {
                CreateNewDefaultButton.Enabled = true;
                toolTip1.SetToolTip(CreateNewDefaultButton, "Creates the default and closes this window");
            }
        }

        private void CreateNewDefaultButton_Click(object sender, EventArgs e)
        {
            // NewName keeps the text as typed, with its original case.
            NewName = newDefaultName.Text;
            // Setting DialogResult on a modal form closes it, and the caller reads NewName
            // afterwards.
            DialogResult = DialogResult.OK;
        }

        internal void SetBlacklistedItems(IEnumerable<LoggerSettingsRegistryWrapper> items)
        {
            List<string> blacklist = new List<string>();
            foreach (LoggerSettingsRegistryWrapper defaults in items)
            {
                // Null entries are skipped, and duplicate names do no harm to the Contains check.
                if (defaults != null)
                    blacklist.Add(defaults.InstrumentName.ToLowerInvariant());
            }
            _BlacklistedItems = blacklist.ToArray();
        }
    }
}
