/*
 * Runs the studio's controller: it holds the shared state, starts the program and carries out the
 * document commands that the main window and the add-ins call. The constructor stores its services
 * and publishes itself through the static Configuration and Instance. SetMainForm then subscribes
 * to the window's events, and the window's Load event drives start-up: it loads the add-ins,
 * restores autosaved documents or opens a blank one, and starts the autosave timer. Open documents
 * live in listOfOpenDocuments, keyed by their GUID. activeDocument follows creation and
 * activation, and every new document passes through AddDocument so that viewers, add-ins and the
 * New button hear of it. Extension hosts query documents by GUID through FindDocument, and imports
 * build new read-only documents that are saved in the default folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.ApplicationInsights;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MSDataViewer.AddInViews.Standard;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.Manager;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Extension.Utils.Assembly;
using TORLANOR.ThermaDataStudio.Extension_Support.Hosts;
using TORLANOR.ThermaDataStudio.Help.Standard;
using TORLANOR.ThermaDataStudio.SMSandEMAIL.Standard;
using TORLANOR.ThermaDataStudio.Standard.Event_Arguments;
using IHistoricReading = MSDataSource.AddInViews.Standard.IHistoricReading;

namespace TORLANOR.ThermaDataStudio.Standard
{
    /// <summary>
    /// The controller's state, its start and the document commands the main window and the add-ins call.
    /// </summary>
    public partial class Controller
    {
        /// <summary>
        /// A legacy add-in that writes files, seen as a file support extension: it names itself
        /// and its file types through the platform layer, which also opens files with it.
        /// </summary>
        private partial class LegacyFileExtensionWrapper
        {
            /// <summary>
            /// Each member down to GetFAQContent passes straight through to the wrapped add-in in
            /// backing, so its name, ID, hints and help stay its own.
            /// </summary>
            public IEnumerable<SearchToPlaceHint> Hints => backing.Hints;
            public string Name => backing.Name;
            public Version Version => backing.Version;
            public Guid Id => backing.Id;
            public Task InitialiseExtensionAsync(IStudioExtensionHost host) => backing.InitialiseExtensionAsync(host);
            public Task ExecuteSearchHintAsync(Guid hintID) => backing.ExecuteSearchHintAsync(hintID);
            public Assembly GetAssemblyOfUnderlyingType() => backing.GetAssemblyOfUnderlyingType();
            public int GetHelpWeighting(BuildType audience) => backing.GetHelpWeighting(audience);
            public byte[] GetHelpFile(BuildType audience) => backing.GetHelpFile(audience);
            public string GetFAQContent(BuildType audience) => backing.GetFAQContent(audience);
            /// <summary>
            /// The file types come from the platform layer's view of the add-in, not from the
            /// add-in itself, because a legacy add-in does not describe them in the file-support
            /// form.
            /// </summary>
            public IReadOnlyList<SupportedFileTypes> SupportedFileTypes => platformExtensions.GetSupportedFileTypes(backing);

            /// <summary>
            /// The document ID and the time range are ignored. The platform layer opens the file
            /// with the add-in, and the call reports true whatever happens.
            /// </summary>
            public bool OpenFile(Guid documentID, string filename, DateTimeOffset earliest, DateTimeOffset latest)
            {
                platformExtensions.OpenFile(backing, filename);
                return true;
            }
        }

        #region Statics
        /// <summary>
        /// The writable application configuration; set once by the constructor.
        /// </summary>
        public static IConfiguration Configuration { get; private set; }

        /// <summary>
        /// Holds the most recently constructed Controller, set in the constructor before any other
        /// set-up runs.
        /// </summary>
        public static Controller Instance { get; private set; }

        /// <summary>
        /// Per-user folder of the program's settings, recent files and autosaves.
        /// </summary>
        public static string UserDataDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TORLANOR Ltd", "ThermaData Studio");

        /// <summary>
        /// The configured autosave folder, else "Autosave" in the per-user folder.
        /// </summary>
        public static string AutosaveDirectory
        {
            get
            {
                // Configuration is null until a Controller has been constructed. The
                // null-conditional then yields null, and the per-user default applies, so an unset
                // or empty setting also gives "<user data folder>\Autosave".
                var configured = Configuration?.GetValue<string>(ApplicationSettings.AutoSaveDirectoryEntry);
                return string.IsNullOrEmpty(configured) ? Path.Combine(UserDataDirectory, "Autosave") : configured;
            }
        }

        /// <summary>
        /// Add-ins installed with the program: the "AddIns" folder beside the executable.
        /// </summary>
        public static string PrivilegedExtensionDirectory => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddIns");

        /// <summary>
        /// Add-ins the user installed: "Extensions" in the per-user folder. Only signed ones load from here.
        /// </summary>
        public static string LocalExtensionDirectory => Path.Combine(UserDataDirectory, "Extensions");
        #endregion

        #region Fields
        private readonly ILoggerFactory loggerFactory;
        private readonly ILogger logger;
        private readonly IFormFactory formFactory;
        private readonly IDisplayFormat displayFormat;
        private readonly ApplicationSettings applicationSettings;
        private readonly RecentSupportObject rso;
        private readonly IControllerPlatformExtensions _platformExtensions;
        private readonly TargetAudience _targetAudience;
        /// <summary>
        /// Analytics: no instrumentation key is configured, so events are recorded but sent nowhere.
        /// </summary>
        private readonly TelemetryClient _telemetryClient = new TelemetryClient(new Microsoft.ApplicationInsights.Extensibility.TelemetryConfiguration());
        /// <summary>
        /// Stays null until SetMainForm runs. Some methods guard against that. OpenOptionsPageAt,
        /// ClickedOnOpenFile and the prompt in SaveInDefaultFolderAndShow read its Handle directly,
        /// so they need the window to be set first.
        /// </summary>
        private IMainForm theForm;
        /// <summary>
        /// The document that new commands act on. AddDocument sets it, and so does a window
        /// activation event that names an open document. It is null before the first document
        /// exists.
        /// </summary>
        private Document activeDocument;
        /// <summary>
        /// Created by GetExtensionHosts. Until that has run it is null, and every viewer signal
        /// sent through GetDataViewerExtensionHost is skipped by its null-conditional.
        /// </summary>
        private DataViewerExtensionHost dataViewerExtensionHost;
        private Dictionary<ThermaDataStudioExtensionType, IStudioExtensionHost> extensionHosts;
        /// <summary>
        /// Created at the end of the form's Load event. It ticks every second, and
        /// AutosaveTimer_Tick decides from _autosaveModeEnabled and _autosaveRate whether a save is
        /// due.
        /// </summary>
        private System.Threading.Timer autosaveTimer;
        private bool _autosaveModeEnabled;
        private int _autosaveRate;

        /// <summary>
        /// The 2019 extensions are added first. The list is then handed to the platform layer's
        /// legacy loader, and the shown code iterates it in that order for every broadcast, hint
        /// search and file-type lookup.
        /// </summary>
        private readonly List<IStudioExtension> listOfAddIns = new List<IStudioExtension>();
        /// <summary>
        /// Keyed by button ID, so a second button with the same ID replaces the first in AddButton.
        /// </summary>
        private ConcurrentDictionary<Guid, RibbonButton> listOfButtons = new ConcurrentDictionary<Guid, RibbonButton>();
        /// <summary>
        /// Passed by reference to the legacy loader, which may replace this list or fill it.
        /// </summary>
        private List<ISupportSendingEmail2> emailProviders = new List<ISupportSendingEmail2>();
        private List<ISupportSendingSMS> smsProviders = new List<ISupportSendingSMS>();
        /// <summary>
        /// Every open document, keyed by DocumentGuid. AddDocument writes it; FindDocument,
        /// autosave, closing and the New button state read it.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Document> listOfOpenDocuments = new ConcurrentDictionary<Guid, Document>();
        private readonly ReaderWriterLockSlim RequestNewDocumentSingleEntryLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        private readonly ConcurrentDictionary<string, int> mapProbeTypeNameToProbeTypeID = new ConcurrentDictionary<string, int>();
        private readonly ConcurrentDictionary<int, ConcurrentDictionary<Guid, int>> mapOurProbeTypeIDToDocumentsProbeTypeID = new ConcurrentDictionary<int, ConcurrentDictionary<Guid, int>>();
        private readonly ConcurrentDictionary<string, int> mapSerialNumberToProbeID = new ConcurrentDictionary<string, int>();
        private readonly ConcurrentDictionary<int, ConcurrentDictionary<Guid, int>> mapOurProbeIDToDocumentsProbeID = new ConcurrentDictionary<int, ConcurrentDictionary<Guid, int>>();
        /// <summary>
        /// Cached details of each probe type by ID. MassAddHistoricDataNewFile copies them into a
        /// new document's probe types.
        /// </summary>
        public ConcurrentDictionary<int, cachedProbeTypeInformation> MapProbeTypeIdToDetails { get; } = new ConcurrentDictionary<int, cachedProbeTypeInformation>();
        /// <summary>
        /// Cached details of each live probe by ID. They supply the serial number, name and
        /// settings when a download or a name lookup refers to a live probe.
        /// </summary>
        public ConcurrentDictionary<int, cachedProbeInformation> MapProbeIdToDetails { get; } = new ConcurrentDictionary<int, cachedProbeInformation>();
        private readonly ConcurrentDictionary<int, decimal> probeTypeHighestValidReading = new ConcurrentDictionary<int, decimal>();
        private readonly ConcurrentDictionary<int, decimal> probeTypeLowestValidReading = new ConcurrentDictionary<int, decimal>();

        private readonly ConcurrentDictionary<int, int> batteryLevel = new ConcurrentDictionary<int, int>();
        private readonly ConcurrentDictionary<int, int> signalStrength = new ConcurrentDictionary<int, int>();
        private readonly ConcurrentDictionary<int, string> accessToShow = new ConcurrentDictionary<int, string>();
        private readonly ConcurrentDictionary<int, Color?> autoArchivingColour = new ConcurrentDictionary<int, Color?>();
        /// <summary>
        /// Instrument names by probe ID, read by GetInstrumentName after it has matched a probe's
        /// serial key.
        /// </summary>
        private readonly ConcurrentDictionary<int, string> instrumentName = new ConcurrentDictionary<int, string>();
        private readonly ConcurrentDictionary<int, bool?> autoArchivingFlag = new ConcurrentDictionary<int, bool?>();
        private readonly ConcurrentDictionary<int, TimeSpan> measurementInterval = new ConcurrentDictionary<int, TimeSpan>();
        private readonly ConcurrentDictionary<int, DateTime> nextAnticipatedTransmission = new ConcurrentDictionary<int, DateTime>();
        private readonly ConcurrentDictionary<int, TimeSpan> transmissionInterval = new ConcurrentDictionary<int, TimeSpan>();
        private readonly ConcurrentDictionary<int, decimal?> displayedMaximum = new ConcurrentDictionary<int, decimal?>();
        private readonly ConcurrentDictionary<int, decimal?> displayedMinimum = new ConcurrentDictionary<int, decimal?>();

        /// <summary>
        /// Ten highlight colours for documents; the usage counts run in the same order.
        /// </summary>
        private readonly List<Color> documentHighlightColors = new List<Color> { Color.Red, Color.Blue, Color.Green, Color.Orange, Color.Purple, Color.Brown, Color.Teal, Color.Magenta, Color.Olive, Color.Navy };
        /// <summary>
        /// One use count per entry of documentHighlightColors, at the same index.
        /// </summary>
        private readonly int[] documentHighlightColorsUsage = new int[10];
        #endregion

        /// <summary>
        /// Statics are set before anything else, so the autosave set-up and the platform layer can
        /// already read Configuration and Instance. The platform layer is initialised last, once
        /// every field it may touch holds its value.
        /// </summary>
        public Controller(IConfiguration configuration, ILoggerFactory loggerFactory, IFormFactory formFactory, IDisplayFormat displayFormat,
            ApplicationSettings applicationSettings, RecentSupportObject rso, IControllerPlatformExtensions platformExtensions, TargetAudience targetAudience)
        {
            Configuration = configuration;
            Instance = this;
            this.loggerFactory = loggerFactory;
            this.logger = loggerFactory.CreateLogger<Controller>();
            this.formFactory = formFactory;
            this.displayFormat = displayFormat;
            this.applicationSettings = applicationSettings;
            this.rso = rso;
            this._platformExtensions = platformExtensions;
            this._targetAudience = targetAudience;
            // The rate is passed in whole seconds. For example, 2 minutes 30.9 seconds becomes
            // 150, because the cast drops the fraction.
            UpdateAutosave(applicationSettings.AutoSaveEnabled, (int)applicationSettings.AutoSaveRate.TotalSeconds);
            applicationSettings.PropertyChanged += ApplicationSettings_PropertyChanged;
            // This event is static, so this handler receives save completions from every
            // background save, not only those of this controller's documents.
            SaveDocumentInBackground.DocumentSaveComplete += SaveDocumentInBackground_DocumentSaveComplete;
            _platformExtensions.InitaliseWithController(this);
        }

        #region IMainFormCallBackArguments
        public RecentSupportObject Recent => RecentSupportObject;
        /// <summary>
        /// Returns a function rather than a list, so each call yields the live list, including
        /// add-ins loaded after the form was built.
        /// </summary>
        public Func<List<IStudioExtension>> GetAddInsParameter => () => ListOfAddIns;
        public Func<string> GetApplicationUserModelID => GetAppID;
        public ApplicationSettings AppSettings => ApplicationSettings;
        public Func<string, IList<SearchToPlaceHint>> SearchStudioHints => SearchHints;
        Action<SearchToPlaceHint, string> IMainFormCallBackArguments.ExecuteHint => ExecuteHint;
        Action<TemperatureDisplayUnit?, int?, TimeFormat?, DateFormat?> IMainFormCallBackArguments.UpdateUnits => UpdateUnitsFromMainForm;
        /// <summary>
        /// Each call records an analytics event named by the given text.
        /// </summary>
        public Action<string> AnalyticsCallback => name => _telemetryClient.TrackEvent(name);
        #endregion

        public List<IStudioExtension> ListOfAddIns => listOfAddIns;

        public bool IsRunningAsUWP => _platformExtensions.IsRunningAsUWP;

        /// <summary>
        /// The window the documents are shown in.
        /// </summary>
        private IMainForm DisplayFramework => theForm;

        /// <summary>
        /// The hosts handed to each kind of extension; built once.
        /// </summary>
        public Dictionary<ThermaDataStudioExtensionType, IStudioExtensionHost> GetExtensionHosts()
        {
            // Built on the first call and reused after that. One ExtensionHost2019 instance serves
            // the alarm view and all three legacy kinds, so those four kinds share a single host
            // object.
            if (extensionHosts == null)
            {
                dataViewerExtensionHost = new DataViewerExtensionHost(this);
                var host = new ExtensionHost2019(this);
                extensionHosts = new Dictionary<ThermaDataStudioExtensionType, IStudioExtensionHost>
                {
                    { ThermaDataStudioExtensionType.DataSource, new DataExtensionHost2019(this) },
                    { ThermaDataStudioExtensionType.DataView, dataViewerExtensionHost },
                    { ThermaDataStudioExtensionType.AlarmView, host },
                    { ThermaDataStudioExtensionType.LegacyDataSource, host },
                    { ThermaDataStudioExtensionType.LegacyDataViewer, host },
                    { ThermaDataStudioExtensionType.LegacyAlarmViewer, host },
                    { ThermaDataStudioExtensionType.FileSupportExtension, new FileSupportExtensionHost(this) }
                };
            }
            return extensionHosts;
        }

        /// <summary>
        /// Null until GetExtensionHosts has built the hosts, which is why every caller uses the
        /// null-conditional.
        /// </summary>
        private DataViewerExtensionHost GetDataViewerExtensionHost()
        {
            return dataViewerExtensionHost;
        }

        /// <summary>
        /// Takes the main window and listens to it.
        /// </summary>
        public void SetMainForm(IMainForm form)
        {
            // Must be called before the window loads, since the Load handler subscribed here runs
            // the whole start-up.
            theForm = form;
            theForm.Load += TheForm_Load;
            theForm.MainFormClosing += TheForm_MainFormClosing;
            theForm.NewClicked += TheFormNewClicked;
            theForm.OpenDocumentClicked += TheFormOpenDocumentClicked;
            theForm.SaveDocumentClicked += theForm_SaveDocumentClicked;
            theForm.MdiChildClosing += TheForm_MdiChildClosing;
            theForm.CloseCurrentDocument += TheForm_CloseCurrentDocument;
            theForm.CloseAllWindowsClicked += CloseAllWindowsClicked;
            theForm.OptionsClicked += theForm_OptionsClicked;
            theForm.HelpButtonClicked += theForm_HelpButtonClicked;
            theForm.ButtonClick += TheFormButtonClick;
            theForm.PropertyChanged += TheFormPropertyChanged;
            theForm.DocumentActivated += TheForm_DocumentActivated;
            theForm.ControlLostFocus += TheForm_ControlLostFocus;
            theForm.PrintClickOccurred += theForm_PrintClickOccurred;
            theForm.PrintPreviewClickOccurred += theForm_PrintPreviewClickOccurred;
            theForm.DeviceChangeEvent += TheForm_DeviceChangeEvent;
            theForm.SendCurrentDocumentByEmail += TheForm_SendCurrentDocumentByEmail;
            theForm.FeedbackHubClicked += (s, e) => _platformExtensions.LaunchFeedbackHub();
            // The About window receives the loaded add-ins and an empty list of updates, because
            // GetExtensionsFromUpdate always returns an empty list.
            theForm.InformationClicked += (s, e) => formFactory.ShowStandloneAboutWindowAsDialog(ListOfAddIns, GetExtensionsFromUpdate(), theForm.Handle, _targetAudience, applicationSettings.UpdateFeed);
        }

        #region Start and close
        /// <summary>
        /// Loads the add-ins, then restores the autosaved session or opens a new document.
        /// </summary>
        private void TheForm_Load(object sender, EventArgs e)
        {
            // Button display is held back while the add-ins register their buttons, and all of
            // them are added at once afterwards.
            theForm.BeginLoadingSupressButtons();
            LoadAddins();
            theForm.FinishLoadingAndAddButtons();

            bool openBlank = true;
            // Every *.msdb file left in the autosave folder is a candidate for restore. A missing
            // folder counts as none.
            var autosaveFiles = Directory.Exists(AutosaveDirectory) ? Directory.GetFiles(AutosaveDirectory, "*.msdb") : new string[0];
            if (autosaveFiles.Length > 0)
            {
                // RestoreData receives openBlank by reference and may clear it once documents are
                // restored.
                RestoreData(autosaveFiles, ref openBlank);
            }

            foreach (var extension in listOfAddIns)
            {
                // Each extension, in load order, may change openBlank through the platform layer,
                // so the last extension to act decides.
                _platformExtensions.AskExtensionIfShouldOpenBlankDocument(extension, ref openBlank);
            }

            // All() is true on an empty collection. A blank document is therefore made whenever
            // openBlank is still set, when nothing is open, or when only read-only documents were
            // restored.
            if (openBlank || listOfOpenDocuments.Values.All(d => d.IsReadOnly))
            {
                NewDocument();
            }

            // The first tick comes one second after start and later ticks follow every second.
            // Each tick runs on a thread-pool thread, and the actual autosave period is checked
            // inside the tick.
            autosaveTimer = new System.Threading.Timer(AutosaveTimer_Tick, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
            theForm.DoneLoading();
        }

        /// <summary>
        /// The 2019 extensions ExtensionManager loaded, then the legacy add-ins of the add-ins folders.
        /// </summary>
        private void LoadAddins()
        {
            // Extensions that ExtensionManager already loaded come first, each with any buttons it
            // declares.
            foreach (var extension in ExtensionManager.GetExtensions())
            {
                listOfAddIns.Add(extension.ExtensionObject);
                if (extension.ExtensionObject is IButtonedStudioExtension buttoned)
                {
                    foreach (var button in buttoned.Buttons)
                    {
                        AddButton(button);
                    }
                }
            }

            // Keyed by add-in ID, so one add-in found in both folders appears once. The privileged
            // folder is listed first, and the local copy replaces it only when its version is
            // strictly higher.
            var extensionsToLoad = new Dictionary<Guid, ExtensionToLoad>();
            BuildExtensionList(PrivilegedExtensionDirectory, extensionsToLoad);
            if (!IsRunningAsUWP)
            {
                // The per-user folder is not searched when running as a UWP package.
                BuildExtensionList(LocalExtensionDirectory, extensionsToLoad, false);
            }

            // Hooked before the legacy add-ins load so their dependencies can resolve. It is not
            // removed here, so it also serves assembly loads after start-up.
            AppDomain.CurrentDomain.AssemblyResolve += LoadAddins_ResolveAssembliesForAddins;
            try
            {
                // A failure inside the legacy loader is logged and start-up goes on with whatever
                // add-ins were already added.
                _platformExtensions.LoadLegacyAddins(new List<Type>(), extensionsToLoad, ref emailProviders, ref smsProviders, this, listOfAddIns,
                    ref listOfButtons, listOfOpenDocuments, AddButton, true, displayFormat.UnitToDisplayTemperatureIn, _telemetryClient);
            }
            catch (Exception ex)
            {
                ErrorHandler.LogException(ex, false, nameof(LoadAddins));
            }
        }

        private void AddButton(RibbonButton button)
        {
            // The button is stored even while there is no window. It is shown immediately once a
            // window exists.
            listOfButtons[button.Id] = button;
            theForm?.AddButton(button);
        }

        /// <summary>
        /// Lists the add-ins of a folder: each sub-folder holds one, named as its main assembly
        /// (&lt;folder&gt;\&lt;folder name&gt;.dll), beside the assemblies it needs. Outside the
        /// privileged folder only signed ones are listed. The highest version of an add-in wins.
        /// </summary>
        public void BuildExtensionList(string directory, Dictionary<Guid, ExtensionToLoad> extensions, bool isPrivileged = true)
        {
            // A missing folder adds nothing. For example, "AddIns\Charts" is listed only if
            // "AddIns\Charts\Charts.dll" exists.
            if (!Directory.Exists(directory))
                return;

            foreach (var folder in Directory.GetDirectories(directory))
            {
                var dll = Path.Combine(folder, Path.GetFileName(folder) + ".dll");
                if (!File.Exists(dll))
                    continue;
                // The signature check applies only outside the privileged folder.
                if (!isPrivileged && !_platformExtensions.IsDllSigned(dll))
                    continue;
                try
                {
                    var name = AssemblyName.GetAssemblyName(dll);
                    var id = GuidFromAssemblyName(name.Name);
                    // An existing entry with an equal or higher version is kept. With versions 2.0
                    // and 1.5 the 2.0 entry stays, whatever order the folders are read in.
                    if (extensions.TryGetValue(id, out ExtensionToLoad existing) && existing.Version >= name.Version)
                        continue;
                    // Folders are recorded for the legacy loader, with the folder path as the
                    // place from which the add-in and its dependencies are loaded.
                    extensions[id] = new ExtensionToLoad { Location = folder, MainDll = dll, Version = name.Version, Loader = LoaderSource.LegacyLoader };
                }
                catch (BadImageFormatException)
                {
                }
            }
        }

        /// <summary>
        /// The MD5 hash gives exactly the 16 bytes a Guid needs. The name is lower-cased first, so
        /// "Charts" and "charts" map to the same ID, and the ID stays the same from run to run.
        /// </summary>
        private static Guid GuidFromAssemblyName(string name)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name.ToLowerInvariant())));
            }
        }

        /// <summary>
        /// Add-ins resolve the assemblies beside them, in any add-ins folder.
        /// </summary>
        public Assembly LoadAddins_ResolveAssembliesForAddins(object sender, ResolveEventArgs args)
        {
            // An assembly already loaded with the exact same full name is reused, so it is not
            // loaded a second time.
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == args.Name);
            if (loaded != null)
                return loaded;
            var fromPlatform = _platformExtensions.ResolveAddIn(args);
            if (fromPlatform != null)
                return fromPlatform;
            // The file search uses only the simple name plus ".dll", ignoring version and culture.
            // It searches every sub-folder and returns the first match, checking the privileged
            // folder first.
            var fileName = new AssemblyName(args.Name).Name + ".dll";
            foreach (var folder in new[] { PrivilegedExtensionDirectory, LocalExtensionDirectory })
            {
                if (!Directory.Exists(folder))
                    continue;
                var found = Directory.GetFiles(folder, fileName, SearchOption.AllDirectories).FirstOrDefault();
                if (found != null)
                    return Assembly.LoadFrom(found);
            }
            // Returning null leaves the runtime to report the load failure.
            return null;
        }

        /// <summary>
        /// The add-in's enable setting "AddIns:&lt;dll without .dll&gt;:Enabled"; unset means enabled.
        /// </summary>
        public bool isLoadingEnabled(string filename)
        {
            // For example, "...\AddIns\Charts\Charts.dll" reads "AddIns:Charts:Enabled". The
            // second argument makes a missing key count as enabled.
            return Configuration.GetValue($"AddIns:{Path.GetFileName(filename).Replace(".dll", "")}:Enabled", true);
        }

        /// <summary>
        /// Closing the window closes every document, each with its save prompt; one kept open cancels.
        /// </summary>
        private void TheForm_MainFormClosing(object sender, CancelEventArgs e)
        {
            // The list is copied first because closing a document can change the dictionary while
            // it is being walked.
            foreach (var document in listOfOpenDocuments.Values.ToList())
            {
                if (CloseDocument(document.DocumentGuid))
                {
                    // The first document kept open stops the loop. Later documents are not asked,
                    // and the autosave timer keeps running.
                    e.Cancel = true;
                    return;
                }
            }
            // The timer is disposed only once every document has closed, so a cancelled close
            // still leaves autosave working.
            autosaveTimer?.Dispose();
        }

        private void TheForm_CloseCurrentDocument(object sender, EventArgs e)
        {
            if (activeDocument != null)
            {
                CloseDocument(activeDocument.DocumentGuid);
            }
        }

        public void Dispose()
        {
            // The timer is stopped first so no autosave starts while documents are being disposed.
            // Telemetry is flushed last, after every add-in and document has been released.
            autosaveTimer?.Dispose();
            foreach (var extension in listOfAddIns)
            {
                _platformExtensions.DisposeAddIn(extension);
            }
            foreach (var document in listOfOpenDocuments.Values)
            {
                document.Dispose();
            }
            _telemetryClient.Flush();
        }
        #endregion

        #region Documents
        private Document CreateDocument(Color colour)
        {
            // Every document is built with the same display format, form factory and
            // configuration. GetWallValues and GetAdditionalInformation2 are handed over as
            // callbacks.
            return new Document(displayFormat, colour, GetWallValues, GetAdditionalInformation2, formFactory, loggerFactory.CreateLogger<Document>(), Configuration);
        }

        /// <summary>
        /// A new live document: every connected probe is added to it.
        /// </summary>
        public void NewDocument()
        {
            var document = CreateDocument(GetColorForDocument());
            // MakeDocumentWriteable is told whether this is the first document, measured before it
            // is added to the list.
            bool isFirstDocument = listOfOpenDocuments.Count == 0;
            MakeDocumentWriteable(document, isFirstDocument);
            // Cleared after MakeDocumentWriteable, so a fresh blank document neither prompts to
            // save nor gets autosaved.
            document.IsDirty = false;
            AddDocument(document);
            foreach (var extension in listOfAddIns)
            {
                // Data sources are told only after AddDocument, when the new document is already
                // the active one they can add probes to.
                _platformExtensions.BroadcastNewDocumentCreatedToDataSources(extension);
            }
        }

        /// <summary>
        /// Opens a Studio document (.msdb) or, through the extension that reads its type, any other file.
        /// An autosave file is reopened live and dirty, under no file name.
        /// </summary>
        public void OpenFile(string fileName, bool isAutosave)
        {
            // A null or empty name, such as one from a cancelled dialog, opens nothing.
            if (string.IsNullOrEmpty(fileName))
                return;

            if (!string.Equals(Path.GetExtension(fileName), ".msdb", StringComparison.OrdinalIgnoreCase))
            {
                var handler = FileHasRightExtension(fileName, FileHasRightExtensionOperation.Read);
                // The result converts to true only when some add-in was found that can read this
                // file type.
                if (handler)
                {
                    if (handler.dataSourceToHandle is IFileSupportExtension fileSupport)
                    {
                        // NewDocument makes the new document active, so the file-support extension
                        // fills that fresh document.
                        NewDocument();
                        fileSupport.OpenFile(activeDocument.DocumentGuid, fileName, DateTimeOffset.MinValue, DateTimeOffset.MaxValue);
                    }
                    else
                    {
                        // A legacy add-in opens the file itself through the platform layer. No
                        // document is created here for it.
                        _platformExtensions.OpenFile(handler.dataSourceToHandle, fileName);
                    }
                    // The file joins the recent list only when some extension took it.
                    rso.AddRecentFile(fileName, false);
                    theForm?.AddRecentDocumentButton(fileName);
                }
                else
                {
                    formFactory.ShowMessageBox("No installed extension can open " + Path.GetFileName(fileName) + ".", EmbeddedStrings.ApplicationName, ShowMBButtonChoice.OK, ShowMBIcon.Exclamation);
                }
                return;
            }

            var document = CreateDocument(GetColorForDocument());
            // Load reports its progress through the status bar. On failure the bar is reset to 0
            // and hidden before the message is shown.
            if (!document.Load(fileName, UpdateLoadingCallback))
            {
                UpdateLoadingCallback(false, 0, 100, string.Empty);
                formFactory.ShowMessageBox("The file " + Path.GetFileName(fileName) + " could not be opened.", EmbeddedStrings.ApplicationName, ShowMBButtonChoice.OK, ShowMBIcon.Exclamation);
                return;
            }
            UpdateLoadingCallback(false, 100, 100, string.Empty);

            // An autosave is reopened as a live, dirty document with no FileName. Saving then asks
            // for a name, and later autosaves overwrite the same autosave file.
            if (isAutosave)
            {
                MakeDocumentWriteable(document, listOfOpenDocuments.Count == 0);
                document.AutosaveFileName = fileName;
                document.IsDirty = true;
            }
            else
            {
                // A normal file keeps its name, starts clean and is added to the recent list. It
                // does not go through MakeDocumentWriteable.
                document.FileName = fileName;
                document.IsDirty = false;
                rso.AddRecentFile(fileName, false);
                theForm?.AddRecentDocumentButton(fileName);
            }
            AddDocument(document);
        }

        private void UpdateLoadingCallback(bool show, int position, int maximum, string text)
        {
            ShowProgressInStatusBar(show, position, maximum, text);
        }

        /// <summary>
        /// Puts the document in the list, makes it the active one, tells the viewers and add-ins and
        /// refreshes the New button.
        /// </summary>
        private void AddDocument(Document document)
        {
            // An entry with the same GUID is replaced.
            listOfOpenDocuments[document.DocumentGuid] = document;
            // Probe changes in this document are forwarded to the data viewers through
            // document_ProbeUpdated.
            document.ProbeUpdated += document_ProbeUpdated;
            activeDocument = document;
            // Viewers hear of the document before the add-ins and before the window is switched to
            // it.
            GetDataViewerExtensionHost()?.SignalDocumentAdded(document.DocumentGuid, document.ConfigurationRoot);
            foreach (var extension in listOfAddIns)
            {
                _platformExtensions.SignalDocumentAdded(extension, document);
            }
            if (theForm != null)
            {
                theForm.ActiveDocument = document.DocumentGuid;
            }
            UpdateNewButtonState();
        }

        private void document_ProbeUpdated(object sender, ProbeUpdatedEventArgs e)
        {
            // Nothing is forwarded when the event carries no new probe information. Otherwise the
            // viewers receive the probe's serial key, built from its serial number and the
            // configuration.
            if (sender is Document document && e.newProbeInformation != null)
            {
                GetDataViewerExtensionHost()?.SignalSensorUpdatedToDocument(document.DocumentGuid, Document.makeSerialKey(e.newProbeInformation.SerialNumber, Configuration));
            }
        }

        private void TheForm_DocumentActivated(object sender, CommonEventsEventArgs2 e)
        {
            // An ID that names no open document leaves activeDocument unchanged, but the add-ins
            // are still notified.
            if (listOfOpenDocuments.TryGetValue(e.DocumentId, out Document document))
            {
                activeDocument = document;
            }
            foreach (var extension in listOfAddIns)
            {
                _platformExtensions.NotifyDocumentActivated(extension, e.DocumentId, e.DocumentId, true);
            }
        }

        private void TheForm_ControlLostFocus(object sender, CommonEventsEventArgs2 e)
        {
            // The viewers are told first, then each add-in in load order.
            GetDataViewerExtensionHost()?.SignalControlLostFocus(e.ControlId);
            foreach (var extension in listOfAddIns)
            {
                _platformExtensions.ControlLostFocus(extension, e);
            }
        }

        private void TheForm_DeviceChangeEvent(object sender, DeviceChangeEventArgs e)
        {
            foreach (var extension in listOfAddIns)
            {
                _platformExtensions.SendDeviceChangeEvent(extension, e.hWnd, e.valueLParam, e.msg, e.valueWParam);
            }
        }

        private void TheForm_SendCurrentDocumentByEmail(object sender, EventArgs e)
        {
            // SaveDocument may open the Save As dialog. The document is sent by e-mail only if it
            // was saved, and FileName is what gets sent.
            if (activeDocument != null && SaveDocument(activeDocument, false, false))
            {
                _platformExtensions.SendDocumentByEmail(activeDocument.FileName);
            }
        }

        private void theForm_PrintClickOccurred(object sender, ButtonClickEventArgs e)
        {
            GetDataViewerExtensionHost()?.OnPrint(e);
            foreach (var extension in listOfAddIns)
            {
                _platformExtensions.PrintClick(extension, e);
            }
        }

        private void theForm_PrintPreviewClickOccurred(object sender, ButtonClickEventArgs e)
        {
            GetDataViewerExtensionHost()?.OnPrintPreview(e);
            foreach (var extension in listOfAddIns)
            {
                _platformExtensions.PrintPreviewClick(extension, e);
            }
        }

        /// <summary>
        /// New is offered only while no live document is open.
        /// </summary>
        private void UpdateNewButtonState()
        {
            if (theForm == null)
                return;
            // For example, one read-only document plus one live document makes anyLive true, so
            // the final argument, false, turns New off. Only read-only documents, or none at all,
            // turn it back on.
            bool anyLive = listOfOpenDocuments.Values.Any(d => !d.IsReadOnly);
            theForm.SignalButtonStateChange(NewButtonID, false, true, !anyLive);
        }

        /// <summary>
        /// The main window's own New button.
        /// </summary>
        public static readonly Guid NewButtonID = new Guid("0C1C63E5-4E4A-4C1B-8C2E-2F2B1B9E6A11");

        /// <summary>
        /// Saves to the document's file, or asks for one when it has none. Returns whether it was saved.
        /// </summary>
        public bool SaveDocument(Document document, bool overwrite, bool isClosing)
        {
            // Documents without a name, and documents whose name is not .msdb (such as an opened
            // "log.csv"), go to Save As. A file opened from another format is therefore never
            // overwritten in Studio format.
            if (string.IsNullOrEmpty(document.FileName) || !string.Equals(Path.GetExtension(document.FileName), ".msdb", StringComparison.OrdinalIgnoreCase))
            {
                return SaveAsDocument(document, overwrite, isClosing);
            }

            try
            {
                // Once the save succeeds, the document is marked clean and its autosave file is
                // removed. A failure is logged and the document stays dirty.
                document.Save(document.FileName, false);
                document.IsDirty = false;
                RemoveAutosaveFile(document);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogException(ex, true, nameof(SaveDocument));
                return false;
            }
        }

        /// <summary>
        /// Asks for a file and a format; .msdb is written here (all of it, or the time range,
        /// instruments and sensors chosen in its options), other formats by the extension writing them.
        /// </summary>
        public bool SaveAsDocument(Document document, bool overwrite, bool isClosing)
        {
            // Maps each writable extension, without "*." or ".", to the first add-in offering it.
            // A later add-in offering the same extension adds no filter.
            var formatList = new Dictionary<string, IFileSupportExtension>();
            var filters = new List<string> { EmbeddedStrings.MSDB_FILE_FILTER };
            foreach (var extension in listOfAddIns)
            {
                IFileSupportExtension writer = extension as IFileSupportExtension;
                if (writer == null && _platformExtensions.CanExtensionWrite(extension))
                {
                    // Legacy add-ins that can write are wrapped so they offer the same
                    // file-support interface.
                    writer = new LegacyFileExtensionWrapper(extension, _platformExtensions);
                }
                if (writer == null)
                    continue;
                foreach (var type in writer.SupportedFileTypes.Where(t => t.CanWrite))
                {
                    var ext = type.Extension.TrimStart('*').TrimStart('.');
                    if (formatList.ContainsKey(ext))
                        continue;
                    formatList[ext] = writer;
                    filters.Add($"{type.Description} (*.{ext})|*.{ext}");
                }
            }

            var result = formFactory.ShowSaveFileDialog(theForm != null ? theForm.Handle : IntPtr.Zero, filters.ToArray(), formatList, true, document, document.FileName);
            // A missing result, a cancel on the extended options result, or an empty file name all
            // count as not saved.
            if (result == null || (result is SaveAsOptionsPageResult2 r2 && r2.UserCancelled) || string.IsNullOrEmpty(result.FileName))
            {
                return false;
            }

            var extension2 = Path.GetExtension(result.FileName).TrimStart('.');
            try
            {
                if (string.Equals(extension2, "msdb", StringComparison.OrdinalIgnoreCase))
                {
                    // Any existing file is deleted first, so the save always writes a new file.
                    if (File.Exists(result.FileName))
                        File.Delete(result.FileName);
                    // Only a full save renames the document and marks it clean. A partial save
                    // copies the chosen range and subsets into a temporary document and writes
                    // that. The original keeps its name and dirty state, and the temporary copy is
                    // disposed.
                    if (result.SaveAll)
                    {
                        document.Save(result.FileName, false);
                        document.FileName = result.FileName;
                        document.IsDirty = false;
                        RemoveAutosaveFile(document);
                    }
                    else
                    {
                        using (var part = CreateDocument(document.Colour))
                        {
                            part.Copy(document, result.StartTime, result.EndTime, result.InstrumentSubSet, result.SensorSubSet, result.LogsSubSet);
                            part.Save(result.FileName, false);
                        }
                    }
                    rso.AddRecentFile(result.FileName, false);
                    theForm?.AddRecentDocumentButton(result.FileName);
                    return true;
                }

                // Any other extension goes to the add-in that offered it. An extension no add-in
                // offered returns false.
                if (formatList.TryGetValue(extension2, out IFileSupportExtension writer2))
                {
                    return writer2.SaveFile(document.DocumentGuid, result);
                }
            }
            catch (Exception ex)
            {
                // Any exception from either branch is logged and reported as not saved.
                ErrorHandler.LogException(ex, true, nameof(SaveAsDocument));
            }
            return false;
        }

        /// <summary>
        /// The extension that reads (or writes) files of this one's type, if any.
        /// </summary>
        private FileHasRightExtensionResult FileHasRightExtension(string fileName, FileHasRightExtensionOperation operation)
        {
            // The first add-in in load order whose declared types match, ignoring case and any
            // leading "*." or ".", wins. For Write the type must be writable, otherwise readable.
            var result = new FileHasRightExtensionResult();
            var extension = Path.GetExtension(fileName).TrimStart('.');
            foreach (var addIn in listOfAddIns)
            {
                IEnumerable<SupportedFileTypes> types = addIn is IFileSupportExtension fileSupport ? fileSupport.SupportedFileTypes : _platformExtensions.GetSupportedFileTypes(addIn);
                if (types == null)
                    continue;
                foreach (var type in types)
                {
                    if (string.Equals(type.Extension.TrimStart('*').TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase)
                        && (operation == FileHasRightExtensionOperation.Write ? type.CanWrite : type.CanRead))
                    {
                        result.canHandle = true;
                        result.dataSourceToHandle = addIn;
                        return result;
                    }
                }
                // When reading, a legacy add-in whose declared types did not match is asked
                // directly, before the next add-in is tried.
                if (operation == FileHasRightExtensionOperation.Read && !(addIn is IFileSupportExtension) && _platformExtensions.AskExtensionIfItCanOpenFileType(addIn, fileName))
                {
                    result.canHandle = true;
                    result.dataSourceToHandle = addIn;
                    return result;
                }
            }
            // No match returns the empty result, which converts to false.
            return result;
        }

        /// <summary>
        /// Autosave: each live dirty document is saved to its autosave file every autosave period.
        /// </summary>
        private DateTime lastAutosave = DateTime.Now;

        private void AutosaveTimer_Tick(object state)
        {
            // For example, with a rate of 300, ticks come every second but saving starts only once
            // 300 seconds have passed since the last save. A disabled setting or a rate of zero or
            // less does nothing.
            if (!_autosaveModeEnabled || _autosaveRate <= 0 || (DateTime.Now - lastAutosave).TotalSeconds < _autosaveRate)
                return;
            // The time is recorded before saving, so a slow save does not cause a second one on
            // the next tick.
            lastAutosave = DateTime.Now;
            AutosaveNow();
        }

        internal void AutosaveNow()
        {
            // The folder is created on each run, in case it was removed. This is the same folder
            // TheForm_Load restores from.
            Directory.CreateDirectory(AutosaveDirectory);
            foreach (var document in listOfOpenDocuments.Values)
            {
                // Read-only and clean documents are skipped.
                if (document.IsReadOnly || !document.IsDirty)
                    continue;
                if (string.IsNullOrEmpty(document.AutosaveFileName))
                {
                    // The name is the document GUID in 32-digit form plus ".msdb". It is kept on
                    // the document, so later autosaves overwrite the same file.
                    document.AutosaveFileName = Path.Combine(AutosaveDirectory, document.DocumentGuid.ToString("N") + ".msdb");
                }
                // Saves are queued to the background saver rather than written on this timer
                // thread.
                SaveDocumentInBackground.EnqueueForSave(new SaveDataArgs(document, document.AutosaveFileName, true, false));
            }
        }

        private void SaveDocumentInBackground_DocumentSaveComplete(object sender, SaveDataArgs e)
        {
            // Completion is only traced to the log.
            logger?.LogTrace("Saved " + e.FileName);
        }

        private void ApplicationSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any settings change reapplies the autosave switch and rate, in whole seconds as in
            // the constructor.
            UpdateAutosave(applicationSettings.AutoSaveEnabled, (int)applicationSettings.AutoSaveRate.TotalSeconds);
        }
        #endregion

        #region Window and hints
        public void ShowMDIChild(Guid source, string name, object control, Guid controlID, bool visibility, Guid documentID)
        {
            // Without a window nothing is shown or closed.
            if (theForm == null)
                return;
            if (!visibility)
            {
                theForm.CloseMDIChild(controlID);
                return;
            }
            // A control that belongs to no open document gets black. Otherwise it takes its
            // document's highlight colour.
            Color colour = Color.Black;
            if (listOfOpenDocuments.TryGetValue(documentID, out Document document))
            {
                colour = document.Colour;
            }
            theForm.ShowNewMDIChild(name, control, controlID, documentID, colour, source);
        }

        public IntPtr GetParentWindowHandle()
        {
            return theForm != null ? theForm.Handle : IntPtr.Zero;
        }

        public Guid GetActiveDocument()
        {
            // Guid.Empty means no document is active.
            return activeDocument != null ? activeDocument.DocumentGuid : Guid.Empty;
        }

        private List<ExtensionAvailable> GetExtensionsFromUpdate()
        {
            // Always empty, so the About and Options windows list no available updates.
            return new List<ExtensionAvailable>();
        }

        /// <summary>
        /// Studio's own hints and every extension's whose search words start with the term.
        /// </summary>
        private IList<SearchToPlaceHint> SearchHints(string term)
        {
            // The studio's own hints come first, chosen by build: OEM or default.
            var all = FillStudioHints(_targetAudience == TargetAudience.OEM ? BuildType.OEM : BuildType.Default);
            foreach (var extension in listOfAddIns)
            {
                if (extension.Hints != null)
                    all.AddRange(extension.Hints);
            }
            if (string.IsNullOrWhiteSpace(term))
                return all;
            // For example, "Auto Save" becomes the words "auto" and "save". A hint matches only if
            // each word begins at least one of its match strings, ignoring case. With only
            // "autosave" listed, "save" would not match.
            var words = term.ToLowerInvariant().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return all.Where(h => words.All(w => h.StringsToMatch.Any(s => s.ToLowerInvariant().StartsWith(w)))).ToList();
        }

        /// <summary>
        /// Opens the Options dialog at the page with this ID.
        /// </summary>
        public void OpenOptionsPageAt(Guid page)
        {
            // The page ID selects where the Options dialog opens. The window handle is read
            // directly, so the window must be set.
            formFactory.ShowOptionsFormAsDialog(theForm.Handle, ListOfAddIns, GetExtensionsFromUpdate(), UpdateUnitsFromMainForm, displayFormat, is2DPCapable, applicationSettings, page, _targetAudience, Configuration);
        }

        /// <summary>Options page IDs the hints open.</summary>
        public static readonly Guid UnitsPageID = new Guid("{6F1A2D4B-3C8E-4A8F-9E0B-1D2C3B4A5F61}");
        public static readonly Guid AdvancedPageID = new Guid("{6F1A2D4B-3C8E-4A8F-9E0B-1D2C3B4A5F62}");
        public static readonly Guid PrivacyPageID = new Guid("{6F1A2D4B-3C8E-4A8F-9E0B-1D2C3B4A5F63}");
        public static readonly Guid ResourcesPageID = new Guid("{6F1A2D4B-3C8E-4A8F-9E0B-1D2C3B4A5F64}");
        public static readonly Guid AutosavePageID = new Guid("{6F1A2D4B-3C8E-4A8F-9E0B-1D2C3B4A5F65}");

        /// <summary>
        /// Each of these search-hint actions opens the Options dialog at its page.
        /// </summary>
        void ClickedOnUnitsHint() => OpenOptionsPageAt(UnitsPageID);

        void ClickedOnThemeHint() => OpenOptionsPageAt(AdvancedPageID);

        void ClickedOnPrivacyHint() => OpenOptionsPageAt(PrivacyPageID);

        void ClickedOnContactUsHint() => OpenOptionsPageAt(ResourcesPageID);

        void ClickedOnAutoSaveHint() => OpenOptionsPageAt(AutosavePageID);

        void ClickedOnOpenFile()
        {
            // The dialog offers .msdb files. A cancelled dialog's null or empty name is ignored by
            // OpenFile.
            var fileName = formFactory.ShowOpenFileDialog(theForm.Handle, "msdb", EmbeddedStrings.Files);
            OpenFile(fileName, false);
        }

        void ClickedOnScreenShare()
        {
            // This hint only shows a message.
            formFactory.ShowMessageBox("Screen sharing is not available in this build.", EmbeddedStrings.ApplicationName, ShowMBButtonChoice.OK, ShowMBIcon.Information);
        }

        void ClickedOnShowAllHints()
        {
            var text = string.Join(Environment.NewLine, SearchHints(string.Empty).Select(h => h.DisplayLine1 + " - " + h.DisplayLine2));
            formFactory.ShowMessageBox(text, EmbeddedStrings.ApplicationName, ShowMBButtonChoice.OK, ShowMBIcon.Information);
        }

        private static string FixUNCPaths(string fn)
        {
            return Document.FixUNCPaths(fn);
        }
        #endregion

        #region Document queries for the extension hosts
        private Document FindDocument(Guid documentID)
        {
            // Null for a GUID that is not open. The queries below turn that into their defaults:
            // an empty list, null, an empty string, 0 rows, or read-only.
            listOfOpenDocuments.TryGetValue(documentID, out Document document);
            return document;
        }

        public IReadOnlyList<HistoricReading> GetReadingsBetweenForDocument(Guid documentID, DateTimeOffset start, DateTimeOffset end)
        {
            return FindDocument(documentID)?.GetAllReadingsBetweenTimes(start, end) ?? new List<HistoricReading>();
        }

        public Tuple<IList<IRowToReturn>, IRowToReturnColumnInformation[]> GetReadingsBetweenForDocumentAsTable(Guid documentID, DateTimeOffset start, DateTimeOffset end)
        {
            return FindDocument(documentID)?.GetAllReadingsBetweenTimesAsTable(start, end);
        }

        public Tuple<IList<IRowToReturn>, IRowToReturnColumnInformation[]> GetXReadingsBetweenForDocumentAsTable(Guid documentID, DateTimeOffset start, DateTimeOffset end, int noReadings)
        {
            return FindDocument(documentID)?.GetXReadingsBetweenTimesAsTable(start, end, noReadings);
        }

        public string GetFileNameTitleString(Guid documentID)
        {
            return FindDocument(documentID)?.FileNameTitleString ?? string.Empty;
        }

        public IReadOnlyDictionary<SerialKey, ISensorSettings> GetListOfInstrumentsForExtension(Guid documentID)
        {
            return FindDocument(documentID)?.GetSensorInformation();
        }

        public IReadOnlyDictionary<SerialKey, ISensorSettings> RequestSensorInformationForDocument(Guid documentID)
        {
            return FindDocument(documentID)?.GetSensorInformation();
        }

        public string GetAdditionalInformation(Guid documentID, Guid addInID)
        {
            return FindDocument(documentID)?.GetAddInSettings(addInID);
        }

        public int GetNumberOfRowsInDocument(Guid documentID)
        {
            return FindDocument(documentID)?.GetNumberOfRows() ?? 0;
        }

        public bool IsDocumentReadOnly(Guid documentID)
        {
            // An unknown document counts as read-only, so callers do not write to it.
            return FindDocument(documentID)?.IsReadOnly ?? true;
        }

        public ILoggerType GetInstrumentType(SerialKey sk)
        {
            // Always null: no instrument type is reported.
            return null;
        }

        public string GetInstrumentName(SerialKey sk)
        {
            // A linear search. The first probe whose serial key equals the one given and which has
            // a recorded instrument name supplies it. Otherwise null.
            foreach (var probe in MapProbeIdToDetails)
            {
                if (Document.makeSerialKey(probe.Value.SerialNumber, Configuration).Equals(sk) && instrumentName.TryGetValue(probe.Key, out string name))
                    return name;
            }
            return null;
        }

        /// <summary>
        /// Imported readings become a new read-only document, saved in the default folder; the
        /// legacy prompt then offers to keep it there, change that folder, or save it elsewhere.
        /// </summary>
        public void MassAddHistoricDataNewFileFromNewStyleImport(IReadOnlyList<HistoricReading> readings, IReadOnlyDictionary<SerialKey, ISensorSettings> sensorInfo)
        {
            var document = CreateDocument(GetColorForDocument());
            // A blank 32×32 PNG serves as the image of the single "Imported" probe type.
            var image = new Bitmap(32, 32);
            var ms = new MemoryStream();
            image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            int probeType = (int)document.AddNewProbeType(null, "Imported", displayFormat.DecimalPlaces, ms, false, false, false, false, true);
            var probeIds = new Dictionary<SerialKey, int>();
            foreach (var sensor in sensorInfo)
            {
                // Each sensor becomes a probe whose serial is its serial key as text. The
                // alarm-disabled flags are the negation of its enabled switches.
                probeIds[sensor.Key] = (int)document.AddNewProbe(null, sensor.Value.SensorName, sensor.Key.ToString(), document.GetProbeType(probeType, false), -6666.66m, DateTime.MinValue,
                    ToStudioC(sensor.Value.HighLimit), ToStudioC(sensor.Value.LowLimit), 0, DateTime.MinValue, (MSDataSource.AddInViews.Standard.ProbeTypeClass)ProbeTypeClass.External, false, true, false, !sensor.Value.HighAlarmEnabled, !sensor.Value.LowAlarmEnabled);
            }
            // The document is writable only while the readings are added, then locked again.
            document.IsReadOnly = false;
            foreach (var reading in readings)
            {
                // Readings whose serial matches no given sensor are dropped. Times are stored as
                // local times.
                if (probeIds.TryGetValue(reading.Serial, out int id))
                    document.AddReading(id, reading.Reading.Value, reading.DateTimeOffset.LocalDateTime, 0);
            }
            document.IsReadOnly = true;
            // The name uses hyphens in the time part so that it holds no colons.
            SaveInDefaultFolderAndShow(document, "Imported " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".msdb");
        }

        /// <summary>
        /// A data source's download becomes a new read-only document holding its readings and the log
        /// information it sends; a download of several logs also keeps their time ranges. A reading's
        /// probe that is a live probe of that data source is taken as the Controller knows it; any other
        /// probe ID is an input of the logger, made a probe of its own from the log information: serial
        /// "logger serial:ID", the ID-th input name (names are keyed by input number or by ID, in the
        /// same order; with none, its serial), the limits (-6666.6 = disabled), alarm switches and trim
        /// keyed by the ID (the readings already hold the trim), and the first probe type the data source
        /// registered, if any. It is saved in the default folder under the given name.
        /// </summary>
        public void MassAddHistoricDataNewFile(IList<IHistoricReading> readings, string fileName, string additionalInformation, Dictionary<int, Tuple<DateTime, DateTime>> logs,
            IEnumerable<int> sourceProbes, IEnumerable<int> sourceProbeTypes)
        {
            var document = CreateDocument(GetColorForDocument());
            document.IsReadOnly = false;
            // Parsed from the text the data source sends, giving names, limits, alarm switches and
            // trims per probe ID.
            var information = new LogAdditionalInformation3(additionalInformation);
            // Names sorted by key, used by position. With keys 0 and 1, probe ID 1 takes the key-1
            // name.
            var inputNames = information.InputNames.OrderBy(n => n.Key).Select(n => n.Value).ToList();
            var probeTypes = new Dictionary<int, int>();
            // Adds each source probe type to the document once and caches its document ID. The
            // dictionary indexer throws for a type the controller has not cached.
            int DocumentProbeType(int probeTypeID)
            {
                if (!probeTypes.TryGetValue(probeTypeID, out int probeType))
                {
                    var type = MapProbeTypeIdToDetails[probeTypeID];
                    probeType = probeTypes[probeTypeID] = document.AddNewProbeType(name: type.name, numberOfDecimalPlaces: type.numberOfDecimalPlaces, probeImage: type.probeImage,
                        mayAlterTrim: type.mayAlterTrim, mayAlterLimits: type.mayAlterLimits, isGuaranteedSimultaneous: type.isGuaranteedSimultaneous, mayAlterName: type.mayAlterName).Value;
                }
                return probeType;
            }
            int? inputType = null;
            var inputTrims = new List<Action>();
            var probeMapping = new ConcurrentDictionary<int, int>();
            // Each distinct probe ID in the readings becomes exactly one document probe.
            foreach (var probeID in readings.Select(r => r.probeID).Distinct())
            {
                if (sourceProbes.Contains(probeID) && MapProbeIdToDetails.TryGetValue(probeID, out cachedProbeInformation probe))
                {
                    probeMapping[probeID] = document.AddNewProbe(name: string.IsNullOrEmpty(probe.Name) ? probe.SerialNumber : probe.Name, serialNumber: probe.SerialNumber,
                        probeType: document.RequestProbeTypeInformation(DocumentProbeType(probe.probeTypeID)), probeTemperature: probe.LastReading, probeTemperatureLastUpdated: probe.LastReadingTime,
                        highLimit: probe.HighLimit, lowLimit: probe.LowLimit, trimTemperature: probe.trim, lastTrimTime: probe.time, probeClasssOfInstrument: probe.ClassOfProbeType,
                        simultaneousSample: true, absoluteAlarm: false, connectionStatus: false, highlimitdisabled: probe.HighLimitDisabled, lowlimitdisabled: probe.LowLimitDisabled).Value;
                    continue;
                }
                // Inputs share one probe type. It is the first type the data source registered,
                // or, failing that, a new type named after the logger type, with one decimal place
                // and a blank image.
                if (inputType == null && sourceProbeTypes.Any())
                    inputType = DocumentProbeType(sourceProbeTypes.First());
                if (inputType == null)
                {
                    var image = new MemoryStream();
                    new Bitmap(32, 32).Save(image, System.Drawing.Imaging.ImageFormat.Png);
                    inputType = document.AddNewProbeType(information.LoggerType ?? string.Empty, 1, image, false, false, true, false);
                }
                // A limit the information lacks becomes -6666.6, which also marks that alarm
                // disabled in the two flags below.
                var high = information.HighLimits.TryGetValue(probeID, out decimal h) ? h : -6666.6m;
                var low = information.LowLimits.TryGetValue(probeID, out decimal l) ? l : -6666.6m;
                information.HighAlarmDisabled.TryGetValue(probeID, out bool highDisabled);
                information.LowAlarmDisabled.TryGetValue(probeID, out bool lowDisabled);
                information.readingTrims.TryGetValue(probeID, out decimal trim);
                information.readingTrimsSetAt.TryGetValue(probeID, out DateTime trimSetAt);
                // For example, logger "S1" and ID 3 with no name at position 3 gives "S1:3", which
                // is also always the probe's serial.
                var name = string.IsNullOrEmpty(inputNames.ElementAtOrDefault(probeID)) ? information.LoggerSerialNumber + ":" + probeID : inputNames[probeID];
                var documentProbe = probeMapping[probeID] = document.AddNewProbe(name: name, serialNumber: information.LoggerSerialNumber + ":" + probeID,
                    probeType: document.RequestProbeTypeInformation(inputType.Value), probeTemperature: -6666.66m, probeTemperatureLastUpdated: DateTime.MinValue,
                    highLimit: high, lowLimit: low, trimTemperature: 0m, lastTrimTime: trimSetAt, probeClasssOfInstrument: ProbeTypeClass.Temperature,
                    simultaneousSample: true, absoluteAlarm: false, connectionStatus: false, highlimitdisabled: highDisabled || high == -6666.6m, lowlimitdisabled: lowDisabled || low == -6666.6m).Value;
                // The logger's readings already hold its trim (022 adds it as it converts them): the
                // input probe takes the trim once its readings are in, so it is not added twice.
                inputTrims.Add(() => document.UpdateProbeInformation(documentProbe, name, high, low, trim, trimSetAt, highDisabled || high == -6666.6m, lowDisabled || low == -6666.6m));
            }
            // Readings are stored under the document probe IDs mapped from their source IDs.
            document.MassAddReadings(readings, probeMapping);
            // The trims and settings queued in the loop are applied now, after all readings are
            // in.
            inputTrims.ForEach(setTrim => setTrim());
            // The raw information text is kept in the document. The log ranges are stored as a
            // JSON array of key and value pairs.
            document.SetAddInSettings(SpecialGuids.LogAdditionalInformation, additionalInformation);
            if (logs != null)
                document.SetAddInSettings(SpecialGuids.LogRangesAdditionalInformation, System.Text.Json.JsonSerializer.Serialize(logs.ToList()));
            document.IsReadOnly = true;
            // ".msdb" is added unless the name already ends with it, ignoring case. For example,
            // "Log 7" becomes "Log 7.msdb".
            SaveInDefaultFolderAndShow(document, fileName.EndsWith(".msdb", StringComparison.OrdinalIgnoreCase) ? fileName : fileName + ".msdb");
        }

        /// <summary>
        /// Saves a new document in the default folder and shows it; the legacy prompt then offers to
        /// keep it there, change that folder, or save it elsewhere.
        /// </summary>
        private void SaveInDefaultFolderAndShow(Document document, string name)
        {
            // An unset or missing configured folder falls back to the user's Documents folder.
            var directory = Configuration.GetValue<string>("Application:NewDocumentSavePath");
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
                directory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var fileName = Path.Combine(directory, name);
            try
            {
                document.Save(fileName, false);
            }
            catch (Exception ex)
            {
                // Not saved: the readings are shown as a new document that asks to be saved.
                ErrorHandler.LogException(ex, true, nameof(SaveInDefaultFolderAndShow));
                AddDocument(document);
                return;
            }
            // Only a successful save names the document and marks it clean before it is shown.
            document.FileName = fileName;
            document.IsDirty = false;
            AddDocument(document);

            // Any result other than these two keeps the file where it was saved.
            switch (formFactory.ShowLegacySaveAsDialog(theForm.Handle, fileName))
            {
                case LegacySaveAsDialogResult.ChangeDefaultDirectory:
                    formFactory.ShowChangeDefaultDirectoryAsDialog(theForm.Handle, Configuration);
                    break;
                case LegacySaveAsDialogResult.SaveAs:
                    // Save As here may write a copy under another name. The document keeps the
                    // default-folder name unless the whole document is saved.
                    SaveAsDocument(document, false, false);
                    break;
            }
        }
        #endregion
    }
}
