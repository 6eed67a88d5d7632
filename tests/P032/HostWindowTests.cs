using System;
using System.AddIn;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Configuration;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Tests.P031;
using TORLANOR.ThermaDataStudio.Win32;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P032
{
    /// <summary>
    /// A legacy data source as an add-in assembly holds it: marked [AddIn], one button.
    /// </summary>
    [AddIn("Test data source")]
    public class TestDataSource : IMSDataSource, ISupportTurningOnOff, Help.IProvideSearchHints
    {
        /// <summary>
        /// Tests find the toolbar button by this value in its Tag.
        /// </summary>
        public static readonly Guid ButtonID = new Guid("6E9A3C1B-5D2F-4B7A-9C0E-1A2B3C4D5E6F");
        /// <summary>
        /// The instance the add-in loader created, which tests can reach no other way. Tests set it
        /// to null before Start to tell a fresh load from an earlier one.
        /// </summary>
        public static TestDataSource Last;
        public IMSDataSourceHost Host;
        public readonly List<Guid> Clicks = new List<Guid>();
        public int Calibrations;

        public TestDataSource()
        {
            Last = this;
            // The words "Calibrate" and "Trim" are what the search test matches. Choosing the
            // entry increments Calibrations.
            Hints = new List<Help.INativeSearchPlaceToHint>
            {
                new Help.NativeSearchPlaceToHint<EventArgs>(Guid.Empty, "Calibrate", "Calibrate the test instrument", new[] { "Calibrate", "Trim" }, (s, e) => Calibrations++),
            };
        }
        public IList<Help.INativeSearchPlaceToHint> Hints { get; }
        public IList<IButtonRequestObject> Buttons { get; } = new List<IButtonRequestObject> { new ButtonRequestObject(ButtonID, null, false, true, false, "Download", "Test", true) };
        public bool InhibitReadings { get; set; }
        public string Name => "Test data source";
        public IList<IOptionsPage> OptionsPages { get; } = new List<IOptionsPage>();
        public IList<SupportedFileTypes> supportedFileTypes { get; } = new List<SupportedFileTypes>();
        public Version Version => new Version(1, 0);
        public bool InitialiseDataSource(IMSDataSourceHost host, bool runOnStart, UnitsType currentUnits) { Host = host; return true; }
        public LoadForPreviewReturnType LoadForPreview(string filename) => null;
        public void OpenFile(string Filename) { }
        public bool ShouldOpenBlankDocument() => true;
        /// <summary>
        /// Records only clicks that turn the button on.
        /// </summary>
        public void ButtonStateChangeOccured(Guid buttonID, bool newState) { if (newState) Clicks.Add(buttonID); }
        public void DeviceChange(IntPtr hWnd, IntPtr lParam, int msg, IntPtr wParam) { }
        public void UpdateProbeInformation(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset) { }
        public string STOODescription => "Test instrument";
        public Image STOOImage => new Bitmap(16, 16);
        public Image STOOWashoutImage => new Bitmap(16, 16);
        public void Dispose() { }
    }

    public class HostWindowTests
    {
        /// <summary>
        /// The add-in folder, its dll and the AddIns:{name}:Enabled setting are all named after
        /// this assembly.
        /// </summary>
        static readonly string AddInName = typeof(TestDataSource).Assembly.GetName().Name;

        /// <summary>Puts this assembly in the add-ins folder, as PlaceAddIn.targets places an add-in.</summary>
        static string PlaceAddIn()
        {
            // PrivilegedExtensionDirectory lies outside the host's temporary folder, so each test
            // deletes the copy in finally. Overwriting covers a copy left by an earlier run.
            var folder = Path.Combine(Controller.PrivilegedExtensionDirectory, AddInName);
            Directory.CreateDirectory(folder);
            File.Copy(typeof(TestDataSource).Assembly.Location, Path.Combine(folder, AddInName + ".dll"), true);
            return folder;
        }

        static ToolStripButton AddInButton(Host host) =>
            host.Window.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripButton>()).Single(b => (Guid)b.Tag == TestDataSource.ButtonID);

        [Fact]
        public void Start_loads_the_add_ins_folder_and_shows_their_buttons_and_a_click_reaches_the_add_in()
        {
            var folder = PlaceAddIn();
            try
            {
                using (var host = new Host())
                {
                    TestDataSource.Last = null;
                    host.Start();
                    var source = TestDataSource.Last;
                    // A legacy add-in is wrapped in Controller.LegacyAddInHost.
                    Assert.IsType<Controller.LegacyAddInHost>(source.Host);
                    var button = AddInButton(host);
                    Assert.Equal("Download", button.Text);

                    button.PerformClick();
                    Assert.Equal(new[] { TestDataSource.ButtonID }, source.Clicks);

                    // The state change is signalled through the Controller and must reach the
                    // button: checked and disabled.
                    host.Controller.SignalButtonStateChange(TestDataSource.ButtonID, true, true, false);
                    Assert.True(button.Checked);
                    Assert.False(button.Enabled);

                    // A data source's probe and reading reach the open document through its host.
                    int type = source.Host.SignalNewProbeType("Lite", new MemoryStream(), 1, false, true, true, true, 125m, -40m);
                    // The legacy interface takes the probe type class as an int.
                    int probe = source.Host.SignalProbeAddition(type, "L1", DateTime.Now, (int)MSDataViewer.AddInViews.Standard.ProbeTypeClass.External);
                    source.Host.SignalNewReading(4.5m, new DateTime(2024, 1, 1, 8, 0, 0), probe);
                    Assert.Equal(1, host.Active.NumberOfReadings);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Add_in_button_changes_show_and_the_active_instruments_calls_reach_the_data_sources_with_their_probe_ids()
        {
            var folder = PlaceAddIn();
            try
            {
                using (var host = new Host())
                {
                    host.Start();
                    var source = TestDataSource.Last;
                    ((ButtonRequestObject)source.Buttons[0]).Enabled = false;
                    Application.DoEvents();
                    Assert.False(AddInButton(host).Enabled);

                    var sourceHost = (CommonInterfaces4.IMSDataSourceHost10)source.Host;
                    var clicked = new List<int>();
                    // One null entry, so the list of instruments supporting add holds exactly one
                    // item.
                    sourceHost.GetListOfSupportInstrumentForAdd += (s, e) => e.InstrumentsToAdd.Add(null);
                    sourceHost.ActionMenuItem += (s, e) => clicked.Add(e.ProbeID);
                    int type = source.Host.SignalNewProbeType("Pen", new MemoryStream(), 1, false, true, true, true, 125m, -40m);
                    source.Host.SignalProbeAddition(type, "P0", DateTime.Now, 0);
                    // The document numbers its probes on its own, and P1 ends up with a different
                    // ID there. The menu click must still report the source's ID, as asserted
                    // below.
                    int probe = source.Host.SignalProbeAddition(type, "P1", DateTime.Now, 0);
                    // The new document lists the probes already added.
                    host.Controller.RequestNewDocument();
                    int documentProbe = host.Active.RequestListOfProbes().Single(p => p.SerialNumber == "P1").iProbeID;

                    Assert.NotEqual(probe, documentProbe);
                    var viewerHost = (ActiveInstrumentsInterfaces.IMSDataViewerHost2)source.Host;
                    Assert.Single(viewerHost.GetListOfInstrumentSupportingAdd());
                    viewerHost.MenuItemClicked(Guid.Empty, Guid.NewGuid(), host.Active.DocumentGuid, documentProbe, null);
                    Assert.Equal(new[] { probe }, clicked);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void An_add_in_turned_off_in_options_is_not_loaded_at_the_next_start()
        {
            var folder = PlaceAddIn();
            try
            {
                using (var host = new Host())
                {
                    // Written before Start, because the setting is read when add-ins load.
                    host.Configuration[$"AddIns:{AddInName}:Enabled"] = "false";
                    TestDataSource.Last = null;
                    host.Start();
                    Assert.Null(TestDataSource.Last);
                    Assert.DoesNotContain(host.Controller.ListOfAddIns, a => a is LegacyAddIn);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void A_legacy_add_ins_search_entry_is_found_by_its_words_and_choosing_it_runs_its_action()
        {
            var folder = PlaceAddIn();
            try
            {
                using (var host = new Host())
                {
                    host.Start();
                    // Lower-case parts of the hint's words find it. "calib" and "trim" return the
                    // same single entry.
                    var hint = host.Controller.SearchStudioHints("calib").Single();
                    Assert.Equal("Calibrate the test instrument", hint.DisplayLine2);
                    Assert.Equal(hint.UniqueSearchID, host.Controller.SearchStudioHints("trim").Single().UniqueSearchID);

                    host.Controller.ExecuteHint(hint, "calib");
                    Assert.Equal(1, TestDataSource.Last.Calibrations);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Options_pages_store_units_decimal_places_formats_theme_privacy_and_autosave()
        {
            using (var host = new Host())
            {
                host.Start();
                var settings = host.Controller.ApplicationSettings;
                // Opens on the units page, with UpdateUnitsFromMainForm as the callback that
                // applies units and decimal places.
                using (var options = new WPFOptionsForm(host.Window.Handle, host.Controller.ListOfAddIns, new List<ExtensionAvailable>(),
                    host.Controller.UpdateUnitsFromMainForm, host.Format, () => true, settings, Controller.UnitsPageID, Help.Standard.TargetAudience.User, host.Configuration))
                {
                    options.Show();
                    Application.DoEvents();
                    Set<RadioButton>(options, "rbFahrenheit", true);
                    Set<RadioButton>(options, "rbTwoDP", true);
                    Set<RadioButton>(options, "rbTwelveHour", true);
                    Set<RadioButton>(options, "lightTheme", true);
                    Set<CheckBox>(options, "chkAnalyticsOptIn", true);
                    Set<CheckBox>(options, "autosaveOnOffChechBox", true);
                    // Nothing is applied until StoreAll.
                    options.StoreAll();
                }

                Assert.Equal(TemperatureDisplayUnit.Fahrenheit, host.Format.UnitToDisplayTemperatureIn);
                Assert.Equal(2, host.Format.DecimalPlaces);
                Assert.Equal(TimeFormat.Twelve, host.Format.TimeFormat);
                Assert.Equal(Theme.Light, settings.CurrentTheme);
                Assert.True(settings.AnalyticsEnabled);
                Assert.True(settings.AutoSaveEnabled);
            }
        }

        /// <summary>
        /// Only RadioButton and CheckBox are handled. Any other control type throws
        /// InvalidCastException.
        /// </summary>
        static void Set<T>(Control root, string name, bool value) where T : Control
        {
            var control = root.Controls.Find(name, true).OfType<T>().Single();
            if (control is RadioButton radio)
                radio.Checked = value;
            else
                ((CheckBox)(Control)control).Checked = value;
        }

        [Fact]
        public void Recent_documents_are_kept_in_recentfiles_json_and_open_from_the_list()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN3", 10m);
                var file = host.File("recent.msdb");
                host.Active.Save(file, false);
                // Writes recentfiles.json in the shared UserDataDirectory.
                host.MainForm.AddRecentDocumentButton(file);

                var json = File.ReadAllText(Path.Combine(Controller.UserDataDirectory, "config", "recentfiles.json"));
                Assert.Contains("recent.msdb", json);

                // recentMenu is a sub-item of a top menu. Its entries show the file name without
                // its folder.
                var recent = host.Window.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Name == "recentMenu");
                recent.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "recent.msdb").PerformClick();
                Assert.Contains(host.Documents.Values, d => d.FileName == file);
            }
        }

        [Fact]
        public void Save_as_options_give_the_whole_time_range_when_the_time_box_is_unticked()
        {
            using (var host = new Host())
            {
                host.Start();
                host.AddProbeWithReadings("SN4", 10m, 11m, 12m);
                DateTime first = host.Active.GetDateTimeForFirstReading(), last = host.Active.GetDateTimeForLastReading();
                using (var form = new SaveAsOptions(first, last, host.Format, host.Active))
                {
                    form.Show();
                    Control Find(string name) => form.Controls.Find(name, true).Single();
                    ((CheckBox)Find("chkExportAll")).Checked = false;
                    ((CheckBox)Find("chkTimeRange")).Checked = true;
                    ((DateTimePicker)Find("StartTimeDTP")).Value = first.AddMinutes(1);
                    ((DateTimePicker)Find("EndTimeDTP")).Value = first.AddMinutes(1);
                    ((CheckBox)Find("chkTimeRange")).Checked = false;
                    Assert.Equal((first, last), (form.StartTime, form.EndTime));
                }
            }
        }
    }
}
