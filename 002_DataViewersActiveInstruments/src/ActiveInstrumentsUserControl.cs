/*
 * Shows the host document's probes as rows of an owner-drawn, grouped list view that refreshes
 * every second. It also lets the user choose, hide, reorder, size and sort columns, and keeps that
 * layout in the current user's registry. Rows enter through AddIfNotAlreadyInList, once for each
 * listed probe at Load and on every ProbeAdded call from a fresh thread. When the write lock can't
 * be taken within 10 ms, the request is queued and a background loop started by the Load handler
 * retries it. UpdateItem fills every cell of a row from an IProbeInformation and picks the row's
 * group and colour from the removed and lateness dictionaries, which the host callbacks edit.
 * Changes to the list reach the UI thread through Invoke or BeginInvoke.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using DataViewerPipelineCommon;
using DataViewers.ActiveInstruments.Helper;
using DevExpress.XtraEditors;
using TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces;
using TORLANOR.ThermaDataStudio.CommonInterfaces4;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Help;
using TORLANOR.ThermaDataStudio.Logging;
using Humanizer;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using MSDataViewer.AddInViews;

namespace DataViewers.ActiveInstruments
{
    public partial class ActiveInstrumentsUserControl : XtraUserControl, IActiveInstrumentsWindow
    {
        /// <summary>
        /// The document's GUID, passed back to the host when asking for a probe's menu entries and
        /// when reporting a menu click.
        /// </summary>
        private Guid DocumentID;

        /// <summary>
        /// Write lock that serialises row adds and value updates coming from worker threads.
        /// Dispose sets it to null, and the add paths and the catch-up loop stop when they see
        /// null.
        /// </summary>
        private ReaderWriterLockSlim lockObject = new ReaderWriterLockSlim();
        /// <summary>
        /// Names of columns whose header right-click menu offers no Hide entry. They are compared
        /// with ColumnHeader.Name, which FixColumnNames fills in.
        /// </summary>
        internal static string[] ForcedColumns = new string[] { "sensorNameHeader", "ReadingHeader", "LastUpdatedHeader", "configureHeader" };
        private IMSDocument theDocument;
        private IDiagnosticsLogger diagnosticsLogger = null;
        /// <summary>
        /// Column widths keyed by column name, as InitializeComponent left them before any saved
        /// layout was applied. ResetLayout_Click and ManageLayout_Click scale them with
        /// Dpi.GetResponsiveColumnWidth.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> DesignerWidths = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// Column display indexes keyed by name, captured with the widths. ResetLayout_Click
        /// restores every column to these positions.
        /// </summary>
        private readonly ConcurrentDictionary<string, int> DesignerIndexes = new ConcurrentDictionary<string, int>();
        /// <summary>
        /// Adds that could not get the write lock in time. Each entry pairs a probe ID with the
        /// callback that fetches its information, and CatchUpLateAdds takes them off one at a time.
        /// </summary>
        private readonly ConcurrentQueue<Tuple<int, Func<int, IProbeInformation>>> queueAdd = new ConcurrentQueue<Tuple<int, Func<int, IProbeInformation>>>();
        /// <summary>
        /// Created only when the OS major version is below 10. It holds the symbol font file
        /// written out from the resources.
        /// </summary>
        private PrivateFontCollection privateFonts = null;
        private Font _autoArchiving = new Font("Segoe UI", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
        private Font _symbolFont = new Font("Segoe UI Symbol", 12);
        private Font _win10Symbol = new Font("Segoe MDL2 Assets", 12);
        private Font _win10Small = new Font("Segoe MDL2 Assets", 9);
        /// <summary>
        /// Placeholder text for cells with no value. CustomiseMenuForItem also treats a host menu
        /// entry whose description equals this string as a separator.
        /// </summary>
        private const string emptyColumnPattern = "-";
        private Font _normalEntryFont = new Font("Segoe UI", 9);
        private Font _readingEntryFont = new Font("Segoe UI", 9F, FontStyle.Bold);
        private readonly IMSDataViewerHost2 theHost;
        private readonly Assembly humanizerAssembly;
        /// <summary>
        /// The WinForms Form reached through the WPF host in the Load handler, or null if none was
        /// found. It is used as the owner for dialogs and host requests and for placing the add
        /// button.
        /// </summary>
        private Form realParent;
        /// <summary>
        /// True while the constructor and RestoreLayout are setting columns, so the width and
        /// reorder events those changes raise don't write to the registry.
        /// </summary>
        private bool inhibitSavingLayoutChanges = false;

        /// <summary>
        /// Rejects a null document or host. Below OS version 10 it loads a private symbol font,
        /// then builds the controls, names the columns and snapshots their initial widths and
        /// positions.
        /// </summary>
        public ActiveInstrumentsUserControl(IMSDocument document, IMSDataViewerHost2 theHost, Assembly humanizerAssembly)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (theHost == null)
            {
                throw new ArgumentNullException(nameof(theHost));
            }

            // On these systems the symbol glyphs come from a font file. The file is written next
            // to the assembly first, and to a per-user cache folder if that write is refused.
            if (Environment.OSVersion.Version.Major < 10)
            {
                bool setup = false;
                privateFonts = new PrivateFontCollection();
                // The font file is expected beside this assembly's own file. An existing file
                // there is reused and not rewritten.
                var file = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "SegMDL2.ttf");
                if (!File.Exists(file))
                {
                    try
                    {
                        File.WriteAllBytes(file, Properties.Resources.SegMDL2);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Only UnauthorizedAccessException switches to the per-user folder. Any
                        // other exception from this write leaves the constructor.
                        setup = true;
                    }
                }

                if (setup)
                {
                    // Fallback folder under LocalApplicationData, created if missing.
                    var directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TORLANOR Ltd\\ThermaData™ Studio\\Font Cache");
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    var file2 = Path.Combine(directory, "SegMDL2.ttf");
                    // If this write fails too, the error is swallowed and file still points at the
                    // first path. The Exists check below then decides whether the private font is
                    // used.
                    try
                    {
                        File.WriteAllBytes(file2, Properties.Resources.SegMDL2);
                        file = file2;
                    }
                    catch { }
                }

                if (File.Exists(file))
                {
                    privateFonts.AddFontFile(file);
                    // The three symbol fonts are replaced only when the collection really gained a
                    // family. Otherwise the fonts created at field initialisation stay in place.
                    if (privateFonts.Families.Length > 0 && File.Exists(file))
                    {
                        // dispose difficult fonts
                        if (SymbolFont != null)
                        {
                            SymbolFont.Dispose();
                            SymbolFont = null;
                        }
                        if (Win10Symbol != null)
                        {
                            Win10Symbol.Dispose();
                            Win10Symbol = null;
                        }
                        if (Win10Small != null)
                        {
                            Win10Small.Dispose();
                            Win10Small = null;
                        }

                        // All three new fonts use the first loaded family. Two follow
                        // GetSymbolSize and the small one is fixed at 9 points.
                        SymbolFont = new Font(privateFonts.Families[0], GetSymbolSize());
                        Win10Symbol = new Font(privateFonts.Families[0], GetSymbolSize());
                        Win10Small = new Font(privateFonts.Families[0], 9);
                    }
                }
            }

            // Blocks registry writes until the Load handler clears the flag, because building and
            // naming the columns raises width events.
            this.inhibitSavingLayoutChanges = true;
            InitializeComponent();
            // InitializeComponent gives the column headers no Name. FixColumnNames copies each
            // field's name onto its header, and every switch on a column name, every dictionary
            // key and every registry value depends on that.
            FixColumnNames(this.listView1);
            // Snapshot taken before RestoreLayout runs in Load, so it records
            // InitializeComponent's layout rather than a saved one.
            foreach (ColumnHeader item in listView1.Columns)
            {
                DesignerWidths[item.Name] = item.Width;
                DesignerIndexes[item.Name] = item.DisplayIndex;
            }

            this.DocumentID = document.DocumentGuid;
            theDocument = document;
            this.theHost = theHost;
            this.humanizerAssembly = humanizerAssembly;
            // The sorter's SortColumn and SortOrder are later read by SaveLayout and
            // UpdateColumnsWithSort and written by RestoreLayout.
            this.listView1.ListViewItemSorter = new ActiveInstrumentsUserSorter();
        }

        /// <summary>
        /// Returns 14 points at exactly 96 DPI and 12 at any other DPI. At 144 DPI, for example,
        /// the symbol fonts are 12 points.
        /// </summary>
        private float GetSymbolSize()
        {
            if (this.DeviceDpi == 96)
            {
                return 14F;
            }

            return 12F;
        }

        /// <summary>
        /// Finds names for unnamed columns by reflection. It walks up from the list's parent to the
        /// first control that has a non-public instance field named after list.Name holding this
        /// list. Then, for each unnamed column, it copies the name of a field on that control whose
        /// type matches the column's type exactly and which refers to that column.
        /// </summary>
        private static void FixColumnNames(ListView list)
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            List<ColumnHeader> results = new List<ColumnHeader>();
            foreach (ColumnHeader c in list.Columns)
            {
                if (string.IsNullOrEmpty(c.Name))
                {
                    results.Add(c);
                }
            }

            // Nothing to do when every column already has a name.
            if (results.Count == 0)
            {
                return;
            }

            Control myform;
            myform = list.Parent;
            // Stops at the first ancestor whose field of that name refers to this exact list. If
            // no ancestor has one, myform ends as null and no column is renamed.
            while (myform != null)
            {
                var field = myform.GetType().GetField(list.Name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                {
                    if ((field.GetValue(myform)) == list)
                    {
                        break;
                    }
                }
                myform = myform.Parent;

            }

            if (myform != null)
            {
                foreach (var ch in results)
                {
                    FieldInfo name = null;
                    foreach (var item in myform.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                    {
                        if (item.FieldType == ch.GetType())
                        {
                            if (item.GetValue(myform) == ch)
                            {
                                name = item;
                                break;
                            }
                        }
                    }

                    // A column with no matching field, or whose renaming throws, keeps its empty
                    // name.
                    if (name != null)
                    {
                        try
                        {
                            ch.Name = name.Name;
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Background polling loop started once from the Load handler. Each 10 ms pass adds at most
        /// one queued probe, and the loop ends only when lockObject has been set to null.
        /// </summary>
        private void CatchUpLateAdds()
        {
            // A background thread does not keep the process alive after the UI closes.
            Thread.CurrentThread.IsBackground = true;
            Thread.CurrentThread.Name = "ActiveInstruments - Catch Up Adds Thread";

            while (true)
            {
                if (!queueAdd.IsEmpty)
                {
                    if (this.lockObject == null)
                    {
                        return;
                    }

                    // The entry is dequeued only after the lock is held, so a failed 10 ms attempt
                    // leaves it queued for the next pass.
                    if (this.lockObject.TryEnterWriteLock(10))
                    {
                        try
                        {
                            if (queueAdd.TryDequeue(out var result))
                            {
                                this.InnerAddIfNotAlreadyInList(result.Item1, result.Item2);
                            }
                        }
                        finally
                        {
                            this.lockObject.ExitWriteLock();
                        }
                    }
                }

                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The caller must hold the write lock. The existence check and the insertion are two
        /// separate Invoke calls, and that lock is what stops two adds of the same ID from both
        /// passing the check.
        /// </summary>
        private void InnerAddIfNotAlreadyInList(int probeID, Func<int, IProbeInformation> getProbeInformation)
        {
            var found = false;
            try
            {
                listView1.Invoke(new Action(() =>
                {
                    foreach (var item in this.listView1.Items)
                    {
                        if (item is ActiveInstrumentListViewItem existing && existing.ProbeID == probeID)
                        {
                            found = true;
                        }
                    }
                }));
            }
            catch (InvalidOperationException) { return; }

            if (!found)
            {
                var item = new ActiveInstrumentListViewItem(probeID);
                item.UseItemStyleForSubItems = false;
                // The row is built on the calling thread before it is inserted. A null lookup
                // result means no row is added.
                var pi = getProbeInformation(probeID);
                if (pi != null)
                {
                    // Probes whose ProbeTypeClass is 4 are never listed.
                    if (pi.ProbeTypeClass == 4)
                    {
                        return;
                    }
                    item.Text = pi.Name;
                    // Pads the row so it has one sub-item per column, because UpdateItem indexes
                    // sub-items by column position.
                    while (item.SubItems.Count < listView1.Columns.Count)
                    {
                        item.SubItems.Add(new ListViewItem.ListViewSubItem());
                    }

                    UpdateItem(ref item, pi);
                    listView1.Invoke(new Action(() =>
                    {
                        listView1.Items.Add(item);
                    }));
                }
            }
        }

        /// <summary>
        /// Throws on a null lookup callback and returns quietly once lockObject is null. If the
        /// lock is busy for more than 10 ms, the add is queued. Queued adds only happen once Load
        /// has started CatchUpLateAdds.
        /// </summary>
        private void AddIfNotAlreadyInList(int probeID, Func<int, IProbeInformation> getProbeInformation)
        {
            if (getProbeInformation == null)
            {
                throw new ArgumentNullException(nameof(getProbeInformation));
            }

            if (this.lockObject == null)
            {
                return;
            }

            if (this.lockObject.TryEnterWriteLock(10))
            {
                try
                {
                    InnerAddIfNotAlreadyInList(probeID, getProbeInformation);
                }
                finally
                {
                    this.lockObject.ExitWriteLock();
                }
            }
            else
            {
                queueAdd.Enqueue(new Tuple<int, Func<int, IProbeInformation>>(probeID, getProbeInformation));
            }
        }

        /// <summary>
        /// Fills every cell of a row from pi and sets the row's colour and group. It runs on the UI
        /// thread, except during InnerAddIfNotAlreadyInList, where the row is filled before it
        /// joins the list. Each call fetches the display format from the document.
        /// </summary>
        private void UpdateItem(ref ActiveInstrumentListViewItem item, IProbeInformation pi)
        {
            var myreadingformat = theDocument.RequestDisplayFormat();
            var subindex = 0;
            var supports_p5 = pi as IProbeInformation4;
            // For type names containing DISHTEMP whose name contains BLUE, the text is cut just
            // after the first BLUE, matched case-insensitively. "Blue 123" shows as "Blue", and
            // the serial column takes the rest.
            item.Text = (pi.ProbeType.TypeName.ToUpperInvariant().Contains("DISHTEMP") && pi.Name.ToUpperInvariant().Contains("BLUE"))
                    ? pi.Name.Substring(0, pi.Name.ToUpperInvariant().IndexOf("BLUE", StringComparison.OrdinalIgnoreCase) + 4)
                    : pi.Name;
            item.BackColor = SystemColors.Window;
            item.Tag = pi;
            // Limit colouring applies only when both limits are above -500. For other types, a
            // reading above -500 is compared with the limits. With limits 2 and 8, a reading of 10
            // turns pink and 1 turns light blue. A reading of -500 or less turns light blue unless
            // it lies between -7000 and -6000: -800 is blue, -6500 keeps the window colour.
            if (pi.HighLimit > -500 && pi.LowLimit > -500)
            {
                if (!pi.ProbeType.TypeName.ToUpperInvariant().Contains("DISHTEMP"))
                {
                    if (pi.LastReading > -500)
                    {
                        if (pi.LastReading < pi.LowLimit)
                        {
                            item.BackColor = Color.LightBlue;
                        }

                        if (pi.LastReading > pi.HighLimit)
                        {
                            item.BackColor = Color.Pink;
                        }
                    }
                    else if (pi.LastReading > -6000 || pi.LastReading < -7000)
                    {
                        item.BackColor = Color.LightBlue;
                    }
                }
                else
                {
                    // DISHTEMP rows turn light green once their displayed maximum reaches the high
                    // limit. They get no colour when no maximum is available.
                    var max = GetDisplayedMaximum(pi);
                    if (max.HasValue)
                    {
                        if (max.Value >= pi.HighLimit)
                        {
                            item.BackColor = Color.FromArgb(214, 243, 183); // light green
                        }
                    }
                }
            }

            // Lateness is tested before removal, so a probe in both dictionaries goes to the late
            // group. Both states override any limit colour with light gray.
            if (probeLatenessList.ContainsKey(pi.iProbeID))
            {
                item.Group = GetByName(listView1.Groups, "LateInstrumentsGroup");
                item.BackColor = Color.LightGray;
            }
            else if (probeRemovedList.ContainsKey(pi.iProbeID))
            {
                item.Group = GetByName(listView1.Groups, "RemovedInstruments");
                item.BackColor = Color.LightGray;
            }
            else
            {
                // No branch here picks the "ExpiredInstrumentsGroup" group, so rows land only in
                // the active, late or removed groups.
                item.Group = GetByName(listView1.Groups, "ActiveInstrumentGroup");
            }

            // Columns are walked in collection order, not display order. That keeps subindex equal
            // to the sub-item index even after the user drags columns around.
            foreach (var rawItem in listView1.Columns)
            {
                if (rawItem is ColumnHeader ci)
                {
                    // Every cell first takes the row colour. The AutoArchiving case sets it again
                    // and the configure case replaces it with the window colour.
                    item.SubItems[subindex].BackColor = item.BackColor;
                    switch (ci.Name)
                    {
                        case "sensorNameHeader":
                            item.SubItems[subindex].Font = NormalEntryFont;

                            break;
                        case "SerialNumberHeader":

                            if (pi.ProbeType.TypeName.ToUpperInvariant().Contains("DISHTEMP"))
                            {
                                // Takes the text after the first BLUE plus one more character,
                                // which for "Blue 123" is "123". Math.Min keeps the start within
                                // the string when BLUE ends it.
                                item.SubItems[subindex].Text = pi.Name.ToUpperInvariant().Contains("BLUE")
                                ? pi.Name.Substring(Math.Min(pi.Name.Length, pi.Name.ToUpperInvariant().IndexOf("BLUE", StringComparison.OrdinalIgnoreCase) + 5))
                                : string.Empty;

                                item.SubItems[subindex].Font = NormalEntryFont;
                            }
                            else
                            {
                                // Every S is replaced with D and ":1" is appended when there is no
                                // colon, and the result goes to SerialKey, which produces the
                                // displayed text.
                                item.SubItems[subindex].Text = new SerialKey(ForceValidate(pi.SerialNumber.Replace("S", "D"))).ToSerialNumberString();
                                item.SubItems[subindex].Font = NormalEntryFont;
                            }

                            break;
                        case "maxHeader":
                            var max = GetDisplayedMaximum(pi);
                            // Shows a dash when the probe information does not expose a displayed
                            // maximum. The minimum column below works the same way.
                            item.SubItems[subindex].Text = max.HasValue ? myreadingformat.FormatForDisplay(pi.iProbeID, max.Value, true) : emptyColumnPattern;
                            item.SubItems[subindex].Font = NormalEntryFont;
                            break;
                        case "minHeader":
                            var min = GetDisplayedMinimum(pi);
                            item.SubItems[subindex].Text = min.HasValue ? myreadingformat.FormatForDisplay(pi.iProbeID, min.Value, true) : emptyColumnPattern;
                            item.SubItems[subindex].Font = NormalEntryFont;

                            break;
                        case "HighLimitHeader":
                            item.SubItems[subindex].Text = myreadingformat.FormatForDisplay(pi.iProbeID, pi.HighLimit, true);
                            item.SubItems[subindex].Font = NormalEntryFont;

                            break;
                        case "LowLimitHeader":
                            // DISHTEMP probes have no low limit column value, only the dash.
                            item.SubItems[subindex].Text = pi.ProbeType.TypeName.ToUpperInvariant().Contains("DISHTEMP") ? emptyColumnPattern : myreadingformat.FormatForDisplay(pi.iProbeID, pi.LowLimit, true);
                            item.SubItems[subindex].Font = NormalEntryFont;

                            break;
                        case "ReadingHeader":
                            item.SubItems[subindex].Text = myreadingformat.FormatForDisplay(pi.iProbeID, pi.LastReading, true);
                            item.SubItems[subindex].Font = ReadingEntryFont;

                            break;
                        case "LastUpdatedHeader":
                            // A reading time in 2005 or earlier counts as no reading, and the cell
                            // is left blank.
                            item.SubItems[subindex].Text = pi.LastReadingTime.Year > 2005 ? TimeServices.FormatDateTime(pi.LastReadingTime) : string.Empty;
                            item.SubItems[subindex].Font = NormalEntryFont;
                            break;
                        case "NextUpdateInHeader":
                            item.SubItems[subindex].Font = NormalEntryFont;
                            // Shows a dash for removed probes, for information without
                            // IProbeInformation4, for intervals of five seconds or less, for a
                            // reading time in the future, and when no interval is known. Only the
                            // last branch computes a countdown.
                            if (probeRemovedList.ContainsKey(pi.iProbeID))
                            {
                                item.SubItems[subindex].Text = emptyColumnPattern;
                            }
                            else if (supports_p5 == null)
                            {
                                item.SubItems[subindex].Text = emptyColumnPattern;
                            }
                            else if (supports_p5.TransmissionInterval.HasValue && supports_p5.TransmissionInterval <= TimeSpan.FromSeconds(5)) // we are a wire connected device
                            {
                                item.SubItems[subindex].Text = emptyColumnPattern;
                            } // we are behind in the read loop
                            else if (pi.LastReadingTime > System.DateTime.Now)
                            {
                                item.SubItems[subindex].Text = emptyColumnPattern;
                            }
                            else if (supports_p5.TransmissionInterval is null)
                            {
                                item.SubItems[subindex].Text = emptyColumnPattern;
                            }
                            else
                            {
                                // The countdown is last reading plus interval minus now. If it is
                                // negative but less than a day overdue, whole intervals are added
                                // until it is not negative. With a 10-minute interval and a
                                // reading 25 minutes old, -15 becomes -5 and then 5, shown as
                                // 00:05:00.
                                var count = (pi.LastReadingTime + supports_p5.TransmissionInterval.Value) - System.DateTime.Now;
                                if (count < TimeSpan.Zero && count > TimeSpan.FromDays(-1))
                                {
                                    while (count < TimeSpan.Zero)
                                    {
                                        count += supports_p5.TransmissionInterval.Value;
                                    }
                                }

                                item.SubItems[subindex].Text = count.ToString("hh\\:mm\\:ss", CultureInfo.InvariantCulture);
                            }

                            break;
                        case "AccessHeader":
                            item.SubItems[subindex].Font = NormalEntryFont;
                            if (supports_p5 != null)
                            {
                                // A string made only of letters and digits keeps the normal font.
                                // Any other character switches the cell to Win10Small so the text
                                // renders with the symbol font.
                                var saccess = supports_p5.Access;
                                if (!string.IsNullOrEmpty(saccess))
                                {
                                    bool valid = true;
                                    for (int i = 0; i < saccess.Length; i++)
                                    {
                                        if (!char.IsLetterOrDigit(saccess[i]))
                                        {
                                            valid = false;
                                        }
                                    }

                                    if (valid)
                                    {
                                        item.SubItems[subindex].Text = saccess;
                                    }
                                    else // make it a code font
                                    {
                                        item.SubItems[subindex].Font = Win10Small;
                                        item.SubItems[subindex].Text = saccess;
                                    }
                                }
                                else
                                {
                                    item.SubItems[subindex].Text = emptyColumnPattern;
                                }
                            }
                            else
                            {
                                item.SubItems[subindex].Text = emptyColumnPattern;
                            }
                            break;
                        case "AutoArchiving":
                            item.SubItems[subindex].Font = NormalEntryFont;
                            {
                                // Starts from a dash in normal text colour. A colour from
                                // IProbeInformation4 replaces it with a dot in that colour drawn
                                // in SymbolFont.
                                item.SubItems[subindex].Text = emptyColumnPattern;
                                item.SubItems[subindex].ForeColor = SystemColors.WindowText;
                                item.SubItems[subindex].BackColor = item.BackColor;
                                item.SubItems[subindex].Font = Font;
                                if (supports_p5 != null)
                                {
                                    var colShow = supports_p5.AutoArchivingColour;

                                    if (colShow.HasValue)
                                    {
                                        item.SubItems[subindex].Text = "●";
                                        item.SubItems[subindex].ForeColor = colShow.Value;
                                        item.SubItems[subindex].Font = SymbolFont;
                                    }
                                }
                            }
                            break;
                        case "BatteryLevelHeader":
                            // Both indicator columns show a single glyph from Win10Symbol, chosen
                            // by the level helpers below.
                            item.SubItems[subindex].Text = GetBatteryLevelText(pi.BatteryLevel);
                            item.SubItems[subindex].ForeColor = SystemColors.WindowText;
                            item.SubItems[subindex].Font = Win10Symbol;

                            break;
                        case "SignalStrengthHeader":
                            item.SubItems[subindex].Text = GetSignalStrengthText(pi.SignalStrength);
                            item.SubItems[subindex].ForeColor = SystemColors.WindowText;
                            item.SubItems[subindex].Font = Win10Symbol;

                            break;
                        case "configureHeader":
                            // This cell is what listView1_MouseClick treats as the left-click
                            // target for the row menu. It keeps the window background whatever
                            // colour the row has.
                            item.SubItems[subindex].Text = "⋯";
                            item.SubItems[subindex].ForeColor = SystemColors.WindowText;
                            item.SubItems[subindex].Font = Font;
                            item.SubItems[subindex].BackColor = SystemColors.Window;
                            break;
                        case "measurementIntervalHeader":
                            item.SubItems[subindex].Text = emptyColumnPattern;
                            item.SubItems[subindex].ForeColor = SystemColors.WindowText;
                            item.SubItems[subindex].Font = NormalEntryFont;
                            if (supports_p5 != null && supports_p5 .MeasurementInterval.HasValue)
                            {
                                // The resolve handler is attached only around this Humanize call.
                                // With precision 1 the interval is reduced to one unit, capped at
                                // weeks, so 90 minutes reads as "1 hour".
                                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve1;
                                item.SubItems[subindex].Text = supports_p5 .MeasurementInterval.Value.Humanize(precision: 1, maxUnit: Humanizer.Localisation.TimeUnit.Week);
                                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve1;
                            }

                            break;
                        case "TransmissionIntervalHeader":
                            item.SubItems[subindex].Text = emptyColumnPattern;
                            item.SubItems[subindex].Font = NormalEntryFont;
                            item.SubItems[subindex].ForeColor = SystemColors.WindowText;

                            if (supports_p5 != null && supports_p5.TransmissionInterval.HasValue)
                            {
                                // Same humanized form as the measurement interval, without the
                                // temporary resolve handler.
                                item.SubItems[subindex].Text = supports_p5.TransmissionInterval.Value.Humanize(precision: 1, maxUnit: Humanizer.Localisation.TimeUnit.Week);
                            }

                            break;
                        case "InstrumentNameHeader":
                            item.SubItems[subindex].Text = emptyColumnPattern;
                            item.SubItems[subindex].Font = NormalEntryFont;
                            item.SubItems[subindex].ForeColor = SystemColors.WindowText;

                            if (supports_p5 != null)
                            {
                                // Shows a dash when the information has no IProbeInformation4 or
                                // its instrument name is null or empty.
                                var scfname = supports_p5.InstrumentName;
                                if (!string.IsNullOrEmpty(scfname))
                                {
                                    item.SubItems[subindex].Text = scfname.ToString(CultureInfo.InvariantCulture);
                                }
                            }

                            break;
                    }

                    subindex++;
                }
            }
        }

        /// <summary>
        /// Reads DisplayedMaximum through an interface looked up by its full name, so a probe
        /// object without that interface simply gives null. A missing property or a value that is
        /// not a decimal also gives null.
        /// </summary>
        private static decimal? GetDisplayedMaximum(IProbeInformation pi)
        {
            var ipi5 = pi.GetType().GetInterface("TORLANOR.ThermaDataStudio.CommonInterfaces4.IProbeInformation5");
            if (ipi5 != null)
            {
                var prop = ipi5.GetProperty("DisplayedMaximum");
                if (prop != null)
                {
                    var v = prop.GetValue(pi);
                    if (v is decimal?)
                    {
                        return v as decimal?;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetDisplayedMaximum, for DisplayedMinimum.
        /// </summary>
        private static decimal? GetDisplayedMinimum(IProbeInformation pi)
        {
            var ipi5 = pi.GetType().GetInterface("TORLANOR.ThermaDataStudio.CommonInterfaces4.IProbeInformation5");
            if (ipi5 != null)
            {
                var prop = ipi5.GetProperty("DisplayedMinimum");
                if (prop != null)
                {
                    var v = prop.GetValue(pi);
                    if (v is decimal?)
                    {
                        return v as decimal?;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Exact ordinal match on group name. An unknown name falls back to the first group,
        /// "ActiveInstrumentGroup" in InitializeComponent's order, and an empty collection makes
        /// the indexer throw.
        /// </summary>
        private static ListViewGroup GetByName(ListViewGroupCollection groups, string v)
        {
            foreach (ListViewGroup item in groups)
            {
                if (string.CompareOrdinal(item.Name, v) == 0)
                {
                    return item;
                }
            }

            return groups[0];
        }

        /// <summary>
        /// Returns null for every name. Its checks for resource, serializer and license names end
        /// the same way as the last line.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve1(object sender, ResolveEventArgs args)
        {
            if (args.Name.Contains(".resources"))
            {
                return null;
            }
            if (args.Name.Contains("XmlSerializers"))
            {
                return null;
            }
            if (args.Name.Contains("LicenseKey"))
            {
                return null;
            }
            if (args.Name.Contains("licensekey"))
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Appends ":1" when the string has no colon, so "D123" becomes "D123:1" and "D123:2" is
        /// returned unchanged. A null string throws.
        /// </summary>
        private static string ForceValidate(string v)
        {
            if (!v.Contains(":"))
            {
                return v + ":1";
            }

            return v;
        }

        /// <summary>
        /// Five glyphs in steps of 20. A value of 45 falls in the 40–59 step and gets the third
        /// glyph, 80 or more gets the last, and negative values get the first. No value gives a
        /// dash.
        /// </summary>
        private static string GetSignalStrengthText(int? signalStrength)
        {
            if (signalStrength.HasValue)
            {
                if (signalStrength.Value < 20)
                {
                    return '\uE86C'.ToString(CultureInfo.InvariantCulture);
                }
                else if (signalStrength.Value < 40)
                {
                    return '\uE86D'.ToString(CultureInfo.InvariantCulture);
                }
                else if (signalStrength.Value < 60)
                {
                    return '\uE86E'.ToString(CultureInfo.InvariantCulture);
                }
                else if (signalStrength.Value < 80)
                {
                    return '\uE86F'.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    return '\uE870'.ToString(CultureInfo.InvariantCulture);
                }
            }
            else
            {
                return emptyColumnPattern;
            }
        }

        /// <summary>
        /// Nine steps of 20 up to 179, then one glyph for 180 and above. A level of 130, for
        /// example, falls in the 120–139 step. Unlike the signal column, no value gives an empty
        /// string.
        /// </summary>
        private static string GetBatteryLevelText(int? batteryLevel)
        {
            if (batteryLevel.HasValue)
            {
                if (batteryLevel.Value < 20)
                {
                    return '\uE851'.ToString(CultureInfo.InvariantCulture);
                }
                else if (batteryLevel.Value < 40)
                {
                    return '\uE852'.ToString(CultureInfo.InvariantCulture);
                }
                else if (batteryLevel.Value < 60)
                {
                    return '\uE853'.ToString(CultureInfo.InvariantCulture);
                }
                else if (batteryLevel.Value < 80)
                {
                    return '\uE854'.ToString(CultureInfo.InvariantCulture);
                }
                else if (batteryLevel.Value < 100)
                {
                    return '\uE855'.ToString(CultureInfo.InvariantCulture);
                }
                else if (batteryLevel.Value < 120)
                {
                    return '\uE856'.ToString(CultureInfo.InvariantCulture);
                }
                else if (batteryLevel.Value < 140)
                {
                    return '\uE857'.ToString(CultureInfo.InvariantCulture);
                }
                else if (batteryLevel.Value < 160)
                {
                    return '\uE858'.ToString(CultureInfo.InvariantCulture);
                }
                else if (batteryLevel.Value < 180)
                {
                    return '\uE859'.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    return '\uE83F'.ToString(CultureInfo.InvariantCulture);
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Each get builds a new Font from the stored family at the current GetSymbolSize. It is
        /// null once the field is null. The setter stores the font without disposing the previous
        /// one.
        /// </summary>
        private Font SymbolFont
        {
            get
            {
                if (_symbolFont == null)
                {
                    return null;
                }

                return new Font(_symbolFont.FontFamily, GetSymbolSize());
            }

            set
            {
                _symbolFont = value;
            }
        }

        /// <summary>
        /// Each get builds a new 9-point Font from the stored family, or returns null when none is
        /// stored.
        /// </summary>
        public Font Win10Small
        {
            get
            {
                if (_win10Small == null)
                {
                    return null;
                }

                return new Font(_win10Small.FontFamily, 9);
            }

            set
            {
                _win10Small = value;
            }
        }

        /// <summary>
        /// Each get builds a new Font from the stored family at the current GetSymbolSize, like
        /// SymbolFont.
        /// </summary>
        private Font Win10Symbol
        {
            get
            {
                if (_win10Symbol == null)
                {
                    return null;
                }

                return new Font(_win10Symbol.FontFamily, GetSymbolSize());
            }

            set
            {
                _win10Symbol = value;
            }
        }

        /// <summary>
        /// The getter ignores the backing field and builds a new 9-point Segoe UI font on each
        /// call. The setter only writes the field.
        /// </summary>
        private Font NormalEntryFont
        {
            get
            {
                return new Font("Segoe UI", 9);
            }

            set
            {
                _normalEntryFont = value;
            }
        }

        /// <summary>
        /// Same pattern as NormalEntryFont, with the bold reading font.
        /// </summary>
        private Font ReadingEntryFont
        {
            get
            {
                return new Font("Segoe UI", 9F, FontStyle.Bold);
            }

            set
            {
                _readingEntryFont = value;
            }
        }

        /// <summary>
        /// Alarms have no effect on this view.
        /// </summary>
        public void AlarmOccurred(AlarmOccurredEventArgs e)
        {
        }

        /// <summary>
        /// List changes have no effect on this view. Rows are kept current by the timer and the
        /// probe callbacks.
        /// </summary>
        public void ListChanged(ListChangedEventArgs e)
        {
        }

        /// <summary>
        /// Probes marked removed, with the local time of removal. ProbeRemoved adds entries, a new
        /// reading or an update clears them, and UpdateItem reads them to group rows.
        /// </summary>
        private readonly ConcurrentDictionary<int, DateTime> probeRemovedList = new ConcurrentDictionary<int, DateTime>();
        /// <summary>
        /// Probes reported late, with the UTC time first reported. Entries are set and cleared by
        /// ProbeLatenessChanged and cleared by a new reading.
        /// </summary>
        private readonly ConcurrentDictionary<int, DateTime> probeLatenessList = new ConcurrentDictionary<int, DateTime>();

        /// <summary>
        /// Clears the removed and late marks for the probe, marks its row connected and re-sorts.
        /// The row's group and values change only on the next UpdateItem, normally the next timer
        /// tick. Exceptions from Invoke are swallowed.
        /// </summary>
        public void NewReadingOccurred(NewReadingEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            if (this.probeRemovedList.ContainsKey(e.iProbeID))
            {
                this.probeRemovedList.TryRemove(e.iProbeID, out var time);
            }

            if (this.probeLatenessList.ContainsKey(e.iProbeID))
            {
                this.probeLatenessList.TryRemove(e.iProbeID, out var time);
            }
            try
            {
                this.listView1.Invoke(new Action(() =>
                {
                    foreach (var item in this.listView1.Items)
                    {
                        if (item is ActiveInstrumentListViewItem existing && existing.ProbeID == e.iProbeID)
                        {
                            existing.IsDisconnected = false;
                        }
                    }

                    this.listView1.Sort();
                }));
            }
            catch
            { }
        }

        /// <summary>
        /// Each call starts a new thread, so the host's caller never waits on the write lock or on
        /// Invoke. The thread is not marked as background.
        /// </summary>
        public void ProbeAdded(ProbeInformationEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            new Thread(() =>
            {
                AddIfNotAlreadyInList(e.probeID, theDocument.RequestProbeInformation);
            }).Start();
        }

        /// <summary>
        /// Records the removal time and marks the row disconnected. The row stays in the list and
        /// moves to the removed group at its next UpdateItem. Exceptions from this Invoke are not
        /// caught and reach the caller.
        /// </summary>
        public void ProbeRemoved(ProbeInformationEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            probeRemovedList[e.probeID] = DateTime.Now;
            listView1.Invoke(new Action(() =>
            {
                foreach (var item in this.listView1.Items)
                {
                    if (item is ActiveInstrumentListViewItem existing && existing.ProbeID == e.probeID)
                    {
                        existing.IsDisconnected = true;
                    }
                }

                this.listView1.Sort();
            }));
        }

        /// <summary>
        /// Clears only the removed mark, not lateness, then refreshes the row at once before
        /// re-sorting.
        /// </summary>
        public void ProbeUpdated(ProbeUpdatedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            if (this.probeRemovedList.ContainsKey(e.newProbeInformation.iProbeID))
            {
                this.probeRemovedList.TryRemove(e.newProbeInformation.iProbeID, out var time);
            }

            UpdateProbeWithNewValues(e.newProbeInformation);
            try
            {
                this.listView1.Invoke(new Action(() =>
                {
                    foreach (var item in this.listView1.Items)
                    {
                        if (item is ActiveInstrumentListViewItem existing && existing.ProbeID == e.newProbeInformation.iProbeID)
                        {
                            existing.IsDisconnected = false;
                        }
                    }

                    this.listView1.Sort();
                }));
            }
            catch (InvalidOperationException)
            { }
        }

        /// <summary>
        /// A local copy of the lock lets the finally block still release it if the field is set to
        /// null meanwhile. EnterWriteLock waits without a timeout, unlike the add paths. The
        /// calling thread holds the lock while the UI thread runs UpdateItem, and any exception
        /// inside is swallowed.
        /// </summary>
        private void UpdateProbeWithNewValues(IProbeInformation newProbeInformation)
        {
            var ll = this.lockObject;
            if (ll == null)
            {
                return;
            }

            ll.EnterWriteLock();

            try
            {
                this.listView1.Invoke(new Action(() =>
                {
                    try
                    {
                        foreach (var item in this.listView1.Items)
                        {
                            if (item is ActiveInstrumentListViewItem existing && existing.ProbeID == newProbeInformation.iProbeID)
                            {
                                UpdateItem(ref existing, newProbeInformation);
                            }
                        }
                    }
                    catch { }
                }));
            }
            catch (InvalidOperationException)
            { }
            finally
            {
                ll.ExitWriteLock();
            }
        }

        /// <summary>
        /// Queues a refresh of every row with information freshly fetched from the document. It
        /// takes no lock and does not re-sort.
        /// </summary>
        public void ReloadDataViewer(ReloadDataViewerEventArgs e)
        {
            try
            {
                this.listView1.BeginInvoke(new Action(() =>
                {
                    foreach (var item in this.listView1.Items)
                    {
                        if (item is ActiveInstrumentListViewItem existing)
                        {
                            UpdateItem(ref existing, theDocument.RequestProbeInformation(existing.ProbeID));
                        }
                    }
                }));
            }
            catch (InvalidOperationException)
            { }
        }

        /// <summary>
        /// Sets the row height, finds the hosting Form, restores the saved layout, starts the
        /// catch-up thread and adds every probe the document lists.
        /// </summary>
        private void ActiveInstrumentsUserControl_Load(object sender, EventArgs e)
        {
            listView1.SetRowHeight(24);

            var hoster = this.Parent;
            // The Parent's type must have a non-public instance field named _host. If it doesn't,
            // GetField returns null and the next call throws.
            var host = hoster.GetType().GetField("_host", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hoster) as WindowsFormsHost;

            if (host != null)
            {
                var result = (System.Windows.FrameworkElement)host;
                // Climbs the WPF element tree to the first IKeyboardInputSite, whose sink window
                // handle leads back to a WinForms control and from it to its Form.
                while (result != null && result.Parent is System.Windows.FrameworkElement && !(result is System.Windows.Interop.IKeyboardInputSite))
                {
                    result = (System.Windows.FrameworkElement)result.Parent;
                }

                if (result is System.Windows.Interop.IKeyboardInputSite)
                {
                    var sink = ((System.Windows.Interop.IKeyboardInputSite)result).Sink;
                    if (sink is System.Windows.Interop.HwndSource)
                    {
                        var control = Control.FromChildHandle(((System.Windows.Interop.HwndSource)sink).Handle);
                        if (control != null)
                        {
                            var form = control.FindForm();

                            if (form != null)
                            {
                                realParent = form;
                                // Resize begin and end hide and show the add button while the user
                                // drags the form's border.
                                form.ResizeBegin += P_ResizeBegin;
                                form.ResizeEnd += P_ResizeEnd;
                            }
                        }
                    }
                }
            }

            // Saving is switched on before RestoreLayout, which switches it off during its own
            // changes and on again at the end.
            this.inhibitSavingLayoutChanges = false;
            RestoreLayout();

            // The catch-up thread starts before the initial adds, so any add queued by a busy lock
            // is retried.
            new Thread(CatchUpLateAdds).Start();
            foreach (var item in theDocument.RequestListOfProbes())
            {
                // Initial rows use the wrapper's GetProbeInformation as the lookup, whereas
                // ProbeAdded uses the document's RequestProbeInformation.
                var wrapper = new ProbeInfoWrapper(item);

                AddIfNotAlreadyInList(item.iProbeID, wrapper.GetProbeInformation);
            }
        }

        private void P_ResizeEnd(object sender, EventArgs e)
        {
            addControlsButton.Visible = true;
        }

        private void P_ResizeBegin(object sender, EventArgs e)
        {
            addControlsButton.Visible = false;
        }

        /// <summary>
        /// Offers one command link for each add-in the host reports as able to add instruments. The
        /// link's name is the add-in's Id string, which TaskDialogCommandLinkClicked turns back
        /// into a Guid. With no such add-ins, a message is shown instead.
        /// </summary>
        private void addControlsButton_Click(object sender, EventArgs e)
        {
            if (theHost != null)
            {
                using (TaskDialog dialog = new TaskDialog())
                {
                    dialog.Text = "Which instrument type would you like to add?";
                    dialog.Caption = "Choose Instrument Type";
                    dialog.Icon = TaskDialogStandardIcon.None;
                    dialog.Cancelable = true;
                    // The dialog is owned by the hosting Form when one was found, otherwise by
                    // this control.
                    dialog.OwnerWindowHandle = this.realParent == null ? this.Handle : this.realParent.Handle;
                    dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
                    var supported = this.theHost.GetListOfInstrumentSupportingAdd();
                    if (supported.Count < 1)
                    {
                        XtraMessageBox.Show("No add-ins turned on which support this functionality");
                        return;
                    }
                    foreach (var item in supported)
                    {
                        TaskDialogCommandLink link = new TaskDialogCommandLink(item.Id.ToString(), item.Description);
                        link.Click += TaskDialogCommandLinkClicked;
                        dialog.Controls.Add(link);
                    }

                    dialog.Show();
                }
            }
        }

        /// <summary>
        /// Closes the dialog, then asks the host to add an instrument of the chosen add-in, passing
        /// Guid.Empty as the first argument.
        /// </summary>
        private void TaskDialogCommandLinkClicked(object sender, EventArgs e)
        {
            if (sender is TaskDialogCommandLink tdcl)
            {
                ((TaskDialog)tdcl.HostingDialog).Close();
                if (this.theHost != null)
                {
                    var owner = (IWin32Window)this;
                    if (this.realParent != null)
                    {
                        owner = realParent;
                    }
                    this.theHost.RequestAddInstrument(Guid.Empty, new Guid(tdcl.Name), owner);
                }
            }
        }

        /// <summary>
        /// Fires every 1000 ms as set in InitializeComponent. Every row is refetched from the
        /// document and rebuilt without taking the write lock, so lateness and countdowns move even
        /// without new readings.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            listView1.BeginInvoke(new Action(() =>
            {
                foreach (var item in this.listView1.Items)
                {
                    if (item is ActiveInstrumentListViewItem existing)
                    {
                        UpdateItem(ref existing, theDocument.RequestProbeInformation(existing.ProbeID));
                    }
                }

                this.listView1.Sort(); // incase last seen changes, or lateness changes
            }));
        }

        private void listView1_MouseClick(object sender, MouseEventArgs e)
        {
            // A right-click on the focused row opens the host's menu for that probe. Clicks
            // elsewhere, or on a row that is not focused, do nothing.
            if (e.Button == MouseButtons.Right)
            {
                if (listView1.FocusedItem != null && listView1.FocusedItem.Bounds.Contains(e.Location))
                {
                    var item = listView1.FocusedItem as ActiveInstrumentListViewItem;

                    CustomiseMenuForItem(contextMenuStrip1, item);

                    contextMenuStrip1.Show(Cursor.Position);
                }
            }

            if (e.Button == MouseButtons.Left)
            {
                // A left-click opens the same menu, but only when it lands in the configure cell.
                // configureHeader.Index is a collection index, which matches the sub-item index.
                if (listView1.FocusedItem != null && listView1.FocusedItem.Bounds.Contains(e.Location))
                {
                    var SubItem = listView1.FocusedItem.SubItems[configureHeader.Index];
                    if (listView1.FocusedItem.GetSubItemAt(e.Location.X, e.Location.Y) == SubItem)
                    {
                        var item = listView1.FocusedItem as ActiveInstrumentListViewItem;

                        CustomiseMenuForItem(contextMenuStrip1, item);

                        contextMenuStrip1.Show(Cursor.Position);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the shared context menu from the host's entries for this probe. Each item's Tag
        /// holds the entry Id that Mi_Click sends back, and an entry described as "-" becomes a
        /// separator.
        /// </summary>
        private void CustomiseMenuForItem(ContextMenuStrip contextMenuStrip1, ActiveInstrumentListViewItem item)
        {
            contextMenuStrip1.Items.Clear();
            foreach (var entry in theHost.RequestMenuItemsToShowForProbe(DocumentID, item.ProbeID))
            {
                if (string.CompareOrdinal(entry.Description, emptyColumnPattern) == 0)
                {
                    ToolStripSeparator mi = new ToolStripSeparator();
                    mi.Tag = entry.Id;
                    mi.AutoSize = true;
                    contextMenuStrip1.Items.Add(mi);
                }
                else
                {
                    var mi = new ToolStripMenuItem(entry.Description);
                    mi.Tag = entry.Id;
                    mi.Click += Mi_Click;
                    mi.AutoSize = true;
                    contextMenuStrip1.Items.Add(mi);
                }
            }
        }

        /// <summary>
        /// Reports the click to the host with a fixed GUID, the entry Id from the Tag, this
        /// document and the focused row's probe ID. The focused row is read at click time, not when
        /// the menu was built.
        /// </summary>
        private void Mi_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem mi)
            {
                var owner = (IWin32Window)this;
                if (this.realParent != null)
                {
                    owner = realParent;
                }

                theHost.MenuItemClicked(new Guid("12526790-C8CE-4276-9D64-2ED6FA21DB32"),
                    (Guid)mi.Tag, DocumentID, (this.listView1.FocusedItem as ActiveInstrumentListViewItem).ProbeID, owner);
            }
        }

        /// <summary>
        /// A click on any header except configure hands the column name to the sorter. It then
        /// marks the header, re-sorts the rows and saves the layout.
        /// </summary>
        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            string columnName = listView1.Columns[e.Column].Name;
            if (string.CompareOrdinal(columnName, "configureHeader") != 0)
            {
                var columnSorter = listView1.ListViewItemSorter as ActiveInstrumentsUserSorter;
                if (columnSorter != null)
                {
                    columnSorter.SetSortColumn(columnName);
                }

                UpdateColumnsWithSort(columnSorter.SortColumn, columnSorter.SortOrder);
                listView1.Sort();
                SaveLayout();
            }
        }

        /// <summary>
        /// Marker appended to the sort column's header text. The same strings are passed to
        /// ChooseColumns.
        /// </summary>
        internal const string sortAscendingSuffix = " ▲";
        internal const string sortDescendingSuffix = " ▼";

        /// <summary>
        /// Strips both markers from every header and then adds one to the sort column. For example,
        /// "Reading ▲" becomes "Reading", then "Reading ▼" when Reading is sorted descending.
        /// </summary>
        private void UpdateColumnsWithSort(string sortColumn, SortOrder sortOrder)
        {
            foreach (ColumnHeader item in this.listView1.Columns)
            {
                item.Text = item.Text.Replace(sortAscendingSuffix, string.Empty);
                item.Text = item.Text.Replace(sortDescendingSuffix, string.Empty);
                if (string.CompareOrdinal(item.Name, sortColumn) == 0)
                {
                    if (sortOrder == SortOrder.Descending)
                    {
                        item.Text = item.Text + sortDescendingSuffix;
                    }
                    else
                    {
                        item.Text = item.Text + sortAscendingSuffix;
                    }
                }
            }
        }

        private void listView1_ColumnRightClick(object sender, ListView2.ColumnClickEventArgs2 e)
        {
            // Ignores a click outside any column and clicks on hidden columns.
            if (e.Column < 0)
            {
                return;
            }

            var column = listView1.Columns[e.Column];
            if (column == null)
            {
                return;
            }

            if (listView1.IsHidden(column))
            {
                return;
            }

            contextMenuStrip1.Items.Clear();
            // Forced columns get no Hide entry, but Manage Layout and Reset Layout are offered for
            // every visible column.
            if (!ForcedColumns.Contains(column.Name))
            {
                var mi = new ToolStripMenuItem("Hide '" + column.Text + "'");
                mi.Tag = column;
                mi.Click += RemoveColumnClicked;
                contextMenuStrip1.Items.Add(mi);
                contextMenuStrip1.Items.Add(new ToolStripSeparator());
            }

            {
                var mi = new ToolStripMenuItem("Manage Layout...");
                mi.Click += ManageLayout_Click;
                contextMenuStrip1.Items.Add(mi);
            }

            {
                var mi = new ToolStripMenuItem("Reset Layout to Factory Defaults");
                mi.Click += ResetLayout_Click;
                contextMenuStrip1.Items.Add(mi);
            }

            contextMenuStrip1.Show(Cursor.Position);
        }

        /// <summary>
        /// Writes every column's width and display index as DWORDs under the Width and Order
        /// subkeys, plus the sort column and order. A write is skipped only while the inhibit flag
        /// is set.
        /// </summary>
        private void SaveLayout()
        {
            if (this.inhibitSavingLayoutChanges)
            {
                return;
            }

            using (var reg = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Active Instruments\Width"))
            {
                using (var reg2 = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Active Instruments\Order"))
                {
                    foreach (ColumnHeader item in this.listView1.Columns)
                    {
                        reg.SetValue(item.Name, item.Width, RegistryValueKind.DWord);
                        reg2.SetValue(item.Name, item.DisplayIndex, RegistryValueKind.DWord);
                    }
                }
            }

            using (var reg = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Active Instruments"))
            {
                reg.SetValue("SortColumn", ((listView1.ListViewItemSorter as ActiveInstrumentsUserSorter).SortColumn), RegistryValueKind.String);
                reg.SetValue("SortOrder", ((int)(listView1.ListViewItemSorter as ActiveInstrumentsUserSorter).SortOrder), RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Applies the defaults first, so a column with no saved value keeps its default state,
        /// then reads the sort setting and each column's saved width and position. The inhibit flag
        /// stops the changes made here from being saved again.
        /// </summary>
        private void RestoreLayout()
        {
            this.inhibitSavingLayoutChanges = true;

            ResetLayout_Click(this, new EventArgs()); // set defaults

            using (var reg = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Active Instruments"))
            {
                (listView1.ListViewItemSorter as ActiveInstrumentsUserSorter).SortColumn = (string)reg.GetValue("SortColumn", "SerialNumberHeader");
                (listView1.ListViewItemSorter as ActiveInstrumentsUserSorter).SortOrder = (SortOrder)(int)reg.GetValue("SortOrder", ((int)SortOrder.Ascending));
            }

            UpdateColumnsWithSort((listView1.ListViewItemSorter as ActiveInstrumentsUserSorter).SortColumn, (listView1.ListViewItemSorter as ActiveInstrumentsUserSorter).SortOrder);

            using (var reg = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Active Instruments\Width"))
            {
                using (var reg2 = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Active Instruments\Order"))
                {
                    foreach (ColumnHeader item in this.listView1.Columns)
                    {
                        // A missing value reads as -1 and leaves the default in place. A saved 120
                        // shows the column at 120 pixels, and a saved 0 hides it.
                        var v = (int)reg.GetValue(item.Name, -1);
                        if (v >= 0)
                        {
                            item.Width = v;
                            if (v > 0)
                            {
                                this.listView1.ShowColumn(item);
                            }
                            else
                            {
                                this.listView1.HideColumn(item);
                            }
                        }

                        v = (int)reg2.GetValue(item.Name, -1);
                        if (v >= 0)
                        {
                            item.DisplayIndex = v;
                        }
                    }
                }
            }

            this.inhibitSavingLayoutChanges = false;
        }

        /// <summary>
        /// Shows eight columns at DPI-scaled widths and hides the other nine, keeping their widths.
        /// It puts every column back at its initial display index and sorts by serial number.
        /// BeginUpdate and EndUpdate hold off repainting while this runs.
        /// </summary>
        private void ResetLayout_Click(object sender, EventArgs e)
        {
            this.listView1.BeginUpdate();
            foreach (ColumnHeader item in this.listView1.Columns)
            {
                switch (item.Name)
                {
                    case "sensorNameHeader":
                        this.listView1.ShowColumn(item);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        item.Width = Dpi.GetResponsiveColumnWidth(this.DeviceDpi, DesignerWidths[item.Name]);
                        break;
                    case "SerialNumberHeader":
                        this.listView1.HideColumn(item);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "HighLimitHeader":
                        this.listView1.ShowColumn(item);
                        item.Width = Dpi.GetResponsiveColumnWidth(this.DeviceDpi, DesignerWidths[item.Name]);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "LowLimitHeader":
                        this.listView1.ShowColumn(item);
                        item.Width = Dpi.GetResponsiveColumnWidth(this.DeviceDpi, DesignerWidths[item.Name]);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "ReadingHeader":
                        this.listView1.ShowColumn(item);
                        item.Width = Dpi.GetResponsiveColumnWidth(this.DeviceDpi, DesignerWidths[item.Name]);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "LastUpdatedHeader":
                        this.listView1.ShowColumn(item);
                        item.Width = Dpi.GetResponsiveColumnWidth(this.DeviceDpi, DesignerWidths[item.Name]);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "NextUpdateInHeader":
                        this.listView1.HideColumn(item);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "AccessHeader":
                        this.listView1.ShowColumn(item);
                        item.Width = Dpi.GetResponsiveColumnWidth(this.DeviceDpi, DesignerWidths[item.Name]);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "AutoArchiving":
                        this.listView1.ShowColumn(item);
                        item.Width = Dpi.GetResponsiveColumnWidth(this.DeviceDpi, DesignerWidths[item.Name]);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "BatteryLevelHeader":
                        this.listView1.HideColumn(item);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "SignalStrengthHeader":
                        this.listView1.HideColumn(item);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "configureHeader":
                        this.listView1.ShowColumn(item);
                        item.Width = Dpi.GetResponsiveColumnWidth(this.DeviceDpi, DesignerWidths[item.Name]);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "measurementIntervalHeader":
                        this.listView1.HideColumn(item);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "TransmissionIntervalHeader":
                        this.listView1.HideColumn(item);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "InstrumentNameHeader":
                        this.listView1.HideColumn(item);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "maxHeader":
                        this.listView1.HideColumn(item);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                    case "minHeader":
                        this.listView1.HideColumn(item);
                        item.DisplayIndex = DesignerIndexes[item.Name];
                        break;
                }
            }

            var us = listView1.ListViewItemSorter as ActiveInstrumentsUserSorter;
            if (us != null)
            {
                // The sorter's SetSortColumn chooses the serial number column. RestoreLayout then
                // replaces this setting with the saved one.
                us.SetSortColumn(this.SerialNumberHeader.Name);
            }

            UpdateColumnsWithSort(us.SortColumn, us.SortOrder);

            this.listView1.EndUpdate();
        }

        /// <summary>
        /// Builds the shown and hidden lists for the chooser, leaving out the configure column
        /// always, and the max and min columns unless the host enables them. On OK it applies the
        /// choice and saves the layout.
        /// </summary>
        private void ManageLayout_Click(object sender, EventArgs e)
        {
            var hidden = new List<ColumnHeader>();
            var shown = new List<ColumnHeader>();
            foreach (ColumnHeader item in this.listView1.Columns)
            {
                if (string.CompareOrdinal(item.Name, "configureHeader") != 0)
                {
                    if (DoesHostSupportMinMax() || string.CompareOrdinal(item.Name, "maxHeader") != 0)
                    {
                        if (DoesHostSupportMinMax() || string.CompareOrdinal(item.Name, "minHeader") != 0)
                        {
                            if (listView1.IsHidden(item))
                            {
                                hidden.Add(item);
                            }
                            else
                            {
                                shown.Add(item);
                            }
                        }
                    }
                }
            }

            using (ChooseColumns form = new ChooseColumns(shown, hidden, sortAscendingSuffix, sortDescendingSuffix))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    listView1.BeginUpdate();
                    foreach (var item in form.GetHidden())
                    {
                        this.listView1.HideColumn(item);
                    }

                    foreach (var item in form.GetShown())
                    {
                        this.listView1.ShowColumn(item);
                        // A column that was hidden with no width gets its initial width again,
                        // scaled for the current DPI.
                        if (item.Width < 1)
                        {
                            item.Width = Dpi.GetResponsiveColumnWidth(this.DeviceDpi, DesignerWidths[item.Name]);
                        }
                    }
                    listView1.EndUpdate();

                    SaveLayout();
                }
            }
        }

        /// <summary>
        /// Looks up the host's extended interface and its flag by name through reflection. It
        /// returns false when either is absent.
        /// </summary>
        private bool DoesHostSupportMinMax()
        {
            var iface = this.theHost.GetType().GetInterface("TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces.IMSDataViewerHost3");
            if (iface != null)
            {
                var ppe = iface.GetProperty("ShouldEnableShowingDisplayedMinMax");
                if (ppe != null)
                {
                    return (bool)ppe.GetValue(this.theHost);
                }
            }

            return false;
        }

        /// <summary>
        /// The Tag was set to the column by listView1_ColumnRightClick. The layout is saved even if
        /// the Tag is not a column.
        /// </summary>
        private void RemoveColumnClicked(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem mi)
            {
                var tag = mi.Tag as ColumnHeader;
                if (tag != null)
                {
                    this.listView1.HideColumn(tag);
                }

                SaveLayout();
            }
        }

        private void listView1_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Width changes save at once, except while the inhibit flag is set during construction
            // and RestoreLayout.
            SaveLayout();
        }

        private void listView1_ColumnReordered(object sender, ColumnReorderedEventArgs e)
        {
            // A drag of either named column is not saved. Any other reorder writes the whole
            // layout.
            if (e.Header.Name != "sensorNameHeader" && e.Header.Name != "configureHeader") // these are fixed in place
            {
                SaveLayout();
            }
        }

        private void listView1_Resize(object sender, EventArgs e)
        {
            ManageControlButtonLocation();
        }

        private void listView1_Layout(object sender, LayoutEventArgs e)
        {
            ManageControlButtonLocation();
        }

        /// <summary>
        /// Places the add button at the bottom right with a 10-pixel margin, plus 20 pixels on an
        /// axis whose scrollbar shows. At 1211×450 with a 67-pixel button and a vertical scrollbar,
        /// that gives 1114, 373.
        /// </summary>
        private void ManageControlButtonLocation()
        {
            const int HBorderOffset = 10;
            const int VBorderOffset = 10;

            this.diagnosticsLogger?.Info("Managing Control Button Location");
            var hborder = HBorderOffset;
            var vborder = VBorderOffset;

            if (Extensions.Scrollbars.isScrollbarVisible(this.listView1, Extensions.Scrollbars.WhichScrollbarToExamine.Horizontal))
            {
                vborder += 20; // its variable !
                this.diagnosticsLogger?.Info("Adding a VBorderOffset as horizontal scroll bar visible " + vborder);
            }

            if (Extensions.Scrollbars.isScrollbarVisible(this.listView1, Extensions.Scrollbars.WhichScrollbarToExamine.Vertical))
            {
                hborder += 20; // its variable !
                this.diagnosticsLogger?.Info("Adding a HBorderOffset as vertical scroll bar visible " + hborder);
            }

            this.diagnosticsLogger?.Info("Window Width " + this.Width + ", , Height: " + this.Height);

            this.addControlsButton.Location = new Point(this.Width - hborder - this.addControlsButton.Width, this.Height - vborder - this.addControlsButton.Height);

            // If the hosting form is shorter than this control, the button is placed from the
            // form's size with a further 10-pixel margin. A form 800×400 with no scrollbars puts
            // it at 713, 313.
            if (realParent != null && realParent.Height < this.Height)
            {
                this.addControlsButton.Location = new Point(realParent.Width - HBorderOffset - hborder - this.addControlsButton.Width, realParent.Height - VBorderOffset - vborder - this.addControlsButton.Height);
            }

            this.diagnosticsLogger?.Info("New location set to " + this.addControlsButton.Location.X + ", " + this.addControlsButton.Location.Y);
        }

        /// <summary>
        /// Height is the current height. Width is the scrollbar width plus 10, plus every saved
        /// column width of 0 or more. With a 17-pixel scrollbar and saved widths of 103 and 110 it
        /// is 240. Columns with no saved width add nothing. CreateSubKey creates the keys if they
        /// are missing.
        /// </summary>
        public PointF CalculateInitialSize()
        {
            var s = new PointF();
            s.Y = this.Height;
            s.X = (SystemInformation.VerticalScrollBarWidth + 10);
            using (var reg = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Active Instruments\Width"))
            {
                using (var reg2 = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Active Instruments\Order"))
                {
                    foreach (ColumnHeader item in this.listView1.Columns)
                    {
                        var v = (int)reg.GetValue(item.Name, -1);
                        if (v >= 0)
                        {
                            s.X += v;
                        }
                        else
                        {
                            Trace.WriteLine("Skipping Column " + item.Name + " as hidden");
                        }
                    }
                }
            }

            return s;
        }

        /// <summary>
        /// TryAdd keeps the first time a probe was reported late. The row moves group only when
        /// UpdateItem next runs for it.
        /// </summary>
        public void ProbeLatenessChanged(int probeID, bool state)
        {
            if (state)
            {
                probeLatenessList.TryAdd(probeID, DateTime.UtcNow);
            }
            else
            {
                probeLatenessList.TryRemove(probeID, out var time);
            }
        }

        /// <summary>
        /// Uses the last position recorded by MouseMove. Over empty space on a group header it
        /// shows a five-second tooltip for the active, late or removed group, and shows nothing for
        /// the lost group.
        /// </summary>
        private void listView1_MouseHover(object sender, EventArgs e)
        {
            if (listView1.GetItemAt(mouseLocation.X, mouseLocation.Y) == null)
            {
                var group = TestGroupHit(mouseLocation);
                if (group != null)
                {
                    switch (group.Name)
                    {
                        case "LateInstrumentsGroup":
                            toolTip2.Show("Late instruments are any WiFi device which have not successfully communicated within two transmission intervals plus one minute. Please check all devices are within range of WiFi and check the battery levels.", this, mouseLocation, 5000);
                            break;
                        case "ActiveInstrumentGroup":
                            toolTip2.Show("Active instruments are devices which are currently linked with this ThermaData Studio. To add a new instrument, press the + below.", this, mouseLocation, 5000);
                            break;
                        case "RemovedInstruments":
                            toolTip2.Show("Removed are all devices which have been removed from ThermaData Studio. You will no longer see these devices when you next start up ThermaData Studio", this, mouseLocation, 5000);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Win32 list-view hit-test declarations. The struct's first two fields form the POINT of
        /// the native LVHITTESTINFO.
        /// </summary>
        private static class NativeMethods
        {
            internal struct LVHITTESTINFO
            {
                public int pt_x;
                public int pt_y;
                public int flags;
                public int iItem;
                public int iSubItem;
                public int iGroup;
            }

            /// <summary>
            /// LVM_FIRST (0x1000) plus the message offsets for LVM_HITTEST and LVM_SUBITEMHITTEST.
            /// </summary>
            internal const int LVM_HITTEST = (0x1000) + 18;
            internal const int LVM_SUBITEMHITTEST = (0x1000) + 57;

            internal const int LVHT_EX_GROUP_HEADER = 0x10000000;
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            internal static extern int SendMessage(IntPtr hWnd, int msg, int wParam, ref LVHITTESTINFO ht);
        }

        /// <summary>
        /// Asks the native control directly what lies under the point. Passing -1 as wParam
        /// requests extended flags. When the group-header flag is set, the returned index is a
        /// group ID, which FindGroupByID maps back to a ListViewGroup.
        /// </summary>
        private ListViewGroup TestGroupHit(Point hitPoint)
        {
            // Use native hit testing
            var ht = new NativeMethods.LVHITTESTINFO();
            ht.pt_x = hitPoint.X;
            ht.pt_y = hitPoint.Y;
            int res = (this.listView1.View == View.Details) ? NativeMethods.LVM_SUBITEMHITTEST : NativeMethods.LVM_HITTEST;
            int iItem = NativeMethods.SendMessage(this.listView1.Handle, res, -1, ref ht);
            if (iItem != -1)
            {
                if ((ht.flags & NativeMethods.LVHT_EX_GROUP_HEADER) != 0)
                {
                    return FindGroupByID(iItem);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the group whose ExtractID matches, or null if none does.
        /// </summary>
        ListViewGroup FindGroupByID(int id)
        {
            foreach (ListViewGroup group in this.listView1.Groups)
            {
                if (group.ExtractID() == id)
                {
                    return group;
                }
            }
            return null;
        }

        /// <summary>
        /// Last mouse position over the list, needed because MouseHover carries no coordinates.
        /// </summary>
        Point mouseLocation;

        private void listView1_MouseMove(object sender, MouseEventArgs e)
        {
            mouseLocation = e.Location;
        }

        /// <summary>
        /// Sets up the printer first. If the default printer lacks the needed paper, a message
        /// naming the paper is shown instead of the print dialog.
        /// </summary>
        public void Print()
        {
            using (var dialog = new PrintDialog())
            {
                using (var listViewPrinter1 = new BrightIdeasSoftware.ListViewPrinter())
                {
                    if (CommonSetUpPrinter(listViewPrinter1))
                    {
                        dialog.AllowCurrentPage = true;
                        dialog.AllowSomePages = true;
                        dialog.Document = listViewPrinter1;
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            listViewPrinter1.Print();
                        }
                    }
                    else
                    {
                        if (this.theHost is ITellYouWhichTargetAudience x && x.GetTargetAudience() == TargetAudience.US)
                        {
                            XtraMessageBox.Show("The default printer doesn't support letter paper, check your default printer");
                        }
                        else
                        {
                            XtraMessageBox.Show("The default printer doesn't support A4 paper, check your default printer");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Targets the default printer. Letter paper is used when the host reports a US audience
        /// and A4 otherwise, and it returns false when that size is not offered. Margins are set to
        /// 20 hundredths of an inch, and the column header repeats on each page.
        /// </summary>
        private bool CommonSetUpPrinter(BrightIdeasSoftware.ListViewPrinter printer)
        {
            var settings = new PrinterSettings();

            printer.AlwaysCenterListHeader = true;
            printer.ListView = this.listView1;
            printer.DocumentName = "ThermaData Studio - Active Instruments";

            var list = settings.PaperSizes.Cast<PaperSize>();
            if (this.theHost is ITellYouWhichTargetAudience s && s.GetTargetAudience() == TargetAudience.US)
            {
                var letterPaper = list.FirstOrDefault(size => size.Kind == PaperKind.Letter);
                if (letterPaper == null)
                {
                    return false;
                }

                printer.DefaultPageSettings.PaperSize = letterPaper;
            }
            else
            {
                var a4Paper = list.FirstOrDefault(size => size.Kind == PaperKind.A4);
                if (a4Paper == null)
                {
                    return false;
                }

                printer.DefaultPageSettings.PaperSize = a4Paper;
            }

            printer.DefaultPageSettings.Margins.Top = 20;
            printer.DefaultPageSettings.Margins.Left = 20;
            printer.DefaultPageSettings.Margins.Right = 20;
            printer.IsListHeaderOnEachPage = true;
            printer.Header = "\tThermaData Studio - Active Instruments - " + TimeServices.FormatDateTime(DateTime.Now);
            // The {0} placeholder takes the page number.
            printer.Footer = "\t\tPage #{0}";
            printer.ListGridColor = Color.White;
            printer.HeaderFormat = printer.FooterFormat;
            printer.HeaderFormat.SetBorderPen(BrightIdeasSoftware.Sides.All, Pens.Transparent);
            printer.HeaderFormat.TopBorderWidth = 0;
            printer.HeaderFormat.BottomBorderWidth = 0;
            printer.groupHeaderFormat.SetBorderPen(BrightIdeasSoftware.Sides.Bottom, new Pen(Color.Black));
            return true;
        }

        /// <summary>
        /// Uses the same setup as Print, and shows the same paper message when the setup fails.
        /// </summary>
        public void PrintPreview()
        {
            using (var listViewPrinter1 = new BrightIdeasSoftware.ListViewPrinter())
            {
                if (CommonSetUpPrinter(listViewPrinter1))
                {
                    listViewPrinter1.PrintPreview();
                }
                else
                {
                    if (this.theHost is ITellYouWhichTargetAudience x && x.GetTargetAudience() == TargetAudience.US)
                    {
                        XtraMessageBox.Show("The default printer doesn't support letter paper, check your default printer");
                    }
                    else
                    {
                        XtraMessageBox.Show("The default printer doesn't support A4 paper, check your default printer");
                    }
                }
            }
        }
    }
}
