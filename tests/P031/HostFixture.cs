/*
 * Builds the whole program in-process for tests. Settings come from memory plus a writable
 * settings.json in a fresh temporary folder. The Controller uses a form factory that answers
 * dialogs itself and records them, and the real main window is created. The Host constructor runs
 * in a fixed order: folders, then configuration pointing into them, then the error handler's
 * factory, the Controller, its extension hosts, and finally the main form handed back to the
 * Controller. Tests drive the program through menu clicks, private Controller fields read by
 * reflection, and probes and readings fed straight to the Controller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ConfigTest.Config;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Help.Standard;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Win32;

namespace TORLANOR.ThermaDataStudio.Tests.P031
{
    /// <summary>
    /// Answers the dialogs the Controller asks, as a user would, and records what was asked.
    /// </summary>
    public class AnsweringFormFactory : IFormFactory
    {
        /// <summary>
        /// Each dialog request appends one entry, with the body, title or file name where the
        /// method has one, so a test can assert which dialogs came and in what order.
        /// </summary>
        public readonly List<string> Asked = new List<string>();
        /// <summary>The Save As answer; null shows the program's own Save As dialog (032's factory).</summary>
        public Func<Document, SaveAsOptionsPageResult> SaveAnswer = d => null;
        /// <summary>
        /// The real factory. It builds the main window and, when SaveAnswer is null, shows the Save
        /// As dialog.
        /// </summary>
        public readonly Win32FormFactory Program = new Win32FormFactory();
        /// <summary>
        /// Returned from every ShowTaskDialog call; a test sets it to choose the answer.
        /// </summary>
        public int TaskDialogAnswer = 1;
        public LegacySaveAsDialogResult LegacyAnswer = LegacySaveAsDialogResult.Continue;
        /// <summary>
        /// The initial page of the last Options request. It is null if none was given or no Options
        /// dialog was requested.
        /// </summary>
        public Guid? OptionsPageAsked;

        public IMainForm ConstructMainForm(uint globalMessage, IDisplayFormat format, ILoggerFactory loggerFactory, IConfiguration configuration, IMainFormCallBackArguments args, Action closeSplashScreen)
            => Program.ConstructMainForm(globalMessage, format, loggerFactory, configuration, args, closeSplashScreen);

        /// <summary>
        /// The Options dialog is not opened; only the request and its initial page are kept.
        /// </summary>
        public void ShowOptionsFormAsDialog(IntPtr h, List<IStudioExtension> a, List<ExtensionAvailable> u, Action<TemperatureDisplayUnit?, int?, TimeFormat?, DateFormat?> units, IDisplayFormat f, Func<bool> dp, ApplicationSettings s, Guid? initialPage, TargetAudience t, IConfiguration c)
        { Asked.Add("Options"); OptionsPageAsked = initialPage; }
        public void ShowStandloneAboutWindowAsDialog(List<IStudioExtension> a, List<ExtensionAvailable> u, IntPtr h, TargetAudience t, StudioFeed r) => Asked.Add("About");
        public void ShowDownloadingUpdateAsDialog(string url, string file) => Asked.Add("Download");
        public void ShowWhichInstrumentToEnableAsDialog(TargetAudience ta) => Asked.Add("Instruments");
        public void ShowBuildingHelpAsDialog(IntPtr parent, DoWorkEventHandler work, List<IStudioExtension> addins) => Asked.Add("Help");
        public LegacySaveAsDialogResult ShowLegacySaveAsDialog(IntPtr h, string fn) { Asked.Add("Legacy " + fn); return LegacyAnswer; }
        public void ShowChangeDefaultDirectoryAsDialog(IntPtr h, IConfiguration c) => Asked.Add("ChangeDefaultDirectory");
        /// <summary>
        /// Every message box is answered OK, whatever buttons it offers.
        /// </summary>
        public ShowMBReturnType ShowMessageBox(string body, string title, ShowMBButtonChoice b, ShowMBIcon i) { Asked.Add("Message " + body); return ShowMBReturnType.OK; }
        public SaveAsOptionsPageResult ShowSaveFileDialog(IntPtr h, string[] filter, Dictionary<string, IFileSupportExtension> formats, bool showOptions, Document document, string initialFileName)
        { Asked.Add("SaveAs"); return SaveAnswer == null ? Program.ShowSaveFileDialog(h, filter, formats, showOptions, document, initialFileName) : SaveAnswer(document); }
        public int ShowTaskDialog(IntPtr handle, string text, string title, string buttons, ShowMBIcon icon) { Asked.Add("Task " + title); return TaskDialogAnswer; }
        /// <summary>
        /// The open-file dialog always returns null.
        /// </summary>
        public string ShowOpenFileDialog(IntPtr h, string ext, string filters) => null;
    }

    /// <summary>
    /// The program as Main builds it (settings, factories, Controller, platform layer, main
    /// window), with its settings (a settings.json) and its folders in a temporary folder.
    /// </summary>
    public sealed class Host : IDisposable
    {
        /// <summary>The next item a simulated server received within the time, the message loop (and so an add-in's timer) running meanwhile.</summary>
        public static T Next<T>(BlockingCollection<T> received, double seconds) where T : class
        {
            // Waits in steps of up to 50 ms and pumps the message loop before each step, so
            // UI-thread work keeps running while the test waits. With seconds set to 2, that is
            // about 40 steps before null is returned.
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                if (received.TryTake(out T item, 50))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// A new GUID for each Host gives every fixture its own folder.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "tds-" + Guid.NewGuid().ToString("N"));
        public readonly IConfiguration Configuration;
        public readonly AnsweringFormFactory Forms = new AnsweringFormFactory();
        public readonly DisplayFormatBackedOnConfiguration Format;
        public readonly Controller Controller;
        public readonly IMainForm MainForm;

        public Host(string autosaveFolder = null)
        {
            Directory.CreateDirectory(Folder);
            Directory.CreateDirectory(Path.Combine(Controller.UserDataDirectory, "config"));
            // Without an autosaveFolder argument, autosave goes to the Autosave folder under
            // Folder. The JSON source is added after the in-memory values, so any key it holds
            // takes precedence over them.
            Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                { "Application:AutoSaveDirectoryEntry", autosaveFolder ?? Path.Combine(Folder, "Autosave") },
                { "Application:NewDocumentSavePath", Folder },
            }).AddWritableJsonFile(File("settings.json"), true, false).Build();
            // ErrorHandler gets the answering factory too, so dialogs it opens through that
            // factory are recorded, not shown.
            ErrorHandler.forms = Forms;
            Format = new DisplayFormatBackedOnConfiguration(Configuration);
            var loggers = new LoggerFactory();
            Controller = new Controller(Configuration, loggers, Forms, Format, new ApplicationSettings(Configuration), new RecentSupportObject(Configuration),
                new Win32ControllerPlatformExtensions(loggers, Configuration, Format), TargetAudience.User);
            // Extension hosts are loaded before the main form is built. The form receives the
            // Controller as its callback arguments and is then handed back through SetMainForm.
            Controller.GetExtensionHosts();
            MainForm = Forms.ConstructMainForm(0, Format, loggers, Configuration, Controller, null);
            Controller.SetMainForm(MainForm);
        }

        /// <summary>
        /// Casts the main form's underlying object; the cast throws if AsForm returns something
        /// other than a Form.
        /// </summary>
        public Form Window => (Form)MainForm.AsForm();

        /// <summary>Shows the window, which raises its Load.</summary>
        public void Start()
        {
            // DoEvents lets the messages that Show queued, including Load's work, run before the
            // test continues.
            Window.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// Reads a private instance field of Controller by name. A wrong name makes GetField return
        /// null, and the GetValue call then throws NullReferenceException.
        /// </summary>
        public T Field<T>(string name) => (T)typeof(Controller).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Controller);

        public ConcurrentDictionary<Guid, Document> Documents => Field<ConcurrentDictionary<Guid, Document>>("listOfOpenDocuments");

        public Document Active => Field<Document>("activeDocument");

        public string File(string name) => Path.Combine(Folder, name);

        /// <summary>Clicks the window's menu item of that name.</summary>
        public void Click(string itemName)
        {
            // Searches only items placed directly in a top-level menu's drop-down, not the
            // top-level items themselves or deeper submenus.
            foreach (ToolStripItem top in Window.MainMenuStrip.Items)
            {
                if (top is ToolStripMenuItem menu)
                {
                    foreach (ToolStripItem item in menu.DropDownItems)
                    {
                        if (item.Name == itemName)
                        {
                            // PerformClick runs the handler, and DoEvents then pumps any messages
                            // it posted.
                            item.PerformClick();
                            Application.DoEvents();
                            return;
                        }
                    }
                }
            }
            // No item matched, so the missing name is reported in the exception.
            throw new ArgumentException(itemName);
        }

        /// <summary>A live probe with readings, as a data source reports them.</summary>
        public int AddProbeWithReadings(string serial, params decimal[] readings)
        {
            // A blank 8 by 8 PNG serves as the new probe type's image.
            var image = new MemoryStream();
            new System.Drawing.Bitmap(8, 8).Save(image, System.Drawing.Imaging.ImageFormat.Png);
            // The type id returned by the first call is passed to the second, and the probe id it
            // returns is used for every reading.
            int type = Controller.AddNewProbeType("Test probe", 1, image, true, true, false, true, 125m, -40m);
            int probe = Controller.SignalProbeAddition(type, serial, DateTime.Now, MSDataViewer.AddInViews.Standard.ProbeTypeClass.External);
            // Readings start at a fixed time of unspecified kind and step one minute apart, so
            // three readings land at 12:00, 12:01 and 12:02.
            var time = new DateTime(2024, 5, 1, 12, 0, 0);
            foreach (var reading in readings)
            {
                Controller.SignalNewReading(reading, time, probe);
                time = time.AddMinutes(1);
            }
            return probe;
        }

        /// <summary>
        /// A saved file opened again in the program: its probes by serial number, each with the
        /// values of its readings in time order.
        /// </summary>
        public Dictionary<string, Tuple<ProbeInformation, decimal[]>> Reopen(string file)
        {
            // The rest of the method reads from Active, so it relies on the opened file becoming
            // the active document.
            Controller.OpenFile(file, false);
            var readings = Active.GetAllReadings();
            // Probes are keyed by serial number, so two probes with the same serial make
            // ToDictionary throw ArgumentException. Each probe's readings are filtered by its id
            // and keep the order that GetAllReadings returns.
            return Active.RequestListOfProbes().Cast<ProbeInformation>().ToDictionary(p => p.SerialNumber,
                p => Tuple.Create(p, readings.Where(r => r.iProbeID == p.iProbeID).Select(r => r.Reading).ToArray()));
        }

        public void Dispose()
        {
            // Open documents are marked clean before the window and then the Controller are
            // disposed.
            foreach (var document in Documents.Values)
                document.IsDirty = false;
            Window.Dispose();
            Controller.Dispose();
            // Only an IOException from the delete is ignored; any other exception still fails the
            // test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
