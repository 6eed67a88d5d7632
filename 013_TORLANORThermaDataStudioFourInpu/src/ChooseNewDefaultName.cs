/*
 * Dialog that asks for a new default name. The caller must pass the existing names to
 * SetBlacklistedItems before the text box changes. Each edit then enables Create only for a name
 * that is not already used and has at least three characters. Create stores the text in NewName
 * and closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TORLANOR.ThermaDataStudio.FourInputLogger {
	public partial class ChooseNewDefaultName : XtraForm {
		private string[] _BlacklistedItems;
		internal string NewName;

		public ChooseNewDefaultName() {
			InitializeComponent();
		}

		private void newDefaultName_TextChanged(object sender, EventArgs e) {
			// Both sides are upper-cased with the invariant culture, so typing "abc" matches an
			// existing "ABC".
			if (_BlacklistedItems.Contains(newDefaultName.Text.ToUpperInvariant())) {
				CreateNewDefaultButton.Enabled = false;
				toolTip1.SetToolTip(CreateNewDefaultButton, "A default with this name already exists");
			} else if (newDefaultName.Text.Length < 3) {
				toolTip1.SetToolTip(CreateNewDefaultButton, "A default needs to be at least 2 characters long");
				CreateNewDefaultButton.Enabled = false;
			} else {
				CreateNewDefaultButton.Enabled = true;
				toolTip1.SetToolTip(CreateNewDefaultButton, "Creates the default and closes this window");
			}
		}

		private void CreateNewDefaultButton_Click(object sender, EventArgs e) {
			// NewName keeps the casing as typed, and setting DialogResult closes the modal dialog.
			NewName = newDefaultName.Text;
			DialogResult = DialogResult.OK;
		}

		internal void SetBlacklistedItems(IEnumerable<LoggerSettingsRegistryWrapper> items) {
			List<string> names = new List<string>();
			foreach (LoggerSettingsRegistryWrapper item in items) {
				// Null entries are skipped, so they never block a name.
				if (item != null) {
					names.Add(item.InstrumentName.ToUpperInvariant());
				}
			}
			_BlacklistedItems = names.ToArray();
		}
	}
}
