/*
 * Shows a modal dialog with two multi-select lists, for shown and hidden columns, and Hide and
 * Show buttons that move the selected headers between them. The caller passes the column headers
 * and the two sort-arrow suffixes, shows the dialog, and after OK reads the final split back with
 * GetShown and GetHidden. Headers named in ActiveInstrumentsUserControl.ForcedColumns never leave
 * the list they start in. The items are the caller's own ColumnHeader objects, so they can be
 * matched back directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DataViewers.ActiveInstruments
{
    /// <summary>
    /// Lets the user move columns between shown and hidden. Column titles are listed without the
    /// sort arrows.
    /// </summary>
    internal class ChooseColumns : XtraForm
    {
        private readonly ListBox shownList = new ListBox();
        private readonly ListBox hiddenList = new ListBox();
        private readonly string ascendingSuffix;
        private readonly string descendingSuffix;

        /// <summary>
        /// The two suffixes are removed from every title the lists display; the headers themselves
        /// keep their text.
        /// </summary>
        public ChooseColumns(List<ColumnHeader> shown, List<ColumnHeader> hidden, string ascendingSuffix, string descendingSuffix)
        {
            this.ascendingSuffix = ascendingSuffix;
            this.descendingSuffix = descendingSuffix;

            Text = "Manage Layout";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(440, 300);

            foreach (var list in new[] { shownList, hiddenList })
            {
                list.DisplayMember = nameof(ColumnHeader.Text);
                // Only the displayed string changes: a header whose Text is "Time" followed by
                // ascendingSuffix is listed as just "Time", and its Text stays as it was.
                list.Format += (s, e) => e.Value = StripSort(((ColumnHeader)e.ListItem).Text);
                // MultiExtended lets Shift and Ctrl select several columns, so one click of Hide
                // or Show moves them all.
                list.SelectionMode = SelectionMode.MultiExtended;
                list.Size = new System.Drawing.Size(170, 220);
                list.Top = 30;
            }

            shownList.Left = 10;
            hiddenList.Left = 260;
            // Each list keeps the order of the list passed in; columns moved later are added at
            // the end of the other list.
            shownList.Items.AddRange(shown.Cast<object>().ToArray());
            hiddenList.Items.AddRange(hidden.Cast<object>().ToArray());

            var hideButton = new Button { Text = "Hide >", Left = 185, Top = 100, Width = 70 };
            hideButton.Click += (s, e) => MoveSelected(shownList, hiddenList);
            var showButton = new Button { Text = "< Show", Left = 185, Top = 140, Width = 70 };
            showButton.Click += (s, e) => MoveSelected(hiddenList, shownList);
            // These buttons close the dialog with their DialogResult, and AcceptButton and
            // CancelButton give them Enter and Esc. Moves already made stay in the lists either
            // way; the result tells the caller whether to read them.
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 270, Top = 262, Width = 75 };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 355, Top = 262, Width = 75 };
            AcceptButton = okButton;
            CancelButton = cancelButton;

            Controls.AddRange(new Control[]
            {
                new Label { Text = "Shown", Left = 10, Top = 10, AutoSize = true },
                new Label { Text = "Hidden", Left = 260, Top = 10, AutoSize = true },
                shownList, hiddenList, hideButton, showButton, okButton, cancelButton
            });
        }

        /// <summary>
        /// Returns a new list in display order, so later changes to the dialog do not alter it.
        /// </summary>
        public IEnumerable<ColumnHeader> GetShown()
        {
            return shownList.Items.Cast<ColumnHeader>().ToList();
        }

        public IEnumerable<ColumnHeader> GetHidden()
        {
            return hiddenList.Items.Cast<ColumnHeader>().ToList();
        }

        /// <summary>
        /// Moves the selected columns; the columns the list never lets the user hide stay.
        /// </summary>
        internal static void MoveSelected(ListBox from, ListBox to)
        {
            // Copied with ToList because removing items from the list changes SelectedItems while
            // the loop runs.
            foreach (var column in from.SelectedItems.Cast<ColumnHeader>().ToList())
            {
                // A forced column stays where it is, while the other selected columns still move.
                if (ActiveInstrumentsUserControl.ForcedColumns.Contains(column.Name))
                {
                    continue;
                }

                from.Items.Remove(column);
                to.Items.Add(column);
            }
        }

        private string StripSort(string text)
        {
            // Each suffix is removed wherever it occurs in the title, not only at its end.
            return text.Replace(ascendingSuffix, string.Empty).Replace(descendingSuffix, string.Empty);
        }
    }
}
