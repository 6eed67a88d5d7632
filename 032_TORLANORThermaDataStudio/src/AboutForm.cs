/*
 * Shows the program and its add-ins with their versions in a list that fills the form. The
 * constructor makes one row for the entry assembly and one for each add-in, and MakeList turns the
 * rows into a details-view ListView. Each list item keeps its row's Tag, the assembly behind that
 * row, in its own Tag.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Win32.Forms;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// About: the program and each add-in with its version.
    /// </summary>
    internal class AboutForm : Form
    {
        public AboutForm(List<object> listOfAddIns)
        {
            Text = "About " + Win32.Properties.Resources.ApplicationName;
            Size = new Size(520, 400);
            StartPosition = FormStartPosition.CenterParent;
            // The first row is always the program itself; the null-conditional calls leave its
            // Version null when there is no entry assembly.
            var rows = new List<AboutUsGridControlRow>
            {
                new AboutUsGridControlRow { Description = Win32.Properties.Resources.ApplicationName, Version = Assembly.GetEntryAssembly()?.GetName().Version?.ToString(), Tag = Assembly.GetEntryAssembly() }
            };
            // OfType skips any entry that is null or does not implement IStudioExtension, so those
            // get no row.
            rows.AddRange(listOfAddIns.OfType<IStudioExtension>().Select(a => new AboutUsGridControlRow { Description = a.Name, Version = a.Version?.ToString(), Tag = a.GetAssemblyOfUnderlyingType() }));
            Controls.Add(MakeList(rows));
        }

        internal static ListView MakeList(IEnumerable<AboutUsGridControlRow> rows)
        {
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, Name = "aboutList" };
            list.Columns.Add("Component", 300);
            list.Columns.Add("Version", 150);
            foreach (var row in rows)
            {
                list.Items.Add(new ListViewItem(new[] { row.Description, row.Version }) { Tag = row.Tag });
            }
            return list;
        }
    }
}
