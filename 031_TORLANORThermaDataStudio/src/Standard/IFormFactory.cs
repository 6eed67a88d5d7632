/*
 * Defines dialog-result and message-box option enums, and the IFormFactory that builds the main
 * form and shows modal dialogs. It also defines the bundle of callbacks handed to the main form
 * when ConstructMainForm builds it. Last come successive probe-information interfaces, each adding
 * optional properties to the one before.
 */
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Help.Standard;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using MSDataSource.AddInViews.Standard;
using MSDataViewer.AddInViews.Standard;
using ProbeTypeClass = MSDataSource.AddInViews.Standard.ProbeTypeClass;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public enum StudioFeed
    {
        Unknown,
        TORLANORInternal,

        /// <summary>
        /// No version number to tell us v5.1.0.1 users are Opt-In or Auto
        /// </summary>
        OptIn,

        /// <summary>
        /// Marked as Auto. Link not directly set.
        /// </summary>
        Release,

        /// <summary>
        /// Separate UpdateService for the old version 6
        /// </summary>
        ReleaseV6
    }

    /// <summary>
    /// OK, Cancel and NoAction are aliases that share values with Continue (1), SaveAs (3) and
    /// ChangeDefaultDirectory (2). A result compared against OK therefore also matches Continue,
    /// and a switch cannot have case labels for both names of one value.
    /// </summary>
    public enum LegacySaveAsDialogResult
    {
        Unknown,
        Continue,
        ChangeDefaultDirectory,
        SaveAs,
        OK = Continue,
        Cancel = SaveAs,
        NoAction = ChangeDefaultDirectory
    }

    /// <summary>
    /// Values match the Win32 MessageBox return codes, from IDOK as 1 to IDNO as 7.
    /// </summary>
    public enum ShowMBReturnType
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }

    /// <summary>
    /// Icon values lie between 0x10 and 0x40, while ShowMBButtonChoice uses 0 to 5, so one of each
    /// can be OR-ed into a single Win32 MessageBox style. Stop and Error share the value of Hand,
    /// Warning that of Exclamation, and Information that of Asterisk.
    /// </summary>
    public enum ShowMBIcon
    {
        None = 0x00000000,
        Hand = 0x00000010,
        Question = 0x00000020,
        Exclamation = 0x00000030,
        Asterisk = 0x00000040,
        Stop = Hand,
        Error = Hand,
        Warning = Exclamation,
        Information = Asterisk
    }

    public enum ShowMBButtonChoice
    {
        AbortRetryIgnore = 0x00000002,
        OK = 0x00000000,
        OKCancel = 0x00000001,
        RetryCancel = 0x00000005,
        YesNo = 0x00000004,
        YesNoCancel = 0x00000003
    }

    public interface IFormFactory
    {
        IMainForm ConstructMainForm(uint globalMessage, IDisplayFormat format, ILoggerFactory loggerFactory, IConfiguration configuration, IMainFormCallBackArguments args, Action closeSplashScreen);

        void ShowOptionsFormAsDialog(IntPtr theFormHandle, List<IStudioExtension> listOfAddIns, List<ExtensionAvailable> latestUpdates, Action<TemperatureDisplayUnit?, int?, TimeFormat?, DateFormat?> updateUnitsFromMainForm, IDisplayFormat displayFormat, Func<bool> is2DpCapable, ApplicationSettings appSettings, Guid? initialPage, TargetAudience audience, IConfiguration configuration);
        void ShowStandloneAboutWindowAsDialog(List<IStudioExtension> addIns, List<ExtensionAvailable> latestUpdates, IntPtr parentHandle, TargetAudience audience, StudioFeed releaseRing);
        void ShowDownloadingUpdateAsDialog(string url, string temporaryFileName);
        void ShowWhichInstrumentToEnableAsDialog(TargetAudience ta);
        /// <summary>
        /// work has the same signature as IControllerPlatformExtensions.GenerateHelp.
        /// </summary>
        void ShowBuildingHelpAsDialog(IntPtr parent, DoWorkEventHandler work, List<IStudioExtension> addins);

        LegacySaveAsDialogResult ShowLegacySaveAsDialog(IntPtr theFormHandle, string fn);
        void ShowChangeDefaultDirectoryAsDialog(IntPtr theFormHandle, IConfiguration configuration);
        ShowMBReturnType ShowMessageBox(string body, string title, ShowMBButtonChoice buttons, ShowMBIcon icon);
        /// <summary>
        /// The declared result is the base SaveAsOptionsPageResult, so UserCancelled and
        /// SelectedFilter of SaveAsOptionsPageResult2 are reachable only after a type check and
        /// cast.
        /// </summary>
        SaveAsOptionsPageResult ShowSaveFileDialog(IntPtr theFormHandle, string[] filter, Dictionary<string, IFileSupportExtension> formatList, bool showOptions, Document document, string initialFileName);
        int ShowTaskDialog(IntPtr handle, string text, string title, string ButtonText, ShowMBIcon icon);
        string ShowOpenFileDialog(IntPtr theFormHandle, string defaultExtension, string filters);
    }

    /// <summary>
    /// Bundles the data and delegates given to the main form at construction. With them the form
    /// can list recent files, query loaded add-ins, search and run hints, change display units and
    /// report analytics.
    /// </summary>
    public interface IMainFormCallBackArguments
    {
        RecentSupportObject Recent { get; }
        Func<List<IStudioExtension>> GetAddInsParameter { get; }
        Func<string> GetApplicationUserModelID { get; }
        ApplicationSettings AppSettings { get; }
        Func<string, IList<SearchToPlaceHint>> SearchStudioHints { get; }
        Action<SearchToPlaceHint, string> ExecuteHint { get; }
        Action<TemperatureDisplayUnit?, int?, TimeFormat?, DateFormat?> UpdateUnits { get; }
        Action<string> AnalyticsCallback { get; }

    }

    /// <summary>
    /// Lists both IProbeInformation2 and IProbeInformation as bases, so an implementation is usable
    /// as either older interface.
    /// </summary>
    public interface IProbeInformation3 : IProbeInformation2, IProbeInformation
    {
        ProbeTypeClass NativeClass { get; }
    }

    public interface IProbeInformation4 : IProbeInformation3
    {
        TimeSpan? MeasurementInterval { get; }
        TimeSpan? TransmissionInterval { get; }
        String Access { get; }
        Color? AutoArchivingColour { get; }
        bool? IsAutoArchiving { get; }
        DateTime? NextUpdateDue { get; }

        string InstrumentName { get; }
    }

    public interface IProbeInformation5: IProbeInformation4
    {
        Decimal? DisplayedMaximum { get; }
        Decimal? DisplayedMinimum { get; }

    }

}
