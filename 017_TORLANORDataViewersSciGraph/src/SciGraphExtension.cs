/*
 * Adds a "Graph" ribbon button to the host studio and opens SciChart graph windows as MDI
 * children, at most one per document. InitialiseExtensionAsync registers three altered copies of
 * SciChart themes, subscribes to the host's document, sensor, focus, theme and print events, and
 * creates the button. The event handlers and Dispose depend on it having run, because host and
 * newGraphButton are only assigned there. Document configurations are cached as documents are
 * added and handed to each new view model. Data, sensor, theme and print events are routed to the
 * windows in listOfOpenWindows by document or control ID, and the button's enabled and checked
 * state follows the current document.
 */
using System;
using System.Windows;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using TORLANOR.ThermaDataStudio.Extension.ExtensionClasses;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Host;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using SciChart;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Resources;
using System.Reflection;
using System.Xaml;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SciChart.Charting;
using SciChart.Charting.Visuals;
using SciChart.Charting.Themes;
using System.Threading.Tasks;
using System.ComponentModel;

namespace TORLANOR.DataViewers.SciGraph
{
    public class SciGraphExtension : ExtensionWithOptionsPages<System.Windows.Forms.UserControl>

    {
        /// <summary>
        /// Configuration supplied by the host for each open document, keyed by document ID; it is
        /// filled on DocumentAdded, emptied on DocumentRemoved and read when a graph window is
        /// created.
        /// </summary>
        private ConcurrentDictionary<Guid, IConfiguration> mapOfDocumentConfigurations = new ConcurrentDictionary<Guid, IConfiguration>();
        /// <summary>
        /// Graph windows currently loaded. Only NewGraphButton_OnClick appends, and only when no
        /// entry matches the current document, so each document has at most one entry; Nw_Unloaded
        /// removes them.
        /// </summary>
        private List<SciChartHostWindow> listOfOpenWindows = new List<SciChartHostWindow>();
        private IViewerExtensionHost host;
        private GraphRibbonButton newGraphButton;
        private readonly ILoggerFactory loggerFactory;
        private readonly IConfiguration configuration;
        private readonly IDisplayFormat displayFormat;
        private readonly BuildType build;

        /// <summary>
        /// The constructor arguments are kept so that every new SciChartViewModel gets the same
        /// logger factory, configuration, display format and build.
        /// </summary>
        public SciGraphExtension(
          ILoggerFactory loggerFactory,
          IConfiguration configuration,
          IDisplayFormat displayFormat,
          BuildType build)
          : base(loggerFactory, configuration, displayFormat, build)
        {
            this.loggerFactory = loggerFactory;
            this.configuration = configuration;
            this.displayFormat = displayFormat;
            this.build = build;
        }

        protected override void Dispose(bool disposing)
        {
            // This detaches the only handler added to newGraphButton.
            newGraphButton.OnClick -= NewGraphButton_OnClick;
        }

