/*
 * Registers ribbon buttons with the host, keeps track of open documents and grid windows in
 * concurrent dictionaries, and sends button clicks and host events to the window named by the
 * event's control id. InitializeDataViewer2 must run before anything else, because it stores the
 * host, subscribes to its events and creates the button fields that the other methods use without
 * null checks. Clicking the primary button opens or hides a RevisedDataWindow2 for a document.
 * Each window's property changes feed back into the one shared set of statistics, auto-scroll and
 * log buttons, and focus and activation events re-sync those buttons to the current window or
 * document. Dispose unhooks the host events and clears both maps.
 */
using System;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Help;
using MSDataViewer.AddInViews;
using Resources = DataWindowX.Properties.Resources;

namespace DataWindowX
{
    /// <summary>
    /// An add-in to display data as a grid (or table).
    /// </summary>
    [AddIn("View Data as a Grid for ThermaData Studio", Description = "View Data as a Grid for ThermaData Studio", Publisher = "Sample Vendor Co", Version = "1.4.24.0")]
    public class DataWindow : AddInBase<ButtonRequestObject>, IProvideHelp
    {
        /// <summary>
        /// Create a <see cref="DataWindow"/> (automatically called by Therma DataStudio).
        /// </summary>
        public DataWindow() { }

        /// <summary>
        /// Assigned only in InitializeDataViewer2; DocumentAdded, DocumentRemoved and the focus
        /// handlers dereference it, so those calls depend on initialization having happened first.
        /// </summary>
        private ButtonRequestObject _primaryButton;
        /// <summary>
        /// The eight statistics buttons are shared by all windows; their checked and visible state
        /// is rewritten from whichever window last gained focus or raised a property change.
        /// </summary>
        private ButtonRequestObject _temperatureAve;
        private ButtonRequestObject _temperatureMax;
        private ButtonRequestObject _temperatureMin;
        private ButtonRequestObject _temperatureSpan;
        private ButtonRequestObject _humidityAve;
        private ButtonRequestObject _humidityMax;
        private ButtonRequestObject _humidityMin;
        private ButtonRequestObject _humiditySpan;
        private ButtonRequestObject _autoScrollButton;
        /// <summary>
        /// Keyed by log number 1 to 20, the same value stored in each button's Tag; the key, not
        /// the Tag, is what LogButtonClick passes to JumpToLogNo.
        /// </summary>
        private readonly ConcurrentDictionary<int, ButtonRequestObject> _logButtons = new();
        /// <summary>
        /// Keyed by IMSDocument.DocumentGuid; the primary button opens a window only for documents
        /// present here.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IMSDocument> _mapOfDocuments = new();
        /// <summary>
        /// Keyed by the window's own Guid, which is also the id passed to ShowMDIChild; every
        /// handler looks windows up by e.ControlId, so the two values must match.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, RevisedDataWindow2> _mapOfWindows = new();
        /// <summary>
        /// Null until InitializeDataViewer2 runs; later uses apply the null-forgiving operator and
        /// rely on that order.
        /// </summary>
        private IMSDataViewersHost? _host;
        /// <summary>
        /// Stays Guid.Empty until the host first reports an activation; while it is empty
        /// RecalculateButtons keeps the primary button disabled.
        /// </summary>
        private Guid activeDocumentId = Guid.Empty;

        /// <summary>The Host has informed us of a document having been added. It is reporting a <see cref="Guid"/> to the <see cref="IMSDataViewer"/> and
        /// <see cref="IMSDocument"/> object. (an object that will be the inner root of the XAML that is later supplied by the add-in). 
        /// An add-in tracks documents by using a <see cref="ConcurrentDictionary{TKey,TValue}"/> with an <see cref="Guid"/> from <see cref="IMSDocument.DocumentGuid"/> as the key.</summary>
        /// <param name="theDocument">The instance of an <see cref="IMSDocument"/> object with '<paramref name="theDocument"/>.DocumentGuid == <paramref name="theDocument"/>.IMSDataViewer.DocumentGuid'</param>
        public override void DocumentAdded(IMSDocument theDocument)
        {
            // Rebuilds the tooltip image and text on every add. This restores what DocumentRemoved
            // blanks out once the last document goes away.
            var stream = new MemoryStream();
            Resources.data_summary1.Save(stream, ImageFormat.Png);
            _primaryButton.ToolTipBodyImage = stream;
            _primaryButton.ToolTipBodyText = "Shows a tabular representation of the data stored in this document.";
            _primaryButton.ToolTipHeaderText = "Data Table";
            _primaryButton.ToolTipHeaderVisible = true;

            // TryAdd returns false for a GUID already tracked, so a duplicate notification leaves
            // both the map and the button state untouched.
            if (_mapOfDocuments.TryAdd(theDocument.DocumentGuid, theDocument))
            {
                // After a successful add the count is at least one, so this always enables the
                // button.
                _primaryButton.Enabled = (_mapOfDocuments.Count > 0);
            }
        }

