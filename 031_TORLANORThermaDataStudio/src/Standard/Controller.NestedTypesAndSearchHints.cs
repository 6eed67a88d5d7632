/*
 * Holds the Controller's nested helper types and its built-in search hints. FillStudioHints builds
 * a fresh list of hint objects, each with match words, a fixed GUID and a callback. ExecuteHint
 * later receives the chosen hint: hints tagged with the Studio ExtensionID run their callback
 * directly, and any other hint's ID goes to every add-in whose Id matches, blocking until each
 * finishes. The remaining nested types carry file-handling lookups, extension load descriptors,
 * save arguments, probe event delegate signatures, and cached probe-type and per-probe data.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Data.SQLite;
using Microsoft.Extensions.Logging;
using MSDataViewer.AddInViews.Standard;
using TORLANOR.ThermaDataStudio.Properties;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;
using TORLANOR.ThermaDataStudio.Extension.HelperControls;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using Microsoft.ApplicationInsights;
using TORLANOR.ThermaDataStudio.CommonImples.ExtensionCore;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public partial class Controller : IDisposable, IMainFormCallBackArguments
    {
        /// <summary>
        /// Pairs a yes/no answer with the extension able to handle a file. The implicit bool
        /// conversion lets a result be tested directly in an if. Converting a null reference
        /// throws, because the operator reads value.canHandle without a check.
        /// </summary>
        private class FileHasRightExtensionResult
        {
            /// <summary>
            /// The defaults make a newly created result mean "cannot handle, no extension".
            /// </summary>
            public bool canHandle = false;
            public IStudioExtension dataSourceToHandle = null;

            public static implicit operator bool(FileHasRightExtensionResult value)
            {
                return value.canHandle;
            }
        }

        /// <summary>
        /// Unknown is 0, so it is the value of any unassigned field or default of this enum.
        /// </summary>
        private enum FileHasRightExtensionOperation
        {
            Unknown = 0,
            Read = 1,
            Write = 2
        }

        private partial class LegacyFileExtensionWrapper : IFileSupportExtension
        {
            /// <summary>
            /// The wrapped extension, passed back to the platform on every save call.
            /// </summary>
            private IStudioExtension backing;

            /// <summary>
            /// Does no saving itself: it hands the wrapped extension and the arguments to the
            /// platform extensions object and returns its answer.
            /// </summary>
            public bool SaveFile(Guid documentID, SaveAsOptionsPageResult saveOptions)
            {
                return platformExtensions.SaveFile(backing, documentID, saveOptions);
            }

            /// <summary>
            /// Shows no page and ignores the window handle, document, extension and time range:
            /// whatever result the caller passes in is returned unchanged.
            /// </summary>
            public SaveAsOptionsPageResult ShowSaveAsOptionsPage(IntPtr windowHandle, Guid documentID, string fileExtension, DateTime startTime, DateTime endTime, SaveAsOptionsPageResult currentResult)
            {
                return currentResult;
            }

            /// <summary>
            /// Both references are stored as given with no null check, so a null here only fails
            /// later, when SaveFile is called.
            /// </summary>
            public LegacyFileExtensionWrapper(IStudioExtension source , IControllerPlatformExtensions _platformExtensions)
            {
                this.backing = source;
                this.platformExtensions = _platformExtensions;
            }

            /// <summary>
            /// Assigned only in the constructor and never replaced afterwards.
            /// </summary>
            private readonly IControllerPlatformExtensions platformExtensions;
        }

        /// <summary>
        /// In the debugger each entry shows only the DLL file name rather than the full path.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("Name = {MainDLL_ExtensionOnly}")]
        public class ExtensionToLoad
        {
            public string Location;
            public string MainDll;
            public Version Version;
            public LoaderSource Loader;

            /// <summary>
            /// Path.GetFileName strips the directory, e.g. a MainDll of C:\Ext\Foo.dll shows as
            /// Foo.dll; a null MainDll yields null.
            /// </summary>
            private string MainDLL_ExtensionOnly
            {
                get
                {
                    return Path.GetFileName(this.MainDll);
                }
            }
        }

        /// <summary>
        /// Unknown is 0, so an ExtensionToLoad whose Loader is never set reports Unknown.
        /// </summary>
        public enum LoaderSource
        {
            Unknown = 0,
            LegacyLoader = 1,
            Loader2019 = 2
        }

        /// <summary>
        /// All four values are fixed by the constructor; the private setters keep them from
        /// changing afterwards.
        /// </summary>
        internal class SaveDataArgs
        {
            public SaveDataArgs(Document document, string fileName, bool isAutosave, bool isDocumentClosed)
            {
                Document = document;
                FileName = fileName;
                IsAutosave = isAutosave;
                IsDocumentClosed = isDocumentClosed;
            }

            public Document Document { get; private set; }

            public string FileName { get; private set; }

            public bool IsAutosave { get; private set; }

            public bool IsDocumentClosed { get; private set; }
        }

        /// <summary>
        /// Builds a new list on every call, so callers never share one. Thirteen hints are always
        /// added. One more is added for developer builds and one more while a debugger is attached,
        /// giving at most fifteen.
        /// </summary>
        List<SearchToPlaceHint> FillStudioHints(BuildType buildType)
        {
            var ctl = new List<SearchToPlaceHint>();

            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Options",
                DisplayLine2 = "Opens the Options page",
                StringsToMatch = new string[] { "options", "configuration", "settings" },
                UniqueSearchID = new Guid("4e946f8b-02b5-4b83-b04e-517acef2b10e"),
                ActionToTakeOnExecute = ClickedOnOptionsHint
            });


            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Device Support",
                DisplayLine2 = "Choose which devices to support",
                StringsToMatch = new string[] { "device", "support", "function" },
                UniqueSearchID = new Guid("cac239f8-2ea3-428d-9e99-a0dabc9d3963"),
                ActionToTakeOnExecute = ClickedOnDeviceSupport
            });

            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Print",
                DisplayLine2 = "Prints the current document",
                StringsToMatch = new string[] { "print" },
                UniqueSearchID = new Guid("1575d03b-0b05-445b-a552-c07aae33e8ee"),
                ActionToTakeOnExecute = ClickedOnPrint
            });

            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Merge",
                DisplayLine2 = "Merge Documents",
                StringsToMatch = new string[] { "merge" },
                UniqueSearchID = new Guid("91a1d703-0233-499c-a588-2d44403a9bad"),
                ActionToTakeOnExecute = ClickedOnMerge
            });

            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Display Units",
                DisplayLine2 = "Choose whether Studio is in °C or °F",
                StringsToMatch = new string[] { "units", "temperature", "degrees", "celsius", "centigrade", "fahrenheit" },
                UniqueSearchID = new Guid("4EF52854-C09A-4B34-A121-51A8CB726071"),
                ActionToTakeOnExecute = ClickedOnUnitsHint
            });

            // Reuses ClickedOnUnitsHint, so choosing this hint runs the same action as Display
            // Units; only the text, match words and GUID differ.
            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Number of Decimal Places",
                DisplayLine2 = "Choose whether Studio is displaying readings in 0 or 1 Decimal Place",
                StringsToMatch = new string[] { "decimal", "place", "point", "zero", "one" , "two" },
                UniqueSearchID = new Guid("8D7B3C0F-3A40-4F6E-A343-7E812A374529"),
                ActionToTakeOnExecute = ClickedOnUnitsHint
            });

            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Theme",
                DisplayLine2 = "Choose whether Studio uses a dark theme or a light theme",
                StringsToMatch = new string[] { "theme", "dark", "light", "screen", "colour", "color", "layout" },
                UniqueSearchID = new Guid("A294170C-9A57-4CA2-BA82-21E744DF0759"),
                ActionToTakeOnExecute = ClickedOnThemeHint
            });

            // Also runs ClickedOnUnitsHint, like the Display Units and decimal-place hints.
            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Date Format",
                DisplayLine2 = "Choose whether Studio displays dates as D-M-Y or M-D-Y",
                StringsToMatch = new string[] { "date", "format", "day", "month", "year", "UK", "US" },
                UniqueSearchID = new Guid("031F2ABE-8CF3-4DFC-AC62-05446414C230"),
                ActionToTakeOnExecute = ClickedOnUnitsHint
            });

            // A fourth hint that runs ClickedOnUnitsHint.
            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Time Format",
                DisplayLine2 = "Choose whether Studio displays time in the 24 hour click, or the 12 hour clock",
                StringsToMatch = new string[] { "time", "clock", "24", "12" , "twenty" , "four" , "twelve"},
                UniqueSearchID = new Guid("C1AF7DB3-FB40-472F-B162-B8EA4D729D66"),
                ActionToTakeOnExecute = ClickedOnUnitsHint
            });

            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Privacy",
                DisplayLine2 = "Privacy settings, analytics and checking for update",
                StringsToMatch = new string[] { "privacy", "analytics", "check", "update", "GDPR", "statement" },
                UniqueSearchID = new Guid("C1F8311D-620C-46C1-88EC-CECF94A929D6"),
                ActionToTakeOnExecute = ClickedOnPrivacyHint
            });

            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Contact Us",
                DisplayLine2 = "Details of how to contact us for more help",
                StringsToMatch = new string[] { "contact", "torlanor", "alrivia", "help", "person", "problem" },
                UniqueSearchID = new Guid("8286AE3C-E09F-4BC2-A498-4F94760EEEA1"),
                ActionToTakeOnExecute = ClickedOnContactUsHint
            });

            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Autosave",
                DisplayLine2 = "Configure how often Studio auto-saves the document",
                StringsToMatch = new string[] { "autosave", "backup", "just", "safety" },
                UniqueSearchID = new Guid("4D7566B6-9AEB-4841-B7EB-F985B6A711FA"),
                ActionToTakeOnExecute = ClickedOnAutoSaveHint
            });

            ctl.Add(new StudioSearchPlaceToHint()
            {
                DisplayLine1 = "Open Saved Data",
                DisplayLine2 = "Opens a file from the filesystem.",
                StringsToMatch = new string[] { "open" },
                UniqueSearchID = new Guid("6d18212b-2007-4be1-a6c9-b136d1391ee8"),
                ActionToTakeOnExecute = ClickedOnOpenFile
            });

            // The screen-share hint exists only in developer builds; other build types never see
            // it.
            if ( buildType == BuildType.DeveloperBuild) { 

                ctl.Add(new StudioSearchPlaceToHint()
                {
                    DisplayLine1 = "Share your screen",
                    DisplayLine2 = "Share your screen with TORLANOR Technical Support.",
                    StringsToMatch = new string[] { "screen", "share", "teamviewer" },
                    UniqueSearchID = new Guid("f12f0794-1062-4f1c-989e-634026c2b8d4"),
                    ActionToTakeOnExecute = ClickedOnScreenShare
                });
            }

            // Checked once, when the list is built: attaching a debugger later adds nothing until
            // the list is rebuilt.
            if (Debugger.IsAttached)
            {
                ctl.Add(new StudioSearchPlaceToHint()
                {
                    DisplayLine1 = "All Hints",
                    DisplayLine2 = "Shows all the Hints",
                    StringsToMatch = new string[] { "allhints" },
                    UniqueSearchID = new Guid("D2A8CBFA-8BC5-45DF-85F6-D25F56A43E62"),
                    ActionToTakeOnExecute = ClickedOnShowAllHints
                });
            }

            return ctl;
        }

        /// <summary>
        /// Goes through the same handler as the form's merge control, with the form as the sender.
        /// </summary>
        void ClickedOnMerge()
        {
            theForm.MergeFiles_Click(this.theForm, new EventArgs());
        }

        /// <summary>
        /// Passes the active document's GUID twice, along with the form's focused control. It needs
        /// activeDocument to be set; a null one throws here.
        /// </summary>
        void ClickedOnPrint()
        {
            theForm_PrintClickOccurred(this, new ButtonClickEventArgs(activeDocument.DocumentGuid, true, activeDocument.DocumentGuid, this.theForm.ActiveControl));
        }

        void ClickedOnDeviceSupport()
        {
            // Opens the options dialog directly at the page identified by this fixed GUID instead
            // of at its first page.
            OpenOptionsPageAt(new Guid("{232D147D-6F2F-48fb-9545-B0D1E1DB6D53}"));
        }

        void ClickedOnOptionsHint()
        {
            // Takes the same path as the Options button, with the Controller as the sender.
            this.theForm_OptionsClicked(this, new EventArgs());
        }

        /// <summary>
        /// Runs when the user picks a hint. Telemetry is recorded first, so it is logged even if
        /// the hint's action later throws.
        /// </summary>
        public void ExecuteHint(SearchToPlaceHint obj, string searchTerm)
        {

            _telemetryClient.TrackEvent("Executing hint ", new Dictionary<string, string> {
                { "UniqueID", obj.UniqueSearchID.ToString() },
                { "Display Line 1", obj.DisplayLine1 },
                { "Search Term", searchTerm}
            });

            // A hint carrying the Studio tag runs its callback and returns. If the tag matches but
            // the object is not a StudioSearchPlaceToHint, control falls through to the add-in
            // loop.
            if (obj.ExtensionID == StudioSearchPlaceToHint.SearchPlaceToHintIsStudio)
            {
                if (obj is StudioSearchPlaceToHint StudioHint)
                {
                    // There is no null check, so a Studio hint whose action was never assigned
                    // throws here.
                    StudioHint.ActionToTakeOnExecute();
                    return;
                }
            }

            // Every add-in whose Id matches is called in list order, so duplicate Ids mean several
            // calls. If none match, nothing happens beyond the telemetry.
            foreach (var ext in listOfAddIns)
            {
                if (ext.Id == obj.ExtensionID)
                {
                    // Wait blocks the calling thread until the add-in finishes, and a failure in
                    // the task comes back wrapped in an AggregateException.
                    ext.ExecuteSearchHintAsync(obj.UniqueSearchID).Wait();
                }
            }
        }

        /// <summary>
        /// A hint that belongs to Studio itself: it carries a callback instead of being sent to an
        /// add-in.
        /// </summary>
        private class StudioSearchPlaceToHint : SearchToPlaceHint
        {
            public StudioSearchPlaceToHint()
            {
                // Tags the hint so ExecuteHint sends it to its own callback instead of searching
                // the add-ins.
                base.ExtensionID = SearchPlaceToHintIsStudio;
            }

            /// <summary>
            /// The shared tag value that ExecuteHint compares against ExtensionID.
            /// </summary>
            public static Guid SearchPlaceToHintIsStudio = new Guid("FE2318B7-EBE9-4FCD-B73A-FC883636174F");

            private Action _actionToTakeOnExecute;

            public Action ActionToTakeOnExecute
            {
                get { return _actionToTakeOnExecute; }
                set
                {
                    // Assigning the same delegate instance again is ignored, so no change
                    // notification is raised.
                    if (ReferenceEquals(_actionToTakeOnExecute, value))
                    {
                        return;
                    }

                    _actionToTakeOnExecute = value;

                    // Raised only when the stored delegate reference has actually changed.
                    this.OnPropertyChanged("ActionToTakeOnExecute");
                }
            }
        }

        /// <summary>
        /// Delegate signatures for probe events: a new reading, alarm-limit transitions, a probe
        /// being added or removed, and updated probe settings.
        /// </summary>
        private delegate void NewReadingDelegate(int probeID, decimal reading, DateTime time);
        private delegate void NewAlarmDelegate(int probeID, bool enteredHighLimit, bool enteredLowLimit, bool leftHighLimit, bool leftLowLimit);
        private delegate void ProbeAddedDelegate(int probeID);
        private delegate void ProbeRemovedDelegate(int probeID);
        private delegate void UpdateProbeInfoDelegate(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset);
        /// <summary>
        /// Its parameters match UpdateProbeInfoDelegate, but as a separate delegate type it cannot
        /// be assigned to or from that one without conversion.
        /// </summary>
        private delegate void UpdateProbeInfoDelegate2(int probeID, string probeName, decimal highLimit, decimal lowLimit, decimal offset);

        /// <summary>
        /// Per-probe-type data kept in memory. It owns its image stream, so it must be disposed
        /// when it is dropped from the cache.
        /// </summary>
        public sealed class cachedProbeTypeInformation : IDisposable
        {
            #region Properties
            public string name { get; set; }

            public int numberOfDecimalPlaces { get; set; }

            public MemoryStream probeImage { get; private set; }

            public bool mayAlterTrim { get; set; }

            public bool mayAlterLimits { get; set; }
            /// <summary>
            /// The constructor does not set this, so it stays false unless it is assigned
            /// afterwards.
            /// </summary>
            public bool isGuaranteedSimultaneous { get; set; }

            public bool mayAlterName { get; set; }

            #endregion
            #region Constructor

            internal cachedProbeTypeInformation(
                string name,
                int numberOfDecimalPlaces,
                MemoryStream imageStream, bool mayAlterTrim, bool mayAlterLimits, bool mayAlterName)
            {
                this.name = name;
                this.numberOfDecimalPlaces = numberOfDecimalPlaces;
                // ToArray copies the whole buffer whatever the stream's Position, so the cache
                // owns its own copy and the caller keeps and disposes the original. A null
                // imageStream throws here.
                this.probeImage = new MemoryStream(imageStream.ToArray());
                this.mayAlterLimits = mayAlterLimits;
                this.mayAlterTrim = mayAlterTrim;
                this.mayAlterName = mayAlterName;

            }

            #endregion

            public void Dispose()
            {
                // The null-conditional call keeps Dispose from throwing if the stream was never
                // assigned.
                probeImage?.Dispose();
            }

        }

        /// <summary>
        /// Cached state for one connected probe, keyed by serial number and probe type. It starts
        /// as connected with no limits, no reading and an empty name.
        /// </summary>
        public class cachedProbeInformation
        {
            #region Constructor
            internal cachedProbeInformation(string serialNumber, DateTime time, int probeTypeID, ProbeTypeClass classOfProbeType)
            {
                this.SerialNumber = serialNumber;
                this.time = time;
                this.probeTypeID = probeTypeID;
                this.ClassOfProbeType = classOfProbeType;

                Name = string.Empty;
                // -6666.66 is the sentinel used for "not set" in both limits and in LastReading,
                // so any code reading these values must check for it before using them as real
                // temperatures.
                HighLimit = -6666.66M;
                LowLimit = -6666.66M;
                trim = 0.0M;
                // A probe is assumed connected when its cache entry is created.
                IsConnected = true;
                LastReading = -6666.66M; // to indicate no reading for now
                LastReadingTime = DateTime.MinValue; // to indicate no time for the reading.
                // Both limits start enabled even though they still hold the sentinel value.
                HighLimitDisabled = false;
                LowLimitDisabled = false;
            }
            #endregion

            #region Properties
            public bool IsConnected { get; set; }

            public string Name { get; set; }

            public decimal HighLimit { get; set; }

            public decimal LowLimit { get; set; }

            public string SerialNumber { get; set; }

            public DateTime time { get; set; }

            public DateTime LastReadingTime { get; set; }

            public decimal LastReading { get; set; }

            public int probeTypeID { get; set; }

            public ProbeTypeClass ClassOfProbeType { get; set; }

            public decimal trim { get; set; }

            public bool HighLimitDisabled { get; set; }

            public bool LowLimitDisabled { get; set; }
            #endregion
        }
    }
}