        public override async Task InitialiseExtensionAsync(IStudioExtensionHost host)
        {
            // Only a viewer host offers the document, sensor and print events this extension
            // needs, so any other host type is rejected.
            this.host = host as IViewerExtensionHost;

            if (this.host == null)
            {
                throw new NotSupportedException();
            }

            // Each typeof needs its assembly loaded, so these lines load the SciChart, Xceed and
            // WPFToolkit assemblies at start-up; the type names are only written to trace output.
            System.Diagnostics.Trace.WriteLine(typeof(SciChart.Core.DynamicDllLoader).FullName);
            System.Diagnostics.Trace.WriteLine(typeof(SciChart.Charting.ActionType).FullName);
            System.Diagnostics.Trace.WriteLine(typeof(SciChart.Drawing.TextureCache).FullName);
            System.Diagnostics.Trace.WriteLine(typeof(SciChart.Core.Cpp.Interop.IntVector).FullName);
            System.Diagnostics.Trace.WriteLine(typeof(Xceed.Wpf.Toolkit.AllowedSpecialValues).FullName);
            System.Diagnostics.Trace.WriteLine(typeof(Microsoft.Windows.Controls.Calendar).FullName);

            SciChartSurface.SetRuntimeLicenseKey("YOUR-SCICHART-LICENSE-KEY");

            var theme = ThemeManager.GetThemeProvider("BrightSpark");

            // Each call builds a new dictionary from the BAML, so changing AxisBandsFill here
            // affects only the registered "Live" theme and not SciChart's own theme.
            var bsl = GetThemeResourceDictionary("themes/brightspark.baml");
             bsl["AxisBandsFill"] = System.Windows.Media.Color.FromArgb((byte)51, (byte)65, (byte)122, (byte)175);
            ThemeManager.AddTheme("BrightSparkLive", bsl);

            var bll = GetThemeResourceDictionary("themes/blacksteel.baml");
            bll["AxisBandsFill"] = System.Windows.Media.Color.FromArgb((byte)17, (byte)71, (byte)0, (byte)255);
            ThemeManager.AddTheme("BlackSteelLive", bll);

            // brightspark is loaded a second time rather than reusing bsl, so the print theme and
            // the live theme stay independent dictionaries.
            var print_brightspark = GetThemeResourceDictionary("themes/brightspark.baml");
            // The axis band fill is set to the chart background colour, so bands do not stand out
            // from the background in the print theme.
            print_brightspark["AxisBandsFill"] = (print_brightspark["SciChartBackground"] as System.Windows.Media.SolidColorBrush).Color;
            ThemeManager.AddTheme("BrightSparkPrint", print_brightspark);

            this.host.DocumentAdded += Host_DocumentAdded;
            this.host.DocumentRemoved += Host_DocumentRemoved;
            this.host.NewDataForDocument += Host_NewDataForDocument;

            this.host.PropertyChanged += Host_PropertyChanged;

            if (((IStudioExtensionHost)this.host).Theme != null)
                ((IStudioExtensionHost)this.host).Theme.PropertyChanged += Theme_PropertyChanged;

            this.host.SensorAddedToDocument += Host_SensorAddedToDocument;
            this.host.SensorRemovedFromDocument += Host_SensorRemovedFromDocument;
            this.host.SensorUpdated += Host_SensorUpdated;
            this.host.ControlGotFocus += Host_ControlGotFocus;
            this.host.ControlLostFocus += Host_ControlLostFocus;
            this.host.Print += Host_Print;
            this.host.PrintPreview += Host_PrintPreview;

            // The button starts disabled and unchecked; UpdateButtonEnable sets both once a
            // document is added or a control gains or loses focus.
            newGraphButton = new GraphRibbonButton(new Guid("52e2b761-90d8-4696-8869-c1fe47483988"));
            newGraphButton.OnClick += NewGraphButton_OnClick;
            newGraphButton.Category = "&Home|&Views";
            newGraphButton.CheckedState = false;
            newGraphButton.Enabled = false;
            newGraphButton.Image = TORLANOR.DataViewers.SciGraph.Properties.Resources.graphaddin_graph;
            newGraphButton.Name = "Graph";
            newGraphButton.ShowIcon = true;
            newGraphButton.ShowString = true;
            newGraphButton.Visible = true;
            newGraphButton.ToolTipName = "Shows the graph for the current document.";
            this.AddRibbonButton(newGraphButton);

            // Task.Delay(0) returns an already completed task, so the method finishes
            // synchronously.
            await Task.Delay(0);
        }

        /// <summary>
        /// Every window showing the sensor's document is updated. Dispatcher.Invoke runs the update
        /// on that window's UI thread and blocks until it is done.
        /// </summary>
        private void Host_SensorUpdated(object sender, DocumentAndSensorEventArgs e)
        {
            foreach (var i in listOfOpenWindows)
            {
                if (e.DocumentID == i.ViewModel.DocumentID)
                {
                    i.Dispatcher.Invoke(()=>i.ViewModel.SensorUpdated(e.SensorID));
                }
            }
        }