        /// <summary>The Host has informed us of a document having been removed.</summary>
        /// <param name="documentId">Where <paramref name="documentId"/> is <code>IMSDataViewer.TheDocument.DocumentGuid</code></param>
        public override void DocumentRemoved(Guid documentId)
        {
            // An unknown id makes TryRemove return false, and the Enabled flag is then left
            // unchanged.
            if (_mapOfDocuments.TryRemove(documentId, out _))
            {
                _primaryButton.Enabled = (_mapOfDocuments.Count > 0);
            }

            // Runs whether or not the removal succeeded, so an empty map always ends with the
            // disabled-state tooltip and an empty image stream.
            if (_mapOfDocuments.Count < 1)
            {
                _primaryButton.ToolTipBodyImage = new MemoryStream();
                _primaryButton.ToolTipBodyText = "This command is disabled because there are no documents to provide a tabular representation of the document.\r\n\r\nIf you wish to create a new document, click the NEW button.";
                _primaryButton.ToolTipHeaderText = "Data Window";
                _primaryButton.ToolTipHeaderVisible = false;
            }
        }

        /// <summary>Whether Therma DataStudio can (check for and) update this plug-in. </summary>
        public override string UpdateCheckUrl => "http://updates.example/downloads/software/thermadatastudio/data.xml";

