/*
 * Dialog that asks for a new default name. Each text edit enables the Create button only when the
 * lowercased text is at least 3 characters and is not among the blacklisted names. Clicking Create
 * stores the text in NewName and closes with OK. SetBlacklistedItems must run before any text
 * change, because the handler reads the blacklist.
 */
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TORLANOR.StainlessSteelPro
{
    public partial class ChooseNewDefaultName : XtraForm
    {
        /// <summary>
        /// Lowercased instrument names; null until SetBlacklistedItems runs.
        /// </summary>
        private string[] _BlacklistedItems;
        internal string NewName;

        #region

        public ChooseNewDefaultName()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        private void newDefaultName_TextChanged(object sender, EventArgs e)
        {
            // Both sides are lowercased, so the check ignores case: "Alpha" matches a stored
            // "alpha".
            if (_BlacklistedItems.Contains(newDefaultName.Text.ToLowerInvariant()))
            {
                CreateNewDefaultButton.Enabled = false;
                toolTip1.SetToolTip(CreateNewDefaultButton,"A default with this name already exists");
            }
            else if (newDefaultName.Text.Length < 3)
            {
                // Reached for non-blacklisted text shorter than 3, e.g. "ab".
                toolTip1.SetToolTip(CreateNewDefaultButton,"A default needs to be at least 2 characters long");
                CreateNewDefaultButton.Enabled = false;
            }
            else
            {
                CreateNewDefaultButton.Enabled = true;
                toolTip1.SetToolTip(CreateNewDefaultButton,"Creates the default and closes this window");
            }
        }

        private void CreateNewDefaultButton_Click(object sender, EventArgs e)
        {
            // Assigned before DialogResult, so a caller sees the name once ShowDialog returns OK.
            NewName = newDefaultName.Text;
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        #endregion

        #region

        internal void SetBlacklistedItems(IEnumerable<LoggerSettingsRegistryWrapper> items)
        {
            List<string> blacklisted = new List<string>();

            foreach (LoggerSettingsRegistryWrapper item in items)
            {
                // Null entries are skipped; duplicate names are kept, which Contains tolerates.
                if (item != null)
                {
                    blacklisted.Add(item.InstrumentName.ToLowerInvariant());
                }
            }

            _BlacklistedItems = blacklisted.ToArray();
        }

        #endregion
    }
}
