/*
 * Declares platform-specific operations used alongside a Controller, which is handed over through
 * InitaliseWithController and also passed to LoadLegacyAddins and NotifyReloadAddin. The members
 * relay ribbon clicks and document, focus, device, probe and display-format changes to a given
 * IStudioExtension. They also drive the splash screen, build help, send email, and open or save
 * files through the extension chosen to handle them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.SMSandEMAIL.Standard;
using TORLANOR.ThermaDataStudio.Standard;
using MSDataSource.AddInViews.Standard;
using MSDataViewer.AddInViews.Standard;
using Microsoft.ApplicationInsights;
using SupportedFileTypes = TORLANOR.ThermaDataStudio.Extension.Interfaces.SupportedFileTypes;
using UnitsType = MSDataViewer.AddInViews.Standard.UnitsType;

namespace TORLANOR.ThermaDataStudio
{
    public interface IControllerPlatformExtensions
    {
        void DisposeAddIn(IStudioExtension addIn);
        void BroadcastNewDocumentCreatedToDataSources(IStudioExtension addIn);
        void ControlLostFocus(IStudioExtension o, CommonEventsEventArgs2 e);
        void PrintClick(IStudioExtension x, ButtonClickEventArgs e);
        void PrintPreviewClick(IStudioExtension x, ButtonClickEventArgs e);
        void SendDocumentByEmail(string filename);
        void LaunchFeedbackHub();
        bool IsRunningAsUWP { get; }
        bool SplashScreenShouldAbortLoading { get; }
        /// <summary>
        /// Has the DoWorkEventHandler signature, so it can be passed as the work argument of
        /// IFormFactory.ShowBuildingHelpAsDialog or run by a BackgroundWorker.
        /// </summary>
        void GenerateHelp(object sender, DoWorkEventArgs e);
        bool IsDllSigned(string dllName);
        /// <summary>
        /// The handle, lParam, message and wParam values are the same four fields that
        /// DeviceChangeEventArgs carries, passed here as separate arguments.
        /// </summary>
        void SendDeviceChangeEvent(IStudioExtension addIn, IntPtr eaHWnd, IntPtr eaValueLParam, int eaMsg, IntPtr eaValueWParam);
        string GetETIFAQText();
        string GetTWKFAQText();
        void NotifyDocumentRemoved(IStudioExtension addIn, Guid documentGuid);
        void NotifyDocumentActivated(IStudioExtension addIn, Guid theFormActiveDocument, Guid activeDocument, bool b);
        void NotifyControlGotFocusOccurred(object hostFormTag, Guid theFormActiveControl, Guid theFormActiveDocument, bool b);
        void NotifyCloseAllWindows(IStudioExtension extension);
        string GetAppId();
        void SignalNewReading(IStudioExtension p, int probeID, DateTime time, decimal reading);
        void NotifyReloadAddin(IStudioExtension addIn, int tKey, string name, decimal highLimit, decimal lowLimit, decimal offset, object o, Controller controller);
        /// <summary>
        /// voteToShow is passed by ref so the extension can overwrite the caller's current vote,
        /// and the caller reads its variable back after the call.
        /// </summary>
        void AskExtensionIfShouldOpenBlankDocument(IStudioExtension extension, ref bool voteToShow);
        void OnClickIfRibbonButtonWrapper(RibbonButton button, Guid p1, bool p2, Guid p3, Guid p4);
        bool AskExtensionIfItCanOpenFileType(IStudioExtension extension, string s);
        void SignalDocumentAdded(IStudioExtension addIn, Document newDocument);
        ReadOnlyCollection<SupportedFileTypes> GetSupportedFileTypes(IStudioExtension extension);
        void OpenFile(IStudioExtension resultDataSourceToHandle, string selectedFile);
        void SetSplashScreenText(string text);
        void SetSplashScreenTextWithPosition(string text, int position, int maximum);
        /// <summary>
        /// Matches the shape of an AppDomain.AssemblyResolve handler, which takes ResolveEventArgs
        /// and returns the Assembly to use, or null when the name cannot be resolved.
        /// </summary>
        Assembly ResolveAddIn(ResolveEventArgs args);
        void UpdateApplicationWideDisplayFormatChanged(IStudioExtension extension, int noDecimalPlaces, UnitsType units);
        void SignalProbeDoubleClicked(IStudioExtension extension, int oKey, int screenX, int screenY);
        /// <summary>
        /// The email provider, SMS provider and button collections are ref parameters, so the
        /// implementation may replace them with new instances and the caller must use its own
        /// variables after the call, not copies taken before it. The other lists and dictionaries
        /// are passed by value and can only be filled in place.
        /// </summary>
        bool LoadLegacyAddins(List<Type> to, Dictionary<Guid, Controller.ExtensionToLoad> extensions, ref List<ISupportSendingEmail2> emailProviders, ref List<ISupportSendingSMS> smsProviders, Controller controller, List<IStudioExtension> listOfAddIns, ref ConcurrentDictionary<Guid, RibbonButton> listOfButtons, ConcurrentDictionary<Guid, Document> listOfOpenDocuments, Action<RibbonButton> addButton, bool runOnStart, TemperatureDisplayUnit startUnits, TelemetryClient telemetry);
        void InitaliseWithController(Controller c);
        void CopyToClipboard(string toString);
        List<object> GetListOfInstrumentsSupportingAdd();
        void RequestAddInstrument(Guid dataSourceId, Guid instrumentId, object Window);
        void SignalAddInsToRemoveAddInstrumentsButton();
        List<object> RequestMenuItemsToShowForProbe(int probeId);
        void TriggerMenuItemClicked(Guid dataSourceId, Guid menuItemId, int value, object hostWindow);
        bool SupportsActiveInstruments();
        void SignalLatenessStateChangeForProbe(IStudioExtension extension, Guid documentID, int probeID, bool newState);
        /// <summary>
        /// saveOptions is the same base result type that IFormFactory.ShowSaveFileDialog returns.
        /// </summary>
        bool SaveFile(IStudioExtension extension, Guid documentID,
            TORLANOR.ThermaDataStudio.Extension.Interfaces.SaveAsOptionsPageResult saveOptions);
        bool CanExtensionWrite(IStudioExtension extension);
    }

}