        /// <summary>
        /// This event fires once at startup (where the host has loaded the Add-In DLL)
        /// </summary>
        /// <param name="host">An interface reference (strictly a dynamically created object that support interface IMSDataViewers' methods) 
        /// that is sent at start-up to the add-in. In this method we may call methods (and get Properties) from <paramref name="host"/> to find out things we otherwise do not have access to.
        /// We can also send commands via this method, like '<code>host.ShowMDIChild(...)</code>' which (I thought) opens our XAML window in a new window object.
        /// Note the 'DocumentGuid', the object shares with <code>theDocument.DocumentGuid</code> and <code>this.IMSDataViewers.DocumentGuid</code>.
        /// </param>
        public override void InitializeDataViewer2(IMSDataViewersHost host)
        {
            // Naming these types in the method body makes the runtime resolve and load their
            // assemblies when the method runs; the full names are written to the trace listeners.
            Trace.WriteLine(typeof(System.Text.Json.JsonDocument).FullName);
            Trace.WriteLine(typeof(WpfRangeControls.RangeScrollbar).FullName);
            this._host = host;

            // These subscriptions are undone in Dispose; any new host event handled here needs a
            // matching unsubscribe there.
            host.DocumentActivated += Host_DocumentActivated;
            host.ControlGotFocus += Host_ControlGotFocus;
            host.ControlLostFocus += Host_ControlLostFocus;

            host.Print += Host_Print;
            host.PrintPreview += Host_PrintPreview;

            // The primary button gets an empty MemoryStream as its tooltip image, and the next
            // line writes the PNG into that same stream. Because enabled and isChecked are passed
            // as null, the button keeps whatever defaults the base class sets.
            _primaryButton = GetBRO2(Resources.DataWindow_data, new Guid("{35DA0B60-B20C-4e91-B4F6-1D54A3168F07}"), "&Data", "&Home|&Views", true, "Data Table", "Shows a tabular representation of the data stored in this document.", null, null, new MemoryStream(), PrimaryButtonClick);
            Resources.data_summary1.Save(_primaryButton.ToolTipBodyImage, ImageFormat.Png);

            AddButton(_primaryButton);

            // Creates one hidden button for each log number from 1 to 20. FocusChanged later shows
            // only the buttons whose log is present in the focused window.
            for (int i = 1; i <= 20; i++)
            {
                _logButtons[i] = new ButtonRequestObject2(Resources.DataWindow_data, Guid.NewGuid(), $"Log &{i}", "&Data|&Multiple Logs", false)
                {
                    ToolTipBodyImage = new MemoryStream(),
                    ToolTipBodyText = $"Jumps to Log {i}",
                    ToolTipHeaderText = $"Log {i}",
                    ToolTipHeaderVisible = true,
                    Tag = i
                };
                // Every log button shares this one handler, which finds the clicked button by
                // comparing GUIDs.
                _logButtons[i].Click += LogButtonClick;
            }

            // The statistics buttons start invisible and enabled; FocusChanged makes them visible
            // only while a window with that measurement enabled has focus.
            _temperatureAve = GetBRO2(Resources.DataWindow_temperature_ave, new Guid("{3DFD38DD-3B79-4193-B4B8-A1702A1E4DC8}"), "Average", "&Data|&Temperature Statistics", false, "Show average", "Show average temperature column.", true, null, null, TemperatureAveClick);
            AddButton(_temperatureAve);

            _temperatureMax = GetBRO2(Resources.DataWindow_temperature_max, new Guid("{71046851-BEAF-4576-BB54-243F0E863BB6}"), "Maximum", "&Data|&Temperature Statistics", false, "Show maximum", "Show maximum temperature column.", true, null, null, TemperatureMaxClick);
            AddButton(_temperatureMax);

            _temperatureMin = GetBRO2(Resources.DataWindow_temperature_min, new Guid("{B242EF7E-31DC-401d-BBC7-F0522D40BECB}"), "Minimum", "&Data|&Temperature Statistics", false, "Show minimum", "Show minimum temperature column.", true, null, null, TemperatureMinClick);
            AddButton(_temperatureMin);

            _temperatureSpan = GetBRO2(Resources.DataWindow_temperature_span, new Guid("{6A74567B-3E07-472e-AF21-DFA0B7ED9093}"), "Span", "&Data|&Temperature Statistics", false, "Show span", "Show span temperature column.", true, null, null, TemperatureSpanClick);
            AddButton(_temperatureSpan);

            _humidityAve = GetBRO2(Resources.DataWindow_humidity_ave, new Guid("{CE217267-2467-44a8-8B13-C3F3226ED3A5}"), "Average", "&Data|&Humidity Statistics", false, "Show average", "Show average humidity column.", true, null, null, HumidityAveClick);
            AddButton(_humidityAve);

            _humidityMax = GetBRO2(Resources.DataWindow_humidity_max, new Guid("{6134DC1C-427C-408c-B173-CC7BCCF57D55}"), "Maximum", "&Data|&Humidity Statistics", false, "Show maximum", "Show maximum humidity column.", true, null, null, HumidityMaxClick);
            AddButton(_humidityMax);

            _humidityMin = GetBRO2(Resources.DataWindow_humidity_min, new Guid("{EA42DFBD-EA6B-4059-A38E-0C1E6ADC3805}"), "Minimum", "&Data|&Humidity Statistics", false, "Show minimum", "Show minimum humidity column.", true, null, null, HumidityMinClick);
            AddButton(_humidityMin);

            _humiditySpan = GetBRO2(Resources.DataWindow_humidity_span, new Guid("{C5DA1BBC-DE70-4d68-A969-0463061C3CFF}"), "Span", "&Data|&Humidity Statistics", false, "Show span", "Show span humidity column.", true, null, null, HumiditySpanClick);
            AddButton(_humiditySpan);

            // Auto-scroll starts checked, which matches new windows being created with autoScroll
            // set to true in PrimaryButtonClick.
            _autoScrollButton = GetBRO2(Resources.DataWindow_ButtonAutoScroll, new Guid("{D792708E-CCEB-4127-8C6D-80C517DC454C}"), "AutoScroll", "&Data|&AutoScroll", false, "AutoScroll", "Causes the data window to automatically scroll down to show you the last reading", true, true, null, AutoScrollButtonClick);
            AddButton(_autoScrollButton);

            // The log buttons are registered with the host only after all other buttons.
            foreach (KeyValuePair<int, ButtonRequestObject> par in _logButtons)
            {
                AddButton(par.Value);
            }
        }

