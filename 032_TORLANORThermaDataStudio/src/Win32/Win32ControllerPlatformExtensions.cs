/*
 * Loads the legacy add-ins and relays the Controller's calls to them. LoadLegacyAddins reads each
 * extension's main DLL and keeps its non-abstract [AddIn] types. It creates each type, wraps the
 * object with an id and a Controller.LegacyAddInHost in a LegacyAddIn, initialises it by the
 * interfaces it implements and registers its ribbon buttons. The Controller later hands that
 * LegacyAddIn back to the other methods, which call the wrapped object through its interfaces or
 * raise an event on its host, and pass over anything that is not a LegacyAddIn. Hosts and
 * GenerateHelp's fallback read the controller field, so InitaliseWithController must run before
 * them.
 */
using System;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.ApplicationInsights;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MSDataSource.AddInViews;
using MSDataViewer.AddInViews;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.SMSandEMAIL.Standard;
using TORLANOR.ThermaDataStudio.Standard;
using SaveAsOptionsPageResult = TORLANOR.ThermaDataStudio.Extension.Interfaces.SaveAsOptionsPageResult;
using DSUnitsType = MSDataSource.AddInViews.UnitsType;
using SupportedFileTypes = TORLANOR.ThermaDataStudio.Extension.Interfaces.SupportedFileTypes;
using UnitsType = MSDataViewer.AddInViews.Standard.UnitsType;

namespace TORLANOR.ThermaDataStudio.Win32
{
    /// <summary>
    /// The WinForms host's side of the Controller: it loads the legacy add-ins and passes the
    /// Controller's calls on to them (and to the 2019 extensions where they take part).
    /// </summary>
    public class Win32ControllerPlatformExtensions : IControllerPlatformExtensions
    {
        private readonly ILoggerFactory loggerFactory;
        private readonly IConfiguration configuration;
        private readonly IDisplayFormat displayFormat;
        /// <summary>
        /// Set only by InitaliseWithController. LoadLegacyAddins uses its own controller parameter
        /// instead, while Hosts and GenerateHelp read this field and fail on null if they are
        /// called before it is set.
        /// </summary>
        private Controller controller;

        public Win32ControllerPlatformExtensions(ILoggerFactory loggerFactory, IConfiguration configuration, IDisplayFormat displayFormat)
        {
            this.loggerFactory = loggerFactory;
            this.configuration = configuration;
            this.displayFormat = displayFormat;
        }

        public void InitaliseWithController(Controller c)
        {
            controller = c;
        }

        /// <summary>
        /// Unwraps the object a LegacyAddIn holds. For any other extension, or null, the result is
        /// null, so the interface tests in the callers fail and the call does nothing.
        /// </summary>
        private static object AddInOf(object extension)
        {
            return (extension as LegacyAddIn)?.AddIn;
        }

