/*
 * Window for managing stored logger defaults. It shows a list of DefaultsManager's entries on the
 * left, a SettingUpTCLogger editor filling the rest, and a row beneath with a name box and Add,
 * Save, Delete and Close buttons. Picking an entry loads it into the editor. Add stores the
 * editor's values under the typed name, Save copies them over the picked entry, and Delete removes
 * that entry. After Add and Delete the list is rebuilt from DefaultsManager so it matches the
 * store.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataLogger.Thermocouple;

namespace TCLogger
{
    /// <summary>
    /// Lists the stored defaults and lets them be added, changed and deleted.
    /// </summary>
    internal class DefaultsDisplayForm : XtraForm
    {
        private readonly IMSDataSourceHost host;
        private readonly ListBox defaults = new ListBox { Dock = DockStyle.Left, Width = 160 };
        /// <summary>
        /// Name for a new default; at most 32 characters can be typed.
        /// </summary>
        private readonly TextEdit newName = new TextEdit { Width = 150, MaxLength = 32 };
        private readonly SettingUpTCLogger editor = new SettingUpTCLogger { Dock = DockStyle.Fill };

        public DefaultsDisplayForm(IMSDataSourceHost host)
        {
            this.host = host;
            Text = "Logger Defaults";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(900, 640);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            var add = new SimpleButton { Text = "Add" };
            var save = new SimpleButton { Text = "Save" };
            var delete = new SimpleButton { Text = "Delete" };
            var close = new SimpleButton { Text = "Close", DialogResult = DialogResult.Cancel };
            buttons.Controls.AddRange(new Control[] { newName, add, save, delete, close });
            // The Fill editor is added first because WinForms docks the last-added controls first.
            // That way the button row and the list claim their edges before the editor takes the
            // remaining space.
            Controls.Add(editor);
            Controls.Add(defaults);
            Controls.Add(buttons);
            CancelButton = close;

            editor.Initialise(host);
            add.Click += (sender, e) => AddDefault(newName.Text);
            save.Click += (sender, e) => SaveSelected();
            delete.Click += (sender, e) => DeleteSelected();
            defaults.SelectedIndexChanged += (sender, e) => ShowSelected();
            FillList();
        }

        /// <summary>
        /// Null when nothing is picked, which Save, Delete and ShowSelected treat as nothing to do.
        /// </summary>
        private StoredLoggerSettings Selected => defaults.SelectedItem as StoredLoggerSettings;

        private void FillList()
        {
            defaults.Items.Clear();
            foreach (var stored in DefaultsManager.DefaultSettings)
            {
                defaults.Items.Add(stored);
            }
        }

        private void ShowSelected()
        {
            if (Selected != null)
            {
                // Each stored default is loaded into the editor as a type K thermocouple setup.
                editor.Initialise(Selected, ThermoCoupleInputType.TypeK);
            }
        }

        /// <summary>
        /// Stores the settings on screen under a new name.
        /// </summary>
        internal void AddDefault(string name)
        {
            // A blank, whitespace-only or already used name is refused with a warning, and nothing
            // is stored.
            if (string.IsNullOrWhiteSpace(name) || DefaultsManager.ContainsKey(name))
            {
                XtraMessageBox.Show("Enter a name that is not already used.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The entry is created in DefaultsManager first and then filled from the editor. The
            // list is rebuilt afterwards so the new name appears.
            var added = DefaultsManager.AddSettings(name);
            added.CopyFrom(editor);
            FillList();
        }

        private void SaveSelected()
        {
            // Overwrites the picked entry in place; the list is not rebuilt, since no name
            // changes.
            Selected?.CopyFrom(editor);
        }

        private void DeleteSelected()
        {
            if (Selected != null)
            {
                DefaultsManager.DeleteSetting(Selected.SettingName);
                // Rebuilding clears the list, so nothing is picked after a delete.
                FillList();
            }
        }

        internal SettingUpTCLogger Editor => editor;
    }
}