        /// <summary>
        /// Scans all twenty entries and acts on the one whose GUID matches the click. The button is
        /// then unchecked straight away, so it behaves like a momentary command rather than a
        /// toggle.
        /// </summary>
        private void LogButtonClick(object? sender, ButtonStateChangedEventArgs e)
        {
            foreach (KeyValuePair<int, ButtonRequestObject> par in _logButtons)
            {
                if (e.ButtonId == par.Value.Guid &&
                    _mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? win))
                {
                    win.JumpToLogNo(par.Key);
                    par.Value.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Builds a button whose icon is saved as PNG by the ButtonRequestObject2 constructor and
        /// sets the two tooltip texts. Each optional argument is applied only when it is non-null,
        /// so passing null keeps the base default rather than forcing false.
        /// </summary>
        private ButtonRequestObject2 GetBRO2(Bitmap img, Guid guid, string name, string category, bool visible, string toolTipHeader, string toolTipBody, bool? enabled = null, bool? isChecked = null, MemoryStream? toolTipBodyImage = null, EventHandler<ButtonStateChangedEventArgs>? evHandler = null)
        {
            var ret = new ButtonRequestObject2(img, guid, name, category, visible)
            {
                ToolTipHeaderText = toolTipHeader,
                ToolTipBodyText = toolTipBody
            };

            if (toolTipBodyImage != null)
            {
                ret.ToolTipBodyImage = toolTipBodyImage;
            }
            if (enabled.HasValue)
            {
                ret.Enabled = enabled.Value;
            }
            if (isChecked.HasValue)
            {
                ret.IsChecked = isChecked.Value;
            }
            if (evHandler != null)
            {
                ret.Click += evHandler;
            }

            return ret;
        }

        /// <summary>
        /// This handler and the eight statistics handlers below share one pattern: a click whose
        /// control id is not one of this add-in's windows is ignored, and otherwise the button's
        /// new checked state is copied onto the matching window property.
        /// </summary>
        private void AutoScrollButtonClick(object? sender, ButtonStateChangedEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.autoScroll = e.NewState;
            }
        }

        private void HumiditySpanClick(object? sender, ButtonStateChangedEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.HumiditySpan = e.NewState;
            }
        }

        private void HumidityMinClick(object? sender, ButtonStateChangedEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.HumidityMin = e.NewState;
            }
        }

