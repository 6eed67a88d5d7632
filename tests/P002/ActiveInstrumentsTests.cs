/*
 * Tests the active-instruments viewer against the fake host and document from ViewerRig, with no
 * real program behind it. The constructor clears the stored layout, fills the document with three
 * probes, initialises the viewer with the host and only then hands it the document. Open presses
 * the ribbon button and puts the control the viewer gives the host into a form. Each test then
 * drives readings, lateness, removals, printing or column clicks, and reads back rows, groups,
 * cells and registry values. The second class copies the viewer's assembly into the program's
 * extension folder and checks its live list in the running program.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using DataViewers.ActiveInstruments;
using Microsoft.Win32;
using TORLANOR.ThermaDataStudio.Help;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P002
{
    /// <summary>
    /// The active-instruments viewer as the host drives it: its ribbon button opens the list of the
    /// document's live instruments in a child window (shown here in a form under Xvfb).
    /// </summary>
    public class ActiveInstrumentsTests : IDisposable
    {
        /// <summary>
        /// Ribbon button id the viewer answers to; Press sends it with the document's guid, and the
        /// in-program test matches the same value against the button's Tag.
        /// </summary>
        static readonly Guid ButtonId = new Guid("{57ae8abd-926d-47a6-9cbf-de0361c7ba44}");
        /// <summary>
        /// Per-user registry key holding the list's layout: SortColumn and SortOrder values, and a
        /// Width subkey with one value per column name.
        /// </summary>
        const string LayoutKey = @"Software\TORLANOR Ltd\ThermaData Studio\Active Instruments";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own host, document,
        /// viewer and form.
        /// </summary>
        readonly ViewerHost host = new ViewerHost();
        readonly Doc doc = new Doc();
        readonly ActiveInstrumentsDataViewer viewer = new ActiveInstrumentsDataViewer();
        readonly Form form = new Form { Size = new Size(1300, 500) };

        public ActiveInstrumentsTests()
        {
            // Passing false means a missing key is not an error, so every test starts from the
            // default layout.
            Registry.CurrentUser.DeleteSubKeyTree(LayoutKey, false);
            // HighLimit 8 and LowLimit 0 are Probe's defaults, so 4.5 lies inside the limits;
            // signal and battery are set only here, for the icon cells.
            doc.Probes.Add(new Probe { iProbeID = 1, Name = "Freezer", SerialNumber = "A16501234:1", LastReading = 4.5m, BatteryLevel = 90, SignalStrength = 50 });
            // 9.5 is above the default high limit of 8, so RowsColourByLimits expects this row
            // pink.
            doc.Probes.Add(new Probe { iProbeID = 2, Name = "Fridge", SerialNumber = "A16501235:1", LastReading = 9.5m });
            // ProbeTypeClass 4 instead of the default 1; Job1 expects this probe to be left out of
            // the list.
            doc.Probes.Add(new Probe { iProbeID = 3, Name = "Hidden", SerialNumber = "A16501236:1", ProbeTypeClass = 4 });
            // The viewer is given its host before the document, the order the host itself would
            // use.
            viewer.InitializeDataViewer(host);
            viewer.DocumentAdded(doc);
        }

        public void Dispose()
        {
            viewer.Dispose();
            form.Dispose();
        }

        /// <summary>Presses the ribbon button and shows the child window the viewer hands the host.</summary>
        ActiveInstrumentsUserControl Open()
        {
            // State true asks for the window; the viewer answers through ShowMDIChild, which the
            // host records in Shown, so the last entry is this window.
            host.Press(ButtonId, true, doc.DocumentGuid);
            var wrapper = (WindowsFormsHost)host.Shown.Last().Item1;
            form.Controls.Add(wrapper.Adapter);
            form.Show();
            // One round of pending messages so the form and list are shown before the tests read
            // them.
            Application.DoEvents();
            return (ActiveInstrumentsUserControl)wrapper.Child;
        }

        /// <summary>
        /// Single throws when the view has no ListView among its direct children, or more than one.
        /// </summary>
        static ListView List(Control view) => view.Controls.OfType<ListView>().Single();

        /// <summary>
        /// Matches the row's first column text exactly; Single throws on a missing or duplicated
        /// name.
        /// </summary>
        static ListViewItem Row(Control view, string name) => List(view).Items.Cast<ListViewItem>().Single(i => i.Text == name);

        /// <summary>
        /// The column is found by its Name key and its Index picks the subitem, e.g. Freezer and
        /// ReadingHeader give "4.5°C".
        /// </summary>
        static string Cell(Control view, string name, string column) => Row(view, name).SubItems[List(view).Columns[column].Index].Text;

        /// <summary>
        /// Five rounds of pending messages, so updates queued as window messages after a document
        /// event are applied before asserting.
        /// </summary>
        static void Settle()
        {
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        [Fact]
        public void Job1_ListFollowsTheDocumentAndCloses()
        {
            // The viewer offers exactly one button, already enabled before any window is open.
            Assert.True(viewer.Buttons.Single().Enabled);
            var view = Open();
            // Sorted before comparing because the list's own order is not under test here; the
            // ProbeTypeClass 4 probe is absent.
            Assert.Equal(new[] { "Freezer", "Fridge" }, List(view).Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
            Assert.Equal("4.5°C", Cell(view, "Freezer", "ReadingHeader"));
            // The high limit 8 goes through Format: "0.0" plus "°C" gives "8.0°C".
            Assert.Equal("8.0°C", Cell(view, "Freezer", "HighLimitHeader"));
            Assert.Equal("ActiveInstrumentGroup", Row(view, "Freezer").Group.Name);

            // A new reading, Fridge removed and Freezer marked late by the host, all followed by
            // one reload.
            doc.Read(1, 6.5m);
            doc.Remove(2);
            host.Late(1, true);
            doc.RaiseReload();
            Settle();
            Assert.Equal("6.5°C", Cell(view, "Freezer", "ReadingHeader"));
            Assert.Equal("LateInstrumentsGroup", Row(view, "Freezer").Group.Name);
            // A removed probe stays listed, moved to its own group; Doc.Remove leaves it in the
            // probe list.
            Assert.Equal("RemovedInstruments", Row(view, "Fridge").Group.Name);

            // A fresh reading alone, with no lateness event from the host, brings Freezer back to
            // the active group.
            doc.Read(1, 7m);
            doc.RaiseReload();
            Settle();
            Assert.Equal("ActiveInstrumentGroup", Row(view, "Freezer").Group.Name);

            // State false closes the window: the host is told to hide it and the user control is
            // disposed.
            host.Press(ButtonId, false, doc.DocumentGuid);
            Assert.False(host.Shown.Last().Item3);
            Assert.True(view.IsDisposed);
        }

        /// <summary>
        /// Needs a printer with Letter paper as the default one (CUPS with its PDF printer here): the
        /// print dialog is accepted and the printed list lands where cups-pdf writes (its Out folder,
        /// under the user's home as the password file gives it), holding the rows' text.
        /// </summary>
        [Fact]
        public void Job2_PrintAndPreviewOnLetterForTheUsAudience()
        {
            // The US audience is what makes the viewer choose Letter paper, checked below.
            host.Audience = TargetAudience.US;
            var windowId = new Guid("2778b5f2-acf8-43c1-8646-ceb549eb0fff");
            // The sixth colon-separated field of the user's passwd line is the home folder.
            var home = File.ReadAllLines("/etc/passwd").Select(l => l.Split(':')).First(f => f[0] == Environment.UserName)[5];
            // Takes the last "Out " setting in cups-pdf's config, or ${HOME}/PDF when none exists,
            // and puts the home folder in.
            var pdfs = File.ReadAllLines("/etc/cups/cups-pdf.conf").Select(l => l.Trim()).Where(l => l.StartsWith("Out ")).Select(l => l.Substring(4).Trim())
                .DefaultIfEmpty("${HOME}/PDF").Last().Replace("${HOME}", home);
            // One second back, so a PDF stamped within the same coarse second still counts as new.
            var started = DateTime.Now.AddSeconds(-1);
            Open();
            PrintDocument previewed = null;
            // The Windows Forms timer ticks on the UI thread while modal dialogs pump messages: it
            // closes a preview, keeping its document, or else clicks the accept button of any
            // other form that has one, which accepts the print dialog.
            using (var timer = new Timer { Interval = 300, Enabled = true })
            {
                timer.Tick += (s, e) =>
                {
                    var preview = Application.OpenForms.OfType<PrintPreviewDialog>().FirstOrDefault();
                    if (preview != null)
                    {
                        previewed = preview.Document;
                        preview.Close();
                        return;
                    }
                    Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.AcceptButton != null)?.AcceptButton.PerformClick();
                };
                // An id that is not the viewer's window must not open a preview.
                host.RaisePrint(Guid.NewGuid(), true);
                Assert.Null(previewed);
                // Preview first, then a real print through the print dialog, both for the window
                // id.
                host.RaisePrint(windowId, true);
                host.RaisePrint(windowId, false);
            }
            Assert.Equal("ThermaData Studio - Active Instruments", previewed.DocumentName);
            Assert.Equal(PaperKind.Letter, previewed.DefaultPageSettings.PaperSize.Kind);
            // the printed PDFs' text, read again until the job has been written (other jobs may print too)
            string text = string.Empty;
            // Up to 100 tries of 100 ms, about ten seconds, for the printer to write the job.
            for (int i = 0; i < 100 && !text.Contains("Freezer"); i++)
            {
                System.Threading.Thread.Sleep(100);
                // Every PDF written since the start is turned into text by pdftotext and all
                // outputs are joined; a missing folder gives no files.
                text = string.Concat((Directory.Exists(pdfs) ? Directory.GetFiles(pdfs, "*.pdf") : new string[0]).Where(f => File.GetLastWriteTime(f) >= started)
                    .Select(f => System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + f + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }).StandardOutput.ReadToEnd()));
            }
            Assert.Contains("Freezer", text);
            Assert.Contains("Fridge", text);
            Assert.Contains("4.5", text);
        }

        [Fact]
        public void Job3_AddInstrumentAsksTheHostAndTheProbeMenuComesFromIt()
        {
            // The host offers one instrument type; the picker is expected to show a button named
            // by its Id.
            var wifi = new MenuEntry { Description = "WiFi logger" };
            host.Instruments.Add(wifi);
            var view = Open();
            // The timer clicks that button once the picker is open, since clicking the view's
            // button below waits for the picker to close.
            var timer = new Timer { Interval = 100, Enabled = true };
            timer.Tick += (s, e) =>
            {
                var link = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.Find(wifi.Id.ToString(), true)).OfType<Button>().FirstOrDefault();
                link?.PerformClick();
            };
            view.Controls.OfType<Button>().Single().PerformClick();
            timer.Dispose();
            Assert.Contains("Add " + wifi.Id, host.Asked);

            var rename = new MenuEntry { Description = "Rename..." };
            // A "-" description is expected to become a separator, so the rename entry lands at
            // index 1.
            host.Menu.Add(new MenuEntry { Description = "-" });
            host.Menu.Add(rename);
            var list = List(view);
            list.FocusedItem = Row(view, "Fridge");
            // The menu is built directly for the Fridge row through the private method, without a
            // real right-click.
            Private.Call(view, "CustomiseMenuForItem", Private.Get(view, "contextMenuStrip1"), Row(view, "Fridge"));
            var menu = (ContextMenuStrip)Private.Get(view, "contextMenuStrip1");
            Assert.IsType<ToolStripSeparator>(menu.Items[0]);
            menu.Items[1].PerformClick();
            // The host hears the entry's id and probe 2, Fridge's iProbeID.
            Assert.Contains("Menu " + rename.Id + " 2", host.Asked);
        }

        [Fact]
        public void Job4_SortHideAndResetColumnsKeptInTheRegistry()
        {
            var view = Open();
            var list = List(view);
            var reading = list.Columns["ReadingHeader"];
            // Two clicks on the same column: the first sorts ascending, the second descending,
            // marked by " ▼" in its header.
            Private.Call(view, "listView1_ColumnClick", list, new ColumnClickEventArgs(reading.Index));
            Private.Call(view, "listView1_ColumnClick", list, new ColumnClickEventArgs(reading.Index));
            Assert.EndsWith(" ▼", reading.Text);
            // Descending by reading: Fridge 9.5 before Freezer 4.5.
            Assert.Equal(new[] { "Fridge", "Freezer" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            using (var key = Registry.CurrentUser.OpenSubKey(LayoutKey))
            {
                Assert.Equal("ReadingHeader", key.GetValue("SortColumn"));
                Assert.Equal((int)SortOrder.Descending, key.GetValue("SortOrder"));
            }

            var access = list.Columns["AccessHeader"];
            // A header right-click arrives as ListView2's own event args.
            Private.Call(view, "listView1_ColumnRightClick", list, new ListView2.ColumnClickEventArgs2(access.Index));
            var menu = (ContextMenuStrip)Private.Get(view, "contextMenuStrip1");
            Assert.Equal("Hide 'Access'", menu.Items[0].Text);
            menu.Items[0].PerformClick();
            Assert.True(((ListView2)list).IsHidden(access));
            // A hidden column is stored as width 0 under the column's name.
            using (var key = Registry.CurrentUser.OpenSubKey(LayoutKey + @"\Width"))
                Assert.Equal(0, key.GetValue("AccessHeader"));

            // a new window restores the stored layout
            host.Press(ButtonId, false, doc.DocumentGuid);
            form.Controls.Clear();
            view = Open();
            list = List(view);
            Assert.True(((ListView2)list).IsHidden(list.Columns["AccessHeader"]));
            Assert.EndsWith(" ▼", list.Columns["ReadingHeader"].Text);

            Private.Call(view, "listView1_ColumnRightClick", list, new ListView2.ColumnClickEventArgs2(list.Columns["ReadingHeader"].Index));
            menu = (ContextMenuStrip)Private.Get(view, "contextMenuStrip1");
            Assert.Equal(new[] { "Manage Layout...", "Reset Layout to Factory Defaults" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
            // Resetting shows the hidden column again and drops the sort marker.
            menu.Items[1].PerformClick();
            Assert.False(((ListView2)list).IsHidden(list.Columns["AccessHeader"]));
            Assert.DoesNotContain("▼", list.Columns["ReadingHeader"].Text);
        }

        [Fact]
        public void RowsColourByLimitsAndShowDishTempSerialAndSignalBands()
        {
            // The serial is taken from the name's trailing part, leaving "Dish BLUE" as the row
            // text; the low limit shows "-".
            doc.Probes.Add(new Probe { iProbeID = 4, Name = "Dish BLUE 12345", TypeName = "DISHTEMP Blue", LastReading = 1m });
            doc.Probes.Add(new Probe { iProbeID = 5, Name = "Cold", SerialNumber = "A16501237:1", LastReading = -1m });
            var view = Open();
            // -1 is below the low limit 0, 9.5 above the high limit 8, and 4.5 inside, giving
            // light blue, pink and the normal window colour.
            Assert.Equal(Color.LightBlue, Row(view, "Cold").BackColor);
            Assert.Equal(Color.Pink, Row(view, "Fridge").BackColor);
            Assert.Equal(SystemColors.Window, Row(view, "Freezer").BackColor);
            Assert.Equal("12345", Cell(view, "Dish BLUE", "SerialNumberHeader"));
            Assert.Equal("-", Cell(view, "Dish BLUE", "LowLimitHeader"));
            // Signal and battery are shown as icon-font glyphs; Fridge has no signal value and
            // shows "-".
            Assert.Equal("\uE86E", Cell(view, "Freezer", "SignalStrengthHeader"));
            Assert.Equal("\uE855", Cell(view, "Freezer", "BatteryLevelHeader"));
            Assert.Equal("-", Cell(view, "Fridge", "SignalStrengthHeader"));
        }

        [Fact]
        public void ADishTempNamedEndingInBlueIsListedWithNoSerial()
        {
            doc.Probes.Add(new Probe { iProbeID = 4, Name = "DishTemp Blue", TypeName = "DISHTEMP Blue", LastReading = 1m });
            var view = Open();
            Assert.Equal(string.Empty, Cell(view, "DishTemp Blue", "SerialNumberHeader"));
        }

        [Fact]
        public void RemovedInstrumentsSortLastWhicheverTheOrder()
        {
            var view = Open();
            var list = List(view);
            // Freezer is removed before sorting by name, where it would otherwise come first.
            doc.Remove(1);
            Settle();
            var name = list.Columns["sensorNameHeader"];
            Private.Call(view, "listView1_ColumnClick", list, new ColumnClickEventArgs(name.Index));
            // Ascending, then descending, and the removed row stays last both times.
            Assert.Equal("Freezer", list.Items[list.Items.Count - 1].Text);
            Private.Call(view, "listView1_ColumnClick", list, new ColumnClickEventArgs(name.Index));
            Assert.Equal("Freezer", list.Items[list.Items.Count - 1].Text);
        }

        [Fact]
        public void WithoutTheActiveInstrumentsHostTheViewerStaysInert()
        {
            var plain = new PlainHost();
            var inert = new ActiveInstrumentsDataViewer();
            inert.InitializeDataViewer(plain);
            // PlainHost lacks the active-instruments interfaces, so the viewer adds no ribbon
            // button.
            Assert.Empty(inert.Buttons);
            Assert.Equal(new[] { "RemoveAddInstrumentButtons" }, host.Asked);
        }
    }
}

namespace TORLANOR.ThermaDataStudio.Tests.P002
{
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using TORLANOR.ThermaDataStudio.Standard;
    using TORLANOR.ThermaDataStudio.Tests.P031;
    using Xunit;

    /// <summary>
    /// The viewer in the program: placed in the add-ins folder, loaded at the start, its ribbon
    /// button opens the list of the live document's instruments, which follows new readings and
    /// new probes.
    /// </summary>
    public class ActiveInstrumentsInTheProgramTests
    {
        [Fact]
        public void TheProgramLoadsTheViewerAndItsButtonOpensTheLiveList()
        {
            // The assembly's simple name serves both as the folder name and as the DLL's file
            // name.
            var name = typeof(global::DataViewers.ActiveInstruments.ActiveInstrumentsDataViewer).Assembly.GetName().Name;
            var folder = Path.Combine(Controller.PrivilegedExtensionDirectory, name);
            Directory.CreateDirectory(folder);
            // Overwrites any copy left from an earlier run; the finally block deletes the whole
            // folder again.
            File.Copy(typeof(global::DataViewers.ActiveInstruments.ActiveInstrumentsDataViewer).Assembly.Location, Path.Combine(folder, name + ".dll"), true);
            try
            {
                using (var host = new Host())
                {
                    host.Start();
                    host.Controller.RequestNewDocument();
                    // The value returned is the probe id that SignalNewReading needs below.
                    int probe = host.AddProbeWithReadings("A16501234:1", 4m);
                    Application.DoEvents();
                    // The viewer's button is found by its Tag holding the same button guid used in
                    // the tests above.
                    var button = host.Window.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripButton>())
                        .Single(b => b.Tag is System.Guid id && id == new System.Guid("{57ae8abd-926d-47a6-9cbf-de0361c7ba44}"));
                    Assert.True(button.Enabled);
                    button.PerformClick();
                    Application.DoEvents();
                    // The list is searched by its control name in every MDI child window.
                    var list = host.Window.MdiChildren.SelectMany(f => f.Controls.Find("listView1", true)).OfType<ListView>().Single();
                    var row = list.Items.Cast<ListViewItem>().Single();
                    var reading = list.Columns.Cast<ColumnHeader>().Single(c => c.Name == "ReadingHeader").Index;
                    // Only the start is checked, so the program's decimal places and units do not
                    // matter.
                    Assert.StartsWith("4°", row.SubItems[reading].Text);

                    host.Controller.SignalNewReading(7m, System.DateTime.Now, probe);
                    var until = System.DateTime.Now.AddSeconds(3);
                    // Pumps messages for up to three seconds until the live reading shows.
                    while (!row.SubItems[reading].Text.StartsWith("7°") && System.DateTime.Now < until)
                        Application.DoEvents();
                    Assert.StartsWith("7°", row.SubItems[reading].Text);

                    // a probe connected while the list is open appears in it
                    host.AddProbeWithReadings("A16501235:1", 5m);
                    until = System.DateTime.Now.AddSeconds(3);
                    // The same wait, until the newly connected probe's row appears.
                    while (list.Items.Count < 2 && System.DateTime.Now < until)
                        Application.DoEvents();
                    Assert.Equal(2, list.Items.Count);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