        /// <summary>
        /// Rebuilds one of SciChart's compiled theme dictionaries. It scans the WPF resource table
        /// embedded in the SciChart.Charting assembly for an entry whose key equals themeToFind
        /// exactly (case-sensitive). It then replays that entry's BAML node by node into a
        /// XamlObjectWriter, whose Result is the live ResourceDictionary. It returns null if no
        /// entry matches.
        /// </summary>
        ResourceDictionary GetThemeResourceDictionary(string themeToFind)
        {
            var s=typeof(SciChart.Charting.ActionType).Assembly.GetManifestResourceStream("SciChart.Charting.g.resources");
            using (ResourceReader reader = new ResourceReader( s))
            {
                foreach (System.Collections.DictionaryEntry entry in reader)
                {
                    if ( string.Compare(entry.Key.ToString(), themeToFind)==0)
                    {
                       System.Windows.Baml2006.Baml2006Reader x = new System.Windows.Baml2006.Baml2006Reader(entry.Value as Stream);
                         System.Xaml.XamlObjectWriter xww=  new System.Xaml.XamlObjectWriter(x.SchemaContext);
                        while (x.Read())
                        {
                            xww.WriteNode(x);
                        }
                        return (ResourceDictionary)xww.Result;

                    }
                }
            }

            return null;
        }

        private void Host_ControlLostFocus(object sender, ControlEventArgs e)
        {
            UpdateButtonEnable();
        }

        private void Host_ControlGotFocus(object sender, ControlEventArgs e)
        {
            UpdateButtonEnable();
        }



        /// <summary>
        /// Print requests are matched by control ID, the MDI child's own ID, not by document. They
        /// run on the calling thread, without going through the window's dispatcher.
        /// </summary>
        private void Host_PrintPreview(object sender, ControlEventArgs e)
        {
            foreach (var item in listOfOpenWindows)
            {
                if (item.ControlID == e.ControlID)
                {
                    item.ViewModel.PrintPreview();
                }
            }
        }

        private void Host_Print(object sender, ControlEventArgs e)
        {
            foreach (var item in listOfOpenWindows)
            {
                if (item.ControlID == e.ControlID)
                {
                    item.ViewModel.Print();
                }
            }
        }

        private void Host_SensorRemovedFromDocument(object sender, DocumentAndSensorEventArgs e)
        {

        }

        private void Host_SensorAddedToDocument(object sender, DocumentAndSensorEventArgs e)
        {
            foreach (var i in listOfOpenWindows)
            {
                if (e.DocumentID == i.ViewModel.DocumentID)
                {
                    i.Dispatcher.Invoke(() => i.ViewModel.SensorAdded(e.SensorID));
                }
            }

        }

        /// <summary>
        /// Any property change on the host theme reapplies its current theme to every open window,
        /// whichever property changed.
        /// </summary>
        private void Theme_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            foreach (var nw in listOfOpenWindows)
            {
                nw.ViewModel.ChangeTheme(((IStudioExtensionHost)host).Theme.CurrentTheme);
            }
        }

        private void Host_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// If forwarding to a window throws, the loop stops, so later windows miss this batch; the
        /// exception is discarded and never reaches the host.
        /// </summary>
        private void Host_NewDataForDocument(object sender, BatchOfDataEventArgs e)
        {
            try
            {
                foreach (var nw in listOfOpenWindows)
                {
                    if (nw.ViewModel.DocumentID == e.DocumentID)
                    {
                        nw.ViewModel.NewDataForDocument(e);
                    }
                }
            }
            catch
            {

            }

        }

        private void Host_DocumentRemoved(object sender, DocumentEventArgs e)
        {
            // TryRemove does nothing if the document was never added.
            mapOfDocumentConfigurations.TryRemove(e.DocumentID, out IConfiguration cfg);
            UpdateButtonEnable();
        }

        private void Host_DocumentAdded(object sender, DocumentEventArgs e)
        {
            // The indexer overwrites an existing entry, so a repeated add keeps the newest
            // configuration.
            mapOfDocumentConfigurations[e.DocumentID] = e.DocumentConfiguration;
            UpdateButtonEnable();
        }