        private void HumidityMaxClick(object? sender, ButtonStateChangedEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.HumidityMax = e.NewState;
            }
        }

        private void HumidityAveClick(object? sender, ButtonStateChangedEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.HumidityAve = e.NewState;
            }
        }

        private void TemperatureSpanClick(object? sender, ButtonStateChangedEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.TemperatureSpan = e.NewState;
            }
        }

        private void TemperatureMinClick(object? sender, ButtonStateChangedEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.TemperatureMin = e.NewState;
            }
        }

        private void TemperatureMaxClick(object? sender, ButtonStateChangedEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.TemperatureMax = e.NewState;
            }
        }

        private void TemperatureAveClick(object? sender, ButtonStateChangedEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.TemperatureAve = e.NewState;
            }
        }

        /// <summary>
        /// NewState true means the button was just checked, so a new window is created; false means
        /// it was unchecked, so the existing window for e.ControlId is hidden.
        /// </summary>
        private void PrimaryButtonClick(object? sender, ButtonStateChangedEventArgs e)
        {
            try
            {
                // The resolver is attached only while the window is created and shown, and the
                // finally block removes it on every path, including exceptions.
                AppDomain.CurrentDomain.AssemblyResolve += PrimaryButtonAssemblyResolve;

                if (e.NewState)
                {
                    if (_mapOfDocuments.TryGetValue(e.DocumentId, out IMSDocument? doc))
                    {
                        // Each window gets a fresh Guid, which becomes both its dictionary key and
                        // the control id the host reports back in later events.
                        RevisedDataWindow2 window = new(Guid.NewGuid(), _host, doc) { autoScroll = true };

                        // Both handlers are attached before the window is shown, so no early
                        // property change or unload can be missed.
                        window.Unloaded += RevisedDataWindow2_Unloaded;
                        window.PropertyChanged += PropertyChangedOnWindowObject;
                        _mapOfWindows.TryAdd(window.Guid, window);

                        // Passing true shows the window as an MDI child tied to e.DocumentId.
                        _host!.ShowMDIChild(this, window.FormTitle, window, window.Guid, true, e.DocumentId);
                    }
                    else
                    {
                        // The document was removed before the click was handled; unchecking keeps
                        // the button from appearing pressed with no window behind it.
                        System.Windows.Forms.MessageBox.Show(@"Unable to show data window as internal document object is no longer present.");
                        _primaryButton.IsChecked = false;
                    }
                }
                else
                {
                    if (_mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? win))
                    {
                        // The same call with false hides the window rather than creating another.
                        _host!.ShowMDIChild(this, win.FormTitle, win, win.Guid, false, e.DocumentId);
                    }
                }
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= PrimaryButtonAssemblyResolve;
            }
        }

        /// <summary>
        /// Matches on the upper-cased full assembly name, so a name such as "System.Memory,
        /// Version=..., Culture=neutral" is caught by substring. The four listed libraries are
        /// loaded from this add-in's own directory; anything else returns null and resolution goes
        /// on as normal.
        /// </summary>
        private Assembly? PrimaryButtonAssemblyResolve(object? sender, ResolveEventArgs args)
        {
            // Resource and serializer lookups are tested first and return null. A name such as
            // "System.Memory.resources" would otherwise match a later test and load the wrong
            // file.
            if (args.Name.ToUpperInvariant().Contains("RESOURCES"))
            {
                return null;
            }
            if (args.Name.ToUpperInvariant().Contains("XMLSERIALIZERS"))
            {
                return null;
            }
            if (args.Name.ToUpperInvariant().Contains("SYSTEM.BUFFERS"))
            {
                return Assembly.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!, "System.Buffers.dll"));
            }
            if (args.Name.ToUpperInvariant().Contains("SYSTEM.MEMORY"))
            {
                return Assembly.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!, "System.Memory.dll"));
            }
            if (args.Name.ToUpperInvariant().Contains("SYSTEM.TEXT.ENCODINGS.WEB"))
            {
                return Assembly.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!, "System.Text.Encodings.Web.dll"));
            }
            if (args.Name.ToUpperInvariant().Contains("SYSTEM.NUMERICS.VECTORS"))
            {
                return Assembly.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!, "System.Numerics.Vectors.dll"));
            }
            return null;
        }

        /// <summary>
        /// Print and preview requests apply only when the focused control is one of this add-in's
        /// windows.
        /// </summary>
        private void Host_PrintPreview(object? sender, CommonEventsEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.PrintPreview();
            }
        }

        private void Host_Print(object? sender, CommonEventsEventArgs e)
        {
            if (this._mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? window))
            {
                window.Print();
            }
        }

        /// <summary>
        /// Copies window state back onto the shared buttons, so a change made inside the grid shows
        /// up on the ribbon. Property names are compared using nameof, so renaming a property on
        /// the window keeps this switch in step at compile time.
        /// </summary>
        private void PropertyChangedOnWindowObject(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is RevisedDataWindow2 rdw)
            {
                switch (e.PropertyName)
                {
                    // One flag controls all four temperature buttons together; the humidity case
                    // below works the same way.
                    case nameof(RevisedDataWindow2.TemperatureEnabled):
                        _temperatureAve.Enabled = rdw.TemperatureEnabled;
                        _temperatureMax.Enabled = rdw.TemperatureEnabled;
                        _temperatureMin.Enabled = rdw.TemperatureEnabled;
                        _temperatureSpan.Enabled = rdw.TemperatureEnabled;
                        break;
                    case nameof(RevisedDataWindow2.TemperatureAve):
                        _temperatureAve.IsChecked = rdw.TemperatureAve;
                        break;
                    case nameof(RevisedDataWindow2.TemperatureMax):
                        _temperatureMax.IsChecked = rdw.TemperatureMax;
                        break;
                    case nameof(RevisedDataWindow2.TemperatureMin):
                        _temperatureMin.IsChecked = rdw.TemperatureMin;
                        break;
                    case nameof(RevisedDataWindow2.TemperatureSpan):
                        _temperatureSpan.IsChecked = rdw.TemperatureSpan;
                        break;
                    case nameof(RevisedDataWindow2.HumidityEnabled):
                        _humidityAve.Enabled = rdw.HumidityEnabled;
                        _humidityMax.Enabled = rdw.HumidityEnabled;
                        _humidityMin.Enabled = rdw.HumidityEnabled;
                        _humiditySpan.Enabled = rdw.HumidityEnabled;
                        break;
                    case nameof(RevisedDataWindow2.HumidityAve):
                        _humidityAve.IsChecked = rdw.HumidityAve;
                        break;
                    case nameof(RevisedDataWindow2.HumidityMax):
                        _humidityMax.IsChecked = rdw.HumidityMax;
                        break;
                    case nameof(RevisedDataWindow2.HumidityMin):
                        _humidityMin.IsChecked = rdw.HumidityMin;
                        break;
                    case nameof(RevisedDataWindow2.HumiditySpan):
                        _humiditySpan.IsChecked = rdw.HumiditySpan;
                        break;
                    // Any change to autoScroll also forces the button to be visible and enabled,
                    // whatever state it was in before.
                    case nameof(RevisedDataWindow2.autoScroll):
                        _autoScrollButton.IsChecked = rdw.autoScroll;
                        _autoScrollButton.Visible = true;
                        _autoScrollButton.Enabled = true;
                        break;
                    case nameof(RevisedDataWindow2.FormTitle):
                        // Forwards the new title to the host by window Guid, which is the same id
                        // used when the child was shown.
                        _host!.UpdateMDIChildTitle(rdw.Guid, rdw.FormTitle!);
                        break;
                }
            }
        }

        private void Host_DocumentActivated(object? sender, CommonEventsEventArgs e)
        {
            this.activeDocumentId = e.DocumentId;
            RecalculateButtons();
        }

        /// <summary>
        /// Checks whether any open window belongs to the active document. For example, if document
        /// A is active and has no window, the primary button ends up enabled but unchecked, and
        /// every other button is hidden.
        /// </summary>
        private void RecalculateButtons()
        {
            var ibool = false;
            foreach (RevisedDataWindow2 MyWindow in _mapOfWindows.Values)
            {
                if (MyWindow.Document.DocumentGuid == activeDocumentId)
                {
                    ibool = true;
                    break;
                }
            }

            // Enabled depends only on some document being active, not on the document being in
            // _mapOfDocuments.
            _primaryButton.Enabled = (activeDocumentId != Guid.Empty);
            _primaryButton.IsChecked = ibool;

            // When a window does exist, visibility is left alone here and set instead by
            // FocusChanged.
            if (!ibool)
            {
                _temperatureAve.Visible = false;
                _temperatureMax.Visible = false;
                _temperatureMin.Visible = false;
                _temperatureSpan.Visible = false;
                _humidityAve.Visible = false;
                _humidityMax.Visible = false;
                _humidityMin.Visible = false;
                _humiditySpan.Visible = false;
                foreach (KeyValuePair<int, ButtonRequestObject> par in _logButtons)
                {
                    par.Value.Visible = false;
                }
                _autoScrollButton.Visible = false;
            }
        }

        /// <summary>
        /// The button state is synced first, then the ribbon is switched to the tab that holds the
        /// auto-scroll button.
        /// </summary>
        private void Host_ControlGotFocus(object? sender, CommonEventsEventArgs e)
        {
            FocusChanged(e, true);
            _autoScrollButton.SwitchToTabThisButtonIsOn();
        }

        private void Host_ControlLostFocus(object? sender, CommonEventsEventArgs e)
        {
            FocusChanged(e, false);
        }

        /// <summary>
        /// e.Source identifies the unloaded window, so the right dictionary entry is removed even
        /// though the event arrives without a control id.
        /// </summary>
        private void RevisedDataWindow2_Unloaded(object? sender, RoutedEventArgs e)
        {
            if (e.Source is RevisedDataWindow2 rdw)
            {
                _mapOfWindows.TryRemove(rdw.Guid, out _);
            }

            RecalculateButtons();

            // Once the last window closes, the ribbon returns to the tab that holds the primary
            // button.
            if (_mapOfWindows.Count == 0)
            {
                _primaryButton.SwitchToTabThisButtonIsOn();
            }
        }

        /// <summary>
        /// Does nothing unless the control is one of this add-in's windows. Checked states are
        /// copied on both gain and loss of focus, while visibility requires gotFocus, so losing
        /// focus hides every statistics, log and auto-scroll button.
        /// </summary>
        private void FocusChanged(CommonEventsEventArgs e, bool gotFocus)
        {
            if (_mapOfWindows.TryGetValue(e.ControlId, out RevisedDataWindow2? win))
            {
                _temperatureAve.IsChecked = win.TemperatureAve;
                _temperatureMax.IsChecked = win.TemperatureMax;
                _temperatureMin.IsChecked = win.TemperatureMin;
                _temperatureSpan.IsChecked = win.TemperatureSpan;

                _humidityAve.IsChecked = win.HumidityAve;
                _humidityMax.IsChecked = win.HumidityMax;
                _humidityMin.IsChecked = win.HumidityMin;
                _humiditySpan.IsChecked = win.HumiditySpan;

                _autoScrollButton.IsChecked = win.autoScroll;

                // Temperature buttons show only when the window has focus and its data has
                // temperature.
                _temperatureAve.Visible = gotFocus && win.TemperatureEnabled;
                _temperatureMax.Visible = gotFocus && win.TemperatureEnabled;
                _temperatureMin.Visible = gotFocus && win.TemperatureEnabled;
                _temperatureSpan.Visible = gotFocus && win.TemperatureEnabled;

                _humidityAve.Visible = gotFocus && win.HumidityEnabled;
                _humidityMax.Visible = gotFocus && win.HumidityEnabled;
                _humidityMin.Visible = gotFocus && win.HumidityEnabled;
                _humiditySpan.Visible = gotFocus && win.HumidityEnabled;

                foreach (KeyValuePair<int, ButtonRequestObject> par in _logButtons)
                {
                    // The explicit cast requires the window's DataContext to be a
                    // RevisedDataWindowBackingObject. For example, if IsMultiLogPresent is true
                    // only for keys 1 to 3, then log buttons 1 to 3 are shown and enabled while
                    // buttons 4 to 20 are hidden and disabled.
                    par.Value.Visible = gotFocus && ((RevisedDataWindowBackingObject)win.DataContext).IsMultiLogPresent(par.Key);
                    par.Value.Enabled = gotFocus && ((RevisedDataWindowBackingObject)win.DataContext).IsMultiLogPresent(par.Key);
                }
                _autoScrollButton.Visible = gotFocus;
            }
        }

        /// <summary>Invoked by the DataStudio host when it the user clicks on an add-in button or OK button in the options dialog. We ask all our managed forms/windows to refresh.</summary>
        public override void OptionsOkPressed()
        {
            //Call ForceRefresh on all Modeless windows
            foreach (KeyValuePair<Guid, RevisedDataWindow2> kvp in _mapOfWindows)
            {
                // Iterating the ConcurrentDictionary works on a snapshot, so windows added or
                // removed during the loop do not cause an exception.
                kvp.Value.ForceRefresh();
            }
        }

        /// <summary>Dispose the add-in(s).</summary> 
        protected override void Dispose(bool disposing)
        {
            //Unregister MSDataViewers event handlers
            if (disposing)
            {
                // The null-forgiving operator assumes InitializeDataViewer2 has run; the five
                // unsubscriptions mirror the five subscriptions made there.
                this._host!.DocumentActivated -= Host_DocumentActivated;
                this._host.ControlGotFocus -= Host_ControlGotFocus;
                this._host.ControlLostFocus -= Host_ControlLostFocus;
                this._host.Print -= Host_Print;
                this._host.PrintPreview -= Host_PrintPreview;

                // Clearing the maps drops this add-in's references to documents and windows; it
                // does not close or dispose the windows.
                _mapOfDocuments.Clear();
                _mapOfWindows.Clear();
            }
        }

        /// <summary>Please refer to <see cref="IProvideHelp.GetFAQHtmlSnippet"/>.</summary>
        public string GetFAQHtmlSnippet(TargetAudience audience)
        {
            // No FAQ content is supplied for any audience.
            return string.Empty;
        }

        /// <summary>Please refer to <see cref="IProvideHelp.GetHelpPDF"/>.</summary>
        public byte[]? GetHelpPDF(TargetAudience audience)
        {
            // The embedded help PDF is returned only for SuperUser; every other audience gets
            // null.
            if (audience == TargetAudience.SuperUser)
            {
                return Resources.TORSAVIO_Help;
            }
            return null;
        }

        /// <summary>Please refer to <see cref="IProvideHelp.GetHelpWeighting"/>.</summary>
        public int GetHelpWeighting(TargetAudience audience)
        {
            // Returns a fixed weighting whatever the audience.
            return 540;
        }
    }
}