        #region Loading
        /// <summary>
        /// Finds the exported [AddIn] types of each listed add-in assembly, creates those whose
        /// enable setting is on and initialises them with a host over the Controller.
        /// </summary>
        public bool LoadLegacyAddins(List<Type> to, Dictionary<Guid, Controller.ExtensionToLoad> extensions, ref List<ISupportSendingEmail2> emailProviders, ref List<ISupportSendingSMS> smsProviders, Controller controller, List<IStudioExtension> listOfAddIns, ref ConcurrentDictionary<Guid, RibbonButton> listOfButtons, ConcurrentDictionary<Guid, Document> listOfOpenDocuments, Action<RibbonButton> addButton, bool runOnStart, TemperatureDisplayUnit startUnits, TelemetryClient telemetry)
        {
            // First pass: gather the add-in types. An assembly that fails to load or to list its
            // types is logged and skipped, and the remaining extensions are still read.
            foreach (var extension in extensions.Values)
            {
                try
                {
                    var assembly = Assembly.LoadFrom(extension.MainDll);
                    foreach (var type in ExportedTypesOf(assembly))
                    {
                        // A type qualifies only if it carries [AddIn] itself (inherited attributes
                        // are not searched) and can be instantiated.
                        if (type.GetCustomAttributes(typeof(AddInAttribute), false).Length > 0 && !type.IsAbstract)
                        {
                            // Add-ins the user can turn off load only while their setting is on.
                            if (typeof(ISupportTurningOnOff).IsAssignableFrom(type) && !controller.isLoadingEnabled(extension.MainDll))
                                continue;
                            to.Add(type);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorHandler.LogException(ex, false, "LoadLegacyAddins " + extension.MainDll);
                }
            }

            // Second pass: every type in the list is instantiated, including any the caller placed
            // there beforehand. A type that throws below is logged and left out of listOfAddIns,
            // but buttons or providers it registered before the throw stay registered.
            foreach (var type in to)
            {
                try
                {
                    var addIn = Activator.CreateInstance(type);
                    var id = LegacyAddIn.IdOf(type);
                    var host = new Controller.LegacyAddInHost(controller, id);
                    var legacy = new LegacyAddIn(addIn, host, id);

                    if (addIn is IMSDataSource dataSource)
                    {
                        // The start units go through ToUnitsType first, so Kelvin becomes Kelvin
                        // and Celsius becomes DegreesC.
                        dataSource.InitialiseDataSource(host, runOnStart, ToUnitsType(startUnits));
                        // A null Buttons list counts as empty.
                        foreach (var button in dataSource.Buttons ?? new List<MSDataSource.AddInViews.IButtonRequestObject>())
                        {
                            var ribbonButton = LegacyRibbonButton.From(button, legacy);
                            // Buttons are keyed by Id, so a later button with the same Id replaces
                            // the earlier one in the dictionary, yet addButton still receives
                            // both.
                            listOfButtons[ribbonButton.Id] = ribbonButton;
                            addButton(ribbonButton);
                        }
                        // A data source with no buttons of its own is driven through its logger commands.
                        foreach (var ribbonButton in (dataSource.Buttons?.Count ?? 0) == 0 ? LegacyLoggerButton.For(legacy, dataSource.Name) : new List<LegacyLoggerButton>())
                        {
                            // Logger buttons come only when Buttons is null or empty.
                            // LegacyLoggerButton.For returns none unless the add-in also
                            // implements IProvideLoggers and ILoggerFunctionality.
                            listOfButtons[ribbonButton.Id] = ribbonButton;
                            addButton(ribbonButton);
                        }
                    }
                    // The role checks are independent ifs, so an add-in that is both a data source
                    // and a viewer is initialised and given buttons once for each role.
                    if (addIn is IMSDataViewer dataViewer)
                    {
                        dataViewer.InitializeDataViewer(host);
                        foreach (var button in dataViewer.Buttons ?? new List<MSDataViewer.AddInViews.Standard.IButtonRequestObject>())
                        {
                            var ribbonButton = LegacyRibbonButton.From(button, legacy);
                            listOfButtons[ribbonButton.Id] = ribbonButton;
                            addButton(ribbonButton);
                        }
                    }
                    if (addIn is IAlertViewer alertViewer)
                    {
                        alertViewer.InitializeAlertViewer(host);
                        foreach (var button in alertViewer.Buttons ?? new List<TORLANOR.ThermaDataStudio.AddInViews.IButtonRequestObject>())
                        {
                            var ribbonButton = LegacyRibbonButton.From(button, legacy);
                            listOfButtons[ribbonButton.Id] = ribbonButton;
                            addButton(ribbonButton);
                        }
                    }
                    // An add-in can be an email provider, an SMS provider and any of the roles
                    // above all at once.
                    if (addIn is ISupportSendingEmail2 email)
                        emailProviders.Add(email);
                    if (addIn is ISupportSendingSMS sms)
                        smsProviders.Add(sms);

                    // The add-in joins the list first and is then told about each document already
                    // open, so an add-in loaded after documents exist still sees them.
                    listOfAddIns.Add(legacy);
                    foreach (var document in listOfOpenDocuments.Values)
                    {
                        SignalDocumentAdded(legacy, document);
                    }
                    telemetry?.TrackEvent("Loaded add-in " + type.FullName);
                }
                catch (Exception ex)
                {
                    ErrorHandler.LogException(ex, false, "LoadLegacyAddins " + type.FullName);
                }
            }
            // The result is true even if every add-in failed; failures show only in the error log.
            return true;
        }

        /// <summary>
        /// Under mono an add-in holding WPF classes fails to list its types (no PresentationFramework);
        /// the types that did load are taken from the exception.
        /// </summary>
        public static Type[] ExportedTypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetExportedTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // ReflectionTypeLoadException.Types holds null for each type that failed to load,
                // so only the non-null types are returned.
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        /// <summary>
        /// Fahrenheit and Kelvin map to their counterparts; Celsius and any other value fall back
        /// to DegreesC.
        /// </summary>
        private static DSUnitsType ToUnitsType(TemperatureDisplayUnit units)
        {
            switch (units)
            {
                case TemperatureDisplayUnit.Fahrenheit:
                    return DSUnitsType.DegreesF;
                case TemperatureDisplayUnit.Kelvin:
                    return DSUnitsType.Kelvin;
                default:
                    return DSUnitsType.DegreesC;
            }
        }

        public Assembly ResolveAddIn(ResolveEventArgs args)
        {
            // Returns null for every request, so this resolver never supplies an assembly.
            return null;
        }

        public bool IsDllSigned(string dllName)
        {
            return Extension.Manager.ExtensionLoader.IsDLLSigned(dllName);
        }

        /// <summary>
        /// Disposes the wrapped add-in only when it implements IDisposable; the LegacyAddIn wrapper
        /// and its host are not touched.
        /// </summary>
        public void DisposeAddIn(IStudioExtension addIn)
        {
            (AddInOf(addIn) as IDisposable)?.Dispose();
        }
        #endregion

        #region Documents
        /// <summary>
        /// A viewer hears of every document. An alert viewer's host watches only documents that are
        /// not read-only.
        /// </summary>
        public void SignalDocumentAdded(IStudioExtension addIn, Document newDocument)
        {
            if (addIn is LegacyAddIn legacy)
            {
                if (legacy.AddIn is IMSDataViewer viewer)
                    viewer.DocumentAdded(newDocument);
                if (legacy.AddIn is IAlertViewer && !newDocument.IsReadOnly)
                    legacy.Host.WatchDocument(newDocument);
            }
        }

        public void NotifyDocumentRemoved(IStudioExtension addIn, Guid documentGuid)
        {
            if (AddInOf(addIn) is IMSDataViewer viewer)
                viewer.DocumentRemoved(documentGuid);
        }

        /// <summary>
        /// Only the active document id reaches the host; the form's document and the flag are not
        /// passed on.
        /// </summary>
        public void NotifyDocumentActivated(IStudioExtension addIn, Guid theFormActiveDocument, Guid activeDocument, bool b)
        {
            (addIn as LegacyAddIn)?.Host.RaiseDocumentActivated(activeDocument);
        }

        /// <summary>
        /// The form's tag must be the LegacyAddIn itself for the focus event to reach its host.
        /// </summary>
        public void NotifyControlGotFocusOccurred(object hostFormTag, Guid theFormActiveControl, Guid theFormActiveDocument, bool b)
        {
            (hostFormTag as LegacyAddIn)?.Host.RaiseControlGotFocus(theFormActiveControl, theFormActiveDocument);
        }

        public void ControlLostFocus(IStudioExtension o, CommonEventsEventArgs2 e)
        {
            (o as LegacyAddIn)?.Host.RaiseControlLostFocus(e.ControlId, e.DocumentId);
        }

        public void NotifyCloseAllWindows(IStudioExtension extension)
        {
        }

        /// <summary>
        /// Print and print preview raise the same host event and differ only in the last argument:
        /// false here, true for preview.
        /// </summary>
        public void PrintClick(IStudioExtension x, ButtonClickEventArgs e)
        {
            (x as LegacyAddIn)?.Host.RaisePrint(e.ControlGuid, e.DocumentGuid, false);
        }

        public void PrintPreviewClick(IStudioExtension x, ButtonClickEventArgs e)
        {
            (x as LegacyAddIn)?.Host.RaisePrint(e.ControlGuid, e.DocumentGuid, true);
        }

        public void BroadcastNewDocumentCreatedToDataSources(IStudioExtension addIn)
        {
        }

        /// <summary>
        /// The vote is ANDed, so a single data source answering false keeps the blank document from
        /// opening. Once the vote is false, later data sources are not asked, and add-ins that are
        /// not data sources leave it unchanged.
        /// </summary>
        public void AskExtensionIfShouldOpenBlankDocument(IStudioExtension extension, ref bool voteToShow)
        {
            if (AddInOf(extension) is IMSDataSource dataSource)
                voteToShow = voteToShow && dataSource.ShouldOpenBlankDocument();
        }

        /// <summary>
        /// Example: for C:\logs\run.TXT the extension is "TXT". A type whose Extension is "*.txt"
        /// trims to "txt", and the case-insensitive compare gives true. An extension that is not a
        /// data source has null types, so the answer is false.
        /// </summary>
        public bool AskExtensionIfItCanOpenFileType(IStudioExtension extension, string s)
        {
            var types = GetSupportedFileTypes(extension);
            var ext = Path.GetExtension(s).TrimStart('.');
            return types != null && types.Any(t => t.CanRead && string.Equals(t.Extension.TrimStart('*').TrimStart('.'), ext, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Each type the data source names is copied as readable and not writable. The result is
        /// null when the extension is not a data source or names no types.
        /// </summary>
        public ReadOnlyCollection<SupportedFileTypes> GetSupportedFileTypes(IStudioExtension extension)
        {
            if (AddInOf(extension) is IMSDataSource dataSource && dataSource.supportedFileTypes != null)
            {
                return new ReadOnlyCollection<SupportedFileTypes>(dataSource.supportedFileTypes
                    .Select(t => new SupportedFileTypes { Description = t.Description, Extension = t.Extension, CanRead = true, CanWrite = false }).ToList());
            }
            return null;
        }

        /// <summary>
        /// Legacy data sources open the file types they name; none writes files.
        /// </summary>
        public bool CanExtensionWrite(IStudioExtension extension)
        {
            return false;
        }

        /// <summary>
        /// Always false; nothing is saved here.
        /// </summary>
        public bool SaveFile(IStudioExtension extension, Guid documentID, SaveAsOptionsPageResult saveOptions)
        {
            return false;
        }

        public void OpenFile(IStudioExtension resultDataSourceToHandle, string selectedFile)
        {
            if (AddInOf(resultDataSourceToHandle) is IMSDataSource dataSource)
                dataSource.OpenFile(selectedFile);
        }
        #endregion

        #region Readings and probes
        public void SignalNewReading(IStudioExtension p, int probeID, DateTime time, decimal reading)
        {
        }

        /// <summary>
        /// Only data sources are updated, and only with the probe's key, name, limits and offset.
        /// </summary>
        public void NotifyReloadAddin(IStudioExtension addIn, int tKey, string name, decimal highLimit, decimal lowLimit, decimal offset, object o, Controller controller)
        {
            if (AddInOf(addIn) is IMSDataSource dataSource)
                dataSource.UpdateProbeInformation(tKey, name, highLimit, lowLimit, offset);
        }

        /// <summary>
        /// The decimal places and units are not forwarded; the host only raises that the format
        /// changed.
        /// </summary>
        public void UpdateApplicationWideDisplayFormatChanged(IStudioExtension extension, int noDecimalPlaces, UnitsType units)
        {
            (extension as LegacyAddIn)?.Host.RaiseDisplayFormatChanged();
        }

        public void SignalProbeDoubleClicked(IStudioExtension extension, int oKey, int screenX, int screenY)
        {
        }

        public void SignalLatenessStateChangeForProbe(IStudioExtension extension, Guid documentID, int probeID, bool newState)
        {
            (extension as LegacyAddIn)?.Host.RaiseProbeLatenessChanged(documentID, probeID, newState);
        }

        /// <summary>
        /// After the device message is forwarded, the logger buttons owned by this same LegacyAddIn
        /// are re-lit from its LightUpButtons, so their enabled state follows devices arriving or
        /// leaving. For any other object no button matches.
        /// </summary>
        public void SendDeviceChangeEvent(IStudioExtension addIn, IntPtr eaHWnd, IntPtr eaValueLParam, int eaMsg, IntPtr eaValueWParam)
        {
            if (AddInOf(addIn) is IMSDataSource dataSource)
                dataSource.DeviceChange(eaHWnd, eaValueLParam, eaMsg, eaValueWParam);
            LegacyLoggerButton.Refresh(addIn);
        }

        public void OnClickIfRibbonButtonWrapper(RibbonButton button, Guid p1, bool p2, Guid p3, Guid p4)
        {
            // A null button is ignored; the four values become the click's event arguments in the
            // same order.
            button?.OnOnClick(new ButtonClickEventArgs(p1, p2, p3, p4));
        }
        #endregion

        #region Active instruments
        /// <summary>
        /// The active-instruments calls reach every legacy data source through the events of its host.
        /// </summary>
        private IEnumerable<Controller.LegacyAddInHost> Hosts => controller.ListOfAddIns.OfType<LegacyAddIn>().Select(a => a.Host).ToList();

        /// <summary>
        /// One args object passes through every host in turn, so whatever the handlers add to
        /// InstrumentsToAdd builds up and comes back as a single list.
        /// </summary>
        public List<object> GetListOfInstrumentsSupportingAdd()
        {
            var e = new CommonInterfaces4.SupportInstrumentToShowForAddEventArgs();
            foreach (var host in Hosts)
                host.RaiseGetListOfSupportInstrumentForAdd(e);
            return e.InstrumentsToAdd.Cast<object>().ToList();
        }

        public void RequestAddInstrument(Guid dataSourceId, Guid instrumentId, object Window)
        {
            // The request goes to every host with dataSourceId in the args; a window that is not
            // an IWin32Window arrives as null.
            var e = new CommonInterfaces4.AddInstrumentRequestEventArgs { dataSourceId = dataSourceId, InstrumentTypeID = instrumentId, ParentWindow = Window as IWin32Window };
            foreach (var host in Hosts)
                host.RaiseRequestAddInstrument(e);
        }

        public void SignalAddInsToRemoveAddInstrumentsButton()
        {
            foreach (var host in Hosts)
                host.RaiseRemoveAddInstrumentButtons();
        }

        public List<object> RequestMenuItemsToShowForProbe(int probeId)
        {
            // The menu items are gathered across all hosts for this one probe, in the same way as
            // the instrument list.
            var e = new CommonInterfaces4.RequestMenuItemsEventArgs { ProbeId = probeId };
            foreach (var host in Hosts)
                host.RaiseRequestMenuItems(e);
            return e.ItemsToShow.Cast<object>().ToList();
        }

        public void TriggerMenuItemClicked(Guid dataSourceId, Guid menuItemId, int value, object hostWindow)
        {
            // The clicked item's id and value reach every host as MenuItemID and ProbeID.
            var e = new CommonInterfaces4.MenuItemToShowEventArgs { MenuItemID = menuItemId, ProbeID = value, ParentWindow = hostWindow as IWin32Window };
            foreach (var host in Hosts)
                host.RaiseActionMenuItem(e);
        }

        public bool SupportsActiveInstruments()
        {
            // Reports no active-instrument support, whichever add-ins are loaded.
            return false;
        }
        #endregion

        #region Window, help and application
        public bool IsRunningAsUWP => new DesktopBridge.Helpers().IsRunningAsUwp();

        public bool SplashScreenShouldAbortLoading => false;

        public void SetSplashScreenText(string text)
        {
            // No splash screen is shown; the text goes to the trace listeners.
            Trace.WriteLine(text);
        }

        public void SetSplashScreenTextWithPosition(string text, int position, int maximum)
        {
            // Example: ("Loading", 3, 10) traces "Loading 3/10".
            Trace.WriteLine(text + " " + position + "/" + maximum);
        }

        /// <summary>
        /// Writes one HTML page of every add-in's FAQ into a temporary file; the result is its name.
        /// </summary>
        public void GenerateHelp(object sender, DoWorkEventArgs e)
        {
            // An argument that is a List<IStudioExtension> is used as it is; anything else falls
            // back to the Controller's list.
            var addIns = e.Argument as List<IStudioExtension> ?? controller.ListOfAddIns;
            var sb = new System.Text.StringBuilder("<html><body><h1>" + Properties.Resources.ApplicationName + "</h1>");
            // Add-ins with the highest help weighting come first. Their FAQ content is inserted as
            // given, without escaping.
            foreach (var addIn in addIns.OrderByDescending(a => a.GetHelpWeighting(Extension.Utils.BuildType.Default)))
            {
                sb.Append("<h2>" + addIn.Name + "</h2>" + addIn.GetFAQContent(Extension.Utils.BuildType.Default));
            }
            sb.Append("</body></html>");
            // The file name is fixed, so each run overwrites the previous page. e.Result carries
            // the full path back to the worker's completion handler.
            var file = Path.Combine(Path.GetTempPath(), "ThermaDataStudioHelp.html");
            File.WriteAllText(file, sb.ToString());
            e.Result = file;
        }

        public string GetETIFAQText()
        {
            return string.Empty;
        }

        public string GetTWKFAQText()
        {
            return string.Empty;
        }

        public string GetAppId()
        {
            return "TORLANOR.ThermaDataStudio";
        }

        public void SendDocumentByEmail(string filename)
        {
            // Opens the default mail handler with only a subject, which is the escaped file name
            // ("run 1.pdf" becomes "run%201.pdf"). The file is not attached by this call.
            Process.Start(new ProcessStartInfo("mailto:?subject=" + Uri.EscapeDataString(Path.GetFileName(filename))) { UseShellExecute = true });
        }

        public void LaunchFeedbackHub()
        {
        }

        public void CopyToClipboard(string toString)
        {
            // Clipboard.SetText throws for null or empty text and needs an STA thread.
            Clipboard.SetText(toString);
        }
        #endregion
    }
}