        /// <summary>
        /// Enabled whenever the host has a current document (a non-empty Guid). Checked when one of
        /// the open windows shows that document. For example, with documents A and B and a graph
        /// open only for A, focusing B gives enabled and unchecked.
        /// </summary>
        private void UpdateButtonEnable()
        {
            newGraphButton.Enabled = host.CurrentDocument != Guid.Empty;
            bool isChecked = false;

            foreach (var nw in listOfOpenWindows)
            {
                if (nw.ViewModel.DocumentID == host.CurrentDocument)
                {
                    isChecked = true;
                }
            }

            newGraphButton.CheckedState = isChecked;
        }

        /// <summary>
        /// AssemblyResolve is hooked while the graph window is built and shown, so assembly loads
        /// requested by its XAML can be answered from assemblies this extension already holds. The
        /// finally block removes this first subscription even if showing throws.
        /// </summary>
        private void NewGraphButton_OnClick(object sender, EventArgs e)
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;


            try
            {
                foreach (var nw in listOfOpenWindows)
                {
                    // A window already exists for this document, so it is shown again instead of
                    // creating a second one; the final false is passed where a new window passes
                    // true.
                    if (nw.ViewModel.DocumentID == host.CurrentDocument)
                    {
                        ((IStudioExtensionHost)host).ShowMDIChild(
                                            base.Id,
                                            string.Empty,
                                            nw,
                                            nw.ControlID,
                                            nw.ViewModel.DocumentID,
                                            false);
                        UpdateButtonEnable();
                        return;
                    }
                }


                // The two branches differ only in the read-only flag given to SciChartViewModel.
                // The view model gets the cached document configuration (null if none was cached)
                // and GetGraphTitle to build its title.
                if (host.IsDocumentReadOnly(host.CurrentDocument))
                {
                  var nw = new SciChartHostWindow(new SciChartViewModel(host, true, displayFormat, build, configuration, GetDocumentConfiguration(host.CurrentDocument), loggerFactory.CreateLogger<SciChartViewModel>(),loggerFactory.CreateLogger(""), GetGraphTitle));

                    nw.Unloaded += Nw_Unloaded;

                    if (((IStudioExtensionHost)host).Theme != null)
                        nw.ViewModel.ChangeTheme(((IStudioExtensionHost)host).Theme.CurrentTheme);

                    // The window is listed before ShowMDIChild, so events raised while it is being
                    // shown already reach it.
                    listOfOpenWindows.Add(nw);

                    AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                    ((IStudioExtensionHost)host).ShowMDIChild(
                                                    base.Id,
                                                    "Graph - " + host.GetFileNameTitleString(host.CurrentDocument),
                                                    nw,
                                                    nw.ControlID,
                                                    host.CurrentDocument,
                                                    true);
                    AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;

                }
                else
                {
                    var nw = new SciChartHostWindow(new SciChartViewModel(host, false, displayFormat, build, configuration, GetDocumentConfiguration(host.CurrentDocument), loggerFactory.CreateLogger<SciChartViewModel>(), loggerFactory.CreateLogger(""), GetGraphTitle));

                    nw.Unloaded += Nw_Unloaded;

                    if (((IStudioExtensionHost)host).Theme != null)
                        nw.ViewModel.ChangeTheme(((IStudioExtensionHost)host).Theme.CurrentTheme);

                    listOfOpenWindows.Add(nw);

                    AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                    ((IStudioExtensionHost)host).ShowMDIChild(
                                                    base.Id,
                                                    "Graph - " + host.GetFileNameTitleString(host.CurrentDocument),
                                                    nw,
                                                    nw.ControlID,
                                                    host.CurrentDocument,
                                                    true);
                    AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
                }
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            }
        }

        /// <summary>
        /// Builds a two-line title from the host's file title, then " From &lt;short date&gt;
        /// &lt;long time&gt; to &lt;short date&gt; &lt;long time&gt;" for the oldest and newest
        /// times. It uses the current culture's date and time formats.
        /// </summary>
        private string GetGraphTitle(Guid documentID, DateTime oldset, DateTime newest)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(host.GetFileNameTitleString(documentID));
            sb.Append(Environment.NewLine);
            sb.Append(" From ");
            sb.Append(oldset.ToShortDateString());
            sb.Append(" ");
            sb.Append(oldset.ToLongTimeString());
            sb.Append(" to ");
            sb.Append(newest.ToShortDateString());
            sb.Append(" ");
            sb.Append(newest.ToLongTimeString());

            return sb.ToString();
        }

        private IConfiguration GetDocumentConfiguration(Guid currentDocument)
        {
            // A document never reported through DocumentAdded, or already removed, yields null.
            if (mapOfDocumentConfigurations.TryGetValue(currentDocument, out IConfiguration documentConfiguration))
            {
                return documentConfiguration;
            }
            else
                return null;
        }

        /// <summary>
        /// Resolver for assembly loads that the runtime could not satisfy. Names containing
        /// "resources" or "xmlserializers" in any case are answered with null, so those lookups
        /// fail as not found. The other checks are case-sensitive substring tests, tried in order
        /// with the first match winning. Each returns the assembly of a type this extension
        /// references. The trailing comma in "SciChart.Charting," and "WPFToolkit," matches only
        /// that exact simple name, not longer names that start with it.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.ToUpperInvariant().Contains("RESOURCES"))
            {
                return null;
            }

            if (args.Name.ToUpperInvariant().Contains("XMLSERIALIZERS"))
            {
                return null;
            }

            if (args.Name.Contains("SciChart.Charting,"))
            {
                return typeof(SciChart.Charting.ActionType).Assembly;
            }

            if (args.Name.Contains("MahApps.Metro.IconPacks.Core"))
            {
                return typeof(MahApps.Metro.IconPacks.IPackIconExtension).Assembly;
            }

            if (args.Name.Contains("MahApps.Metro.IconPacks.BoxIcons"))
            {
                return typeof(MahApps.Metro.IconPacks.BoxIconsExtension).Assembly;
            }

            if (args.Name.Contains("ControlEz"))
            {
                return typeof(ControlzEx.PackIconBase).Assembly;
            }

            if (args.Name.Contains("CSharpControls.Wpf"))
            {
                return typeof(CSharpControls.Wpf.ToggleSwitch).Assembly;
            }

            if (args.Name.Contains("Xceed.Wpf.Toolkit"))
            {
                return typeof(Xceed.Wpf.Toolkit.AllowedSpecialValues).Assembly;
            }

            if (args.Name.Contains("WPFToolkit,"))
            {
                return typeof(Microsoft.Windows.Controls.Calendar).Assembly;
            }

            return null;
        }

        /// <summary>
        /// Removes the unloaded window from listOfOpenWindows. The break right after Remove is
        /// required because changing a List during foreach makes the next MoveNext throw. The
        /// second UpdateButtonEnable reflects the list after removal, so the button unchecks when
        /// the current document's graph closes.
        /// </summary>
        private void Nw_Unloaded(object sender, RoutedEventArgs e)
        {
            UpdateButtonEnable();

            foreach (SciChartHostWindow nw in listOfOpenWindows)
            {
                if (nw == sender)
                {
                    listOfOpenWindows.Remove(nw);
                    break;
                }
            }
            UpdateButtonEnable();
        }


        public override int GetHelpWeighting(BuildType audience)
        {
            return 510;
        }

        public override byte[] GetHelpFile(BuildType audience)
        {
            // Only the Generic build ships the embedded help file; every other audience gets an
            // empty array rather than null.
            if (audience == BuildType.Generic)
            {
                return TORLANOR.DataViewers.SciGraph.Properties.Resources.TORLANOR_Help;
            }
            return new byte[0];

        }

        public override string GetFAQContent(BuildType audience)
        {
            return string.Empty;
        }

        /// <summary>The graph offers no search hints, so there is none to run.</summary>
        public override Task ExecuteSearchHintAsync(Guid hintID)
        {
            return Task.Delay(0);
        }
    }
}
