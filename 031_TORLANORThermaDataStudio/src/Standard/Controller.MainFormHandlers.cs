using MSDataViewer.AddInViews.Standard;
using TORLANOR.ThermaDataStudio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Diagnostics;
using TORLANOR.ThermaDataStudio.Extension;
using System.Collections.Concurrent;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using System.Runtime.InteropServices;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.Resources;
using Microsoft.Extensions.Logging.Abstractions;
using System.Data.SQLite;
using System.Threading.Standard;
using UnitsEnum = TORLANOR.ThermaDataStudio.Extension.Handlers.TemperatureDisplayUnit;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public partial class Controller
    {
        /// <summary>
        /// Handle Restoring Data
        /// </summary>
        private void RestoreData(IEnumerable<string> autosaveFiles, ref bool OpenBlank)
        {
            //Ask User if they wish to restore data 
            int result =
                formFactory.ShowTaskDialog(theForm.Handle, EmbeddedStrings.LastAutosave,
                        EmbeddedStrings.MainForm_Load,
                        EmbeddedStrings.RestoreSessionTabTitle + "\n" + EmbeddedStrings.RestoreSessionString + "|" + "Discard recovered data" + "\n" + EmbeddedStrings.StartNewSessionString,
                        ShowMBIcon.Exclamation);

            switch (result)
            {
                // Result 0 is the first task-dialog button, restore. Each autosave file is
                // reopened with the flag true, and OpenBlank is cleared so that no empty document
                // is created.
                case 0:
                    //Yes Restore and remove from files system
                    foreach (string autosaveFileName in autosaveFiles)
                    {
                        OpenFile(autosaveFileName, true);
                    }

                    OpenBlank = false;
                    break;
                // Result 1 discards the data. Every file in AutosaveDirectory is deleted, not only
                // the autosaveFiles passed in.
                case 1:
                    try
                    {
                        //No - Discard the data and remove from file system
                        foreach (string file in Directory.GetFiles(AutosaveDirectory))
                        {
                            // A file that cannot be deleted is logged and skipped, so one locked
                            // file does not stop the others being deleted. The outer catch covers
                            // a missing or unreadable directory.
                            try
                            {
                                File.Delete(file);
                            }
                            catch (Exception ex)
                            {
                                ErrorHandler.LogException(ex, false, "RestoreData1");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorHandler.LogException(ex, false, "RestoreData2");
                    }
                    OpenBlank = true;
                    break;
                // Any other dialog result opens a blank document and leaves the autosave files in
                // place.
                default:
                    OpenBlank = true;
                    break;
            }
        }

        /// <summary>
        /// Clears All Files in the auotsave directory
        /// </summary>
        private static void ClearAutosaveDirectory()
        {
            // Unlike RestoreData, any failure here is not caught and passes to the caller, so a
            // locked file stops deleting the files after it.
            foreach (string file in Directory.GetFiles(AutosaveDirectory))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Removes the autosave file associated with the current Document.
        /// </summary>
        private static void RemoveAutosaveFile(Document document)
        {
            string currentAutoSaveFileName = document.AutosaveFileName;
            if (File.Exists(currentAutoSaveFileName))
                File.Delete(currentAutoSaveFileName);
            // Cleared even if the file was already gone, so a later call does not try to delete a
            // stale path.
            document.AutosaveFileName = string.Empty;
        }

        /// <summary>
        /// Launches the Help documentation in the application's dedicated window.
        /// </summary>
        private void theForm_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            LaunchHelp(theForm.Handle, listOfAddIns, formFactory);
        }

        /// <summary>
        /// Shows the help documentation built from the supplied extensions as a dialog.
        /// </summary>
        public void LaunchHelp(IntPtr parent, List<IStudioExtension> listOfAddins, IFormFactory ff)
        {
            ff.ShowBuildingHelpAsDialog(parent, _platformExtensions.GenerateHelp, listOfAddins);
        }

        /// <summary>
        /// Return the string between the last two "." of the file name
        /// </summary>
        private static string GetLanguageExtension(string file)
        {
            // For example, "Help.de.chm" becomes "Help.de", then ".de", then "de". A name with
            // only one dot gives an empty string.
            return Path.GetExtension(Path.GetFileNameWithoutExtension(file)).Replace(".", string.Empty);
        }

        /// <summary>
        /// Flag indicating whether the file is for a specific cuulture.
        /// </summary>
        private static bool IsLanguageExtension(string file)
        {
            string fileNameWOExt = Path.GetFileNameWithoutExtension(file);
            if (string.IsNullOrEmpty(fileNameWOExt))
                return false;

            // True when a dot is still left after the last extension is removed, as in
            // "Help.de.chm". "Help.chm" gives false.
            return (fileNameWOExt.IndexOfAny(new[] { '.' }) >= 0);
        }

        /// <summary>
        /// Return the filename from the full path
        /// </summary>
        private static string GetFileNameWithoutLanguage(string file)
        {
            // Removes two extensions: "Help.de.chm" becomes "Help". A name with no language part
            // loses its only extension.
            return Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(file));
        }

        /// <summary>
        /// Responsible for displaying the Options Form.
        /// </summary>
        private void theForm_OptionsClicked(object sender, EventArgs e)
        {
            formFactory.ShowOptionsFormAsDialog(theForm.Handle, ListOfAddIns, GetExtensionsFromUpdate(), UpdateUnitsFromMainForm, displayFormat, is2DPCapable, applicationSettings, null, _targetAudience, Configuration);
        }

        /// <summary>
        /// Maps a Studio Temperature Units status to a Datastudio Units.
        /// </summary>
        private UnitsType MakeStudioUnits(UnitsEnum value)
        {
            switch (value)
            {
                // The default label sits on the Celsius case, so any unlisted enum value maps to
                // C.
                default:
                case UnitsEnum.Celsius:
                    return UnitsType.C;
                case UnitsEnum.Fahrenheit:
                    return UnitsType.F;
                case UnitsEnum.Kelvin:
                    return UnitsType.K;
            }
        }

        /// <summary>
        /// Called to work out if any connected probe is of the right type to enable 2DP reading.
        /// </summary>
        private bool is2DPCapable()
        {
            bool found2DP = false;
            foreach (KeyValuePair<int, cachedProbeTypeInformation> pt in MapProbeTypeIdToDetails)
            {
                // True as soon as any cached probe type has more than one decimal place. An empty
                // map gives false.
                if (pt.Value.numberOfDecimalPlaces > 1) found2DP = true;
            }

            return found2DP;
        }

        /// <summary>
        /// Updates the status of the autosave mode attribute.
        /// </summary>
        private void UpdateAutosave(bool autoSaveEnabled, int autoSaveRate)
        {
            _autosaveModeEnabled = autoSaveEnabled;
            _autosaveRate = autoSaveRate;
        }

        /// <summary>
        /// Evaluates and assigns the highlight colour for display.
        /// </summary>
        private Color GetColorForDocument()
        {
            //attempt to distribute colours evenly
            //this is based on performing a histogram on the colour array
            //and selecting among the least used colours in the
            //colour array.
            Color color;

            // The first document always gets colour 0, which also counts toward the histogram.
            // Later documents pick among the least used colours.
            if (listOfOpenDocuments.Count == 0)
            {
                //first document always has same color cause that's treated as the "active document" - this is this way for historical reasons.
                documentHighlightColorsUsage[0]++;
                color = documentHighlightColors[0];
                return color;
            }
            //make histogram 
            List<int> candidateForMinIndex = new List<int>();
            int min = documentHighlightColorsUsage.Min();
            // The loop assumes documentHighlightColorsUsage has at least 10 entries and that
            // documentHighlightColors is in the same order.
            for (int i = 0; i < 10; i++)
            {
                if (documentHighlightColorsUsage[i] == min)
                {
                    candidateForMinIndex.Add(i);
                }
            }

            //select a random element of candidates
            Random rnd = new Random();
            // Picks at random among the tied least-used entries. For example, usage {2,1,1,2,...}
            // gives candidates 1 and 2, and each is chosen with equal chance. Next(0, n) never
            // returns n, and min always has at least one match, so the index stays in range.
            int minIndex = rnd.Next(0, candidateForMinIndex.Count);

            //count actual color index usage
            int indexToColor = candidateForMinIndex[minIndex];
            documentHighlightColorsUsage[indexToColor]++;
            color = documentHighlightColors[candidateForMinIndex[minIndex]];
            return color;
        }

        /// <summary>
        /// Update to the Units From the Main Form.
        /// </summary>
        internal void UpdateUnits()
        {
            foreach (IStudioExtension extension in listOfAddIns)
            {
                _platformExtensions.UpdateApplicationWideDisplayFormatChanged(extension, displayFormat.DecimalPlaces,
                    ToNativeUnits(displayFormat.UnitToDisplayTemperatureIn));
            }

            try
            {
                // Extensions are updated first. SetUnits and SetNumberOfDecimalPlaces may throw
                // for probes without a connection, and that failure is swallowed, so the document
                // may keep its old settings.
                if (activeDocument != null)
                {
                    activeDocument.SetUnits(ToNativeUnits(displayFormat.UnitToDisplayTemperatureIn), true);
                    activeDocument.SetNumberOfDecimalPlaces(displayFormat.DecimalPlaces, true);
                }
            }
            catch (Exception)
            {
                //Probes may or may not be linked to connections. Throws exception
            }
        }

        internal void UpdateToNoDP(int noDecimalPlaces)
        {
            (displayFormat as DisplayFormatBackedOnConfiguration).DecimalPlaces = noDecimalPlaces;
        }

        private UnitsType ToNativeUnits(UnitsEnum unitToDisplayTemperatureIn)
        {
            switch (unitToDisplayTemperatureIn)
            {
                default:
                case UnitsEnum.Celsius:
                    return UnitsType.C;
                case UnitsEnum.Fahrenheit:
                    return UnitsType.F;
                case UnitsEnum.Kelvin:
                    return UnitsType.K;
            }
        }

        /// <summary>
        /// Maps Units to 2019 external interface
        /// </summary>
        private TemperatureDisplayUnit MapTo2019Units(UnitsType units)
        {
            switch (units)
            {
                // Default, Deg, Degh and any unknown value all map to Celsius.
                default:
                case UnitsType.Default:
                case UnitsType.C:
                    return TemperatureDisplayUnit.Celsius;
                case UnitsType.F:
                    return TemperatureDisplayUnit.Fahrenheit;
                case UnitsType.K:
                    return TemperatureDisplayUnit.Kelvin;
                case UnitsType.Deg:
                    return TemperatureDisplayUnit.Celsius;
                case UnitsType.Degh:
                    return TemperatureDisplayUnit.Celsius;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Handlemethod for the SaveDocument option.
        /// </summary>
        private void theForm_SaveDocumentClicked(object sender, SaveDocumentEventArgs e)
        {
            Document doc = null;
            // Only the document the display framework reports as active is saved. If its Guid is
            // not in the list, the click does nothing.
            if(listOfOpenDocuments.TryGetValue(DisplayFramework.ActiveDocument, out doc))
            {
                if (e.SaveAs)
                    SaveAsDocument(doc, e.Overwrite, false);
                else
                    SaveDocument(doc, e.Overwrite, false);
            }
        }

        /// <summary>
        /// Get Flag for Whether Analytics are Enabled.
        /// </summary>
        public static bool AnalyticsEnabled
        {
            // Missing configuration values default to true.
            get => Configuration.GetValue("Application:AnalyticsEnabled", true);
            set => Configuration.SetValue("Application:AnalyticsEnabled", value);
        }

        /// <summary>
        /// Get Flag for Whether Auto Update is Enabled
        /// </summary>
        public static bool AutoUpdateEnabled
        {
            get => Configuration.GetValue("Application:AutoUpdateEnabled", true);
            set => Configuration.SetValue("Application:AutoUpdateEnabled", value);
        }

        /// <summary>
        /// Handlemethod for the ChildForm Closing Window.
        /// </summary>
        private void TheForm_MdiChildClosing(object sender, CancelEventArgs e)
        {
            try
            {
                var currentMDIChild = sender as ISupportPluggingIntoMainForm;
                if (currentMDIChild == null) return;

                //If the document associated with the current child form
                //has already been removed, we can just exit the close handler so
                //that the document can close.
                bool stillPresentOnForm = false;
                foreach (ISupportPluggingIntoMainForm mdiChild in theForm.MdiChildren)
                {
                    if (mdiChild != null)
                    {
                        // Another child form with the same DocumentID but a different ControlID
                        // means the document still has a view open, so this close only drops one
                        // view and leaves the document in place.
                        if (mdiChild.DocumentID == currentMDIChild.DocumentID && mdiChild.ControlID != currentMDIChild.ControlID)
                        {
                            stillPresentOnForm = true;
                        }
                    }
                }

                if (stillPresentOnForm)
                {
                    return;
                }

                // Cancel takes the value CloseDocument returns, so true keeps the child open and
                // false lets it close.
                e.Cancel = CloseDocument(currentMDIChild.DocumentID);
            }
            finally
            {
                //Always refresh the state of the New button
                UpdateNewButtonState();
            }
        }

        /// <summary>
        /// Requests that the document identified by the supplied document id closes
        /// in response to an event that was generated from the inherent close handlers
        /// within data studio.
        /// </summary>
        private bool CloseDocument(Guid documentID)
        {
            Document docToClose = null;
            if (listOfOpenDocuments.TryGetValue(documentID, out docToClose))
            {
                if (docToClose.IsDirty)
                {
                    //Signal Document Needs Saving
                    if (theForm != null)
                    {
                        try
                        {
                            // A dirty document is asked about on the UI thread through Invoke, and
                            // the result of the prompt is returned: true cancels the close, false
                            // removes the document first. If Invoke throws, the close is allowed.
                            bool cancelClose = (bool)theForm.Invoke(new Func<Document, bool>(RemoveDocument), new object[] { docToClose });
                            if (!cancelClose)
                                RemoveDocument(docToClose.DocumentGuid);
                            return cancelClose;

                        }
                        catch
                        {
                            return false;
                        }
                    }
                    else RemoveDocument(docToClose);
                }

                // Reached only for clean documents or when there is no form. Removal goes through
                // the Guid overload, which does nothing if the document has already been removed.
                RemoveDocument(docToClose.DocumentGuid);
                return false;

            }

            return false;
        }

        /// <summary>
        /// Helper method to Remove a supplied Document from the List of Open Documents.
        /// </summary>
        private bool RemoveDocument(Document document)
        {
            bool fReturn = false;

            int result = formFactory.ShowTaskDialog(theForm.Handle,
                                            EmbeddedStrings.ApplicationName + " has unsaved changes in the document " + document.FileNameTitleString + ". " +
                                            "What action do you wish to take with this data?.",
                                            EmbeddedStrings.ApplicationName,
                                            "Save" + "\n" + "Save the data." + "|" + "Don't Save" + "\n" + "Discard the unsaved data.",
                                            ShowMBIcon.Exclamation);

            switch (result)
            {
                //SAVE
                case 0:
                    // SaveDocument returns true on success, so a successful save gives false here
                    // and the close goes ahead. A failed save keeps the window open.
                    fReturn = !SaveDocument(document, false, true);
                    break;
                //DONT SAVE
                case 1:
                    // Removes the document before the form closes, so the later MdiChildClosing
                    // for the same child finds nothing in listOfOpenDocuments and returns false.
                    RemoveDocument(document.DocumentGuid);
                    fReturn = false; //allow the main form to close if this is the only active document
                    break;
                default:
                    // Any other dialog result, such as the dialog being dismissed, cancels the
                    // close.
                    fReturn = true; //do not allow the main form to close if this is the only active document
                    break;
            }
            return fReturn;
        }

        /// <summary>
        /// Helper method to Remove a Document from the List of Open Documents.
        /// </summary>
        private void RemoveDocument(Guid documentGuid)
        {
            Document document = null;
            // TryRemove makes this run at most once per Guid, so calls from the Close triggered
            // below and from the close handler cannot both do the cleanup.
            if (listOfOpenDocuments.TryRemove(documentGuid, out document))
            {
                foreach (ISupportPluggingIntoMainForm childForm in theForm.MdiChildren)
                {
                    if (childForm != null)
                    {
                        try
                        {
                            // The handler is detached while the child is closed so that Close does
                            // not re-enter TheForm_MdiChildClosing for a document already taken
                            // out of the list. finally re-attaches it even if Close throws.
                            theForm.MdiChildClosing -= TheForm_MdiChildClosing;
                            if (childForm.DocumentID == documentGuid)
                                childForm.Close();
                        }
                        finally
                        {
                            theForm.MdiChildClosing += TheForm_MdiChildClosing;
                        }
                    }
                }

                //Decrement the count by one because this document that used a given colour is now gone.
                documentHighlightColorsUsage[documentHighlightColors.IndexOf(document.Colour)]--;

                //Detach the handler to the event Probe Updated
                document.ProbeUpdated -= document_ProbeUpdated;

                //Remove Document from the Memory Stream 
                document.Dispose();
                // Yields the time slice, then waits 100 ms after Dispose before focus moves and
                // the extensions are notified.
                Thread.Sleep(0);
                Thread.Sleep(100);

                //Change Focus to another Document
                if (listOfOpenDocuments.Count > 0)
                    activeDocument = listOfOpenDocuments.First().Value;
                else
                    activeDocument = null;

                if (activeDocument != null)
                    theForm.ActiveDocument = activeDocument.DocumentGuid;
                else
                    theForm.ActiveDocument = Guid.Empty;

                // The data viewer host and every add-in are told about the removal before the
                // autosave file is deleted.
                GetDataViewerExtensionHost()?.SignalDocumentRemoved(documentGuid);

                foreach (IStudioExtension extension in listOfAddIns)
                {
                    _platformExtensions.NotifyDocumentRemoved(extension, documentGuid);
                }

                //Remove Autosave File
                RemoveAutosaveFile(document);

                // The close handler, which refreshes the New button, is detached above and under
                // mono a document has no child window: refresh it here.
                UpdateNewButtonState();
            }
        }

        /// <summary>
        /// Handler method for the TheFormNewClicked Event.
        /// </summary>
        private void TheFormNewClicked(object sender, EventArgs e)
        {
            NewDocument();
        }

        /// <summary>
        /// Handler method for the TheFormOpenDocumentClicked Event.
        /// </summary>
        private void TheFormOpenDocumentClicked(object sender, OpenDocumentEventArgs e)
        {
            OpenFile(e.FileName, false);
        }

        /// <summary>
        /// Makes Document Writable i.e. Live
        /// </summary>
        private void MakeDocumentWriteable(Document document, bool isFirstDocument)
        {
            document.IsReadOnly = false;//Make this document live
            
            cachedProbeTypeInformation cachedInformation;

            // Every cached probe type is added to the new document, and the id the document
            // returns is recorded against the document's Guid. TryAdd leaves an existing mapping
            // unchanged. The indexer throws if the details cache has no entry for the key.
            foreach (KeyValuePair<int, ConcurrentDictionary<Guid, int>> probeType in mapOurProbeTypeIDToDocumentsProbeTypeID)
            {
                cachedInformation = null;
                cachedInformation = MapProbeTypeIdToDetails[probeType.Key];
                probeType.Value.TryAdd(document.DocumentGuid, //int probeTypeID, string name, int numberOfDecimalPlaces, Image probeImage, bool mayAlterTrim, bool mayAlterLimits, bool isGuaranteedSimultaneous, bool mayAlterName)
                            document.AddNewProbeType(name: cachedInformation.name,
                                                        numberOfDecimalPlaces: cachedInformation.numberOfDecimalPlaces,
                                                        probeImage: cachedInformation.probeImage,
                                                        mayAlterTrim: cachedInformation.mayAlterTrim,
                                                        mayAlterLimits: cachedInformation.mayAlterLimits,
                                                        isGuaranteedSimultaneous: cachedInformation.isGuaranteedSimultaneous,
                                                        mayAlterName: cachedInformation.mayAlterName).Value);
            }

            foreach (KeyValuePair<int, ConcurrentDictionary<Guid, int>> probe in mapOurProbeIDToDocumentsProbeID)
            {
                //don't clone probes that are offline.
                cachedProbeInformation probeDetails = MapProbeIdToDetails[probe.Key];

                // Only connected probes are cloned. Their probe type has to be added by the loop
                // above first, because the lookup by document Guid would throw otherwise.
                if (probeDetails.IsConnected)
                {
                    probe.Value.TryAdd(document.DocumentGuid, //int probeTypeID, string name, string serialNumber, int strength, ProbeType probeType, float probeTemperature
                                document.AddNewProbe(name: string.IsNullOrEmpty(probeDetails.Name) ? probeDetails.SerialNumber : probeDetails.Name,
                                                        serialNumber: probeDetails.SerialNumber,
                                                        probeType: document.RequestProbeTypeInformation(mapOurProbeTypeIDToDocumentsProbeTypeID[probeDetails.probeTypeID][document.DocumentGuid]),
                                                        probeTemperature: probeDetails.LastReading,
                                                        probeTemperatureLastUpdated: probeDetails.LastReadingTime,
                                                        highLimit: probeDetails.HighLimit,
                                                        lowLimit: probeDetails.LowLimit,
                                                        trimTemperature: probeDetails.trim,
                                                        lastTrimTime: probeDetails.time,
                                                        probeClasssOfInstrument: probeDetails.ClassOfProbeType, 
                                                        simultaneousSample: true,
                                                        absoluteAlarm: false,
                                                        connectionStatus: true,
                                                        highlimitdisabled: probeDetails.HighLimitDisabled,
                                                        lowlimitdisabled: probeDetails.LowLimitDisabled).Value); //just make probes their ranges from their cached details any cached alarm statuses will be overriden when they are placed in as that is a function of whether it's sampling or not
                }
                else
                {
                    Trace.WriteLine("Not cloning" + probeDetails.SerialNumber + " as offline");
                }
            }
        }

        /// <summary>
        /// Hooks Entry into button clicks from Studio
        /// </summary>
        private void TheFormButtonClick(object sender, ButtonClickEventArgs e)
        {
            logger?.LogTrace("Clicked on button " + e.Value.ToString());

            // Unknown button ids are logged and ignored. A failure in the click handler is logged
            // rather than passed on.
            if (listOfButtons.TryGetValue(e.Value, out RibbonButton button) == false)
            {
                logger?.LogWarning("Clicked on button " + e.Value.ToString() + " that wasn't in the list of buttons");
                return;
            }

            try
            {
                button.CheckedState = e.IsChecked;

                button.OnOnClick(e);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Caught Exception clicking button" + e.Value.ToString());
            }
        }

        /// <summary>
        /// Listen for Property Changes in the Main Form.
        /// </summary>
        private void TheFormPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ActiveDocument":
                    foreach (IStudioExtension extension in ListOfAddIns)
                    {
                        _platformExtensions.NotifyDocumentActivated(extension, theForm.ActiveDocument, theForm.ActiveDocument, false);
                    }
                    break;
                case "ActiveControl":
                    ISupportPluggingIntoMainForm childForm = theForm.ActiveMdiChild;
                    if (childForm == null) return;

                    try
                    {
                        // Only a child whose Tag is a Guid is routed to the extension with that
                        // Id. If this block throws, the catch notifies using the raw Tag instead.
                        if (childForm.Tag is Guid)
                        {
                            Guid extID = (Guid)childForm.Tag;

                            //notify the dv as well if appropriate - low level framework.
                            GetDataViewerExtensionHost()?.SignalControlGotFocus(theForm.ActiveControl);

                            foreach (IStudioExtension extension in ListOfAddIns)
                            {
                                if (extension.Id == extID)
                                {
                                    _platformExtensions.NotifyControlGotFocusOccurred(extension, theForm.ActiveControl, theForm.ActiveDocument, true);
                                }
                            }
                        }
                    }
                    catch
                    {
                        GetDataViewerExtensionHost()?.SignalControlGotFocus(theForm.ActiveControl);
                        _platformExtensions.NotifyControlGotFocusOccurred(childForm.Tag, theForm.ActiveControl, theForm.ActiveDocument, true);
                    }

                    break;
            }
        }

        /// <summary>
        /// Helper method to Complete a Summary Form Request.
        /// </summary>
        private void RequestSummaryForActiveDocument(bool isNotLoadedDocument)
        {
            Guid extRequestID = Guid.Empty;
            Guid extLoadID = Guid.Empty;

            if (isNotLoadedDocument)
            {
                // The fixed Guids identify particular extensions and ribbon buttons. The request
                // button is chosen by whether active instruments are supported and whether the
                // add-in with LogExtID is loaded.
                Guid LogExtID = new Guid("12526790-c8ce-4276-9d64-2ed6fa21db32");
                bool bLogExist = false;

                foreach (IStudioExtension e in listOfAddIns)
                {
                    if (e.Id == LogExtID)
                    {
                        bLogExist = true;
                    }
                }

                if (_platformExtensions.SupportsActiveInstruments())
                {
                    if (bLogExist)
                        extRequestID = new Guid("{57ae8abd-926d-47a6-9cbf-de0361c7ba44}");
                    else
                        extRequestID = new Guid("{018774E6-AE32-45cd-906A-40679ACC6C17}");
                }
                else
                {
                    extRequestID = new Guid("{018774E6-AE32-45cd-906A-40679ACC6C17}");
                }
            }
            else
            {
                extRequestID = new Guid("{3C560A99-7D5D-4303-B2AD-AD376C18A4A0}");
                extLoadID = new Guid("52e2b761-90d8-4696-8869-c1fe47483988");
            }

            if (activeDocument != null)
            {
                RibbonButton button;
                // The button may be missing and stay null. It is still handed to the wrapper.
                listOfButtons.TryGetValue(extRequestID, out button);
                _platformExtensions.OnClickIfRibbonButtonWrapper(button, extRequestID, true, activeDocument.DocumentGuid, Guid.Empty);

                // A load button exists only for loaded documents. It is clicked directly and also
                // through the wrapper, so its click logic runs twice.
                if (extLoadID != Guid.Empty && listOfButtons.TryGetValue(extLoadID, out button))
                {
                    button.OnOnClick(new ButtonClickEventArgs(extLoadID, true, activeDocument.DocumentGuid, Guid.Empty));
                    _platformExtensions.OnClickIfRibbonButtonWrapper(button, extLoadID, true, activeDocument.DocumentGuid, Guid.Empty);
                }
            }
        }
        #endregion

        #region IMainFormCallBackArguments
        /// <summary>
        /// Called when a button state should be toggled.
        /// </summary>
        public void SignalButtonStateChange(Guid buttonID, bool newState, bool newVisible, bool isEnabled)
        {
            theForm.SignalButtonStateChange(buttonID, newState, newVisible, isEnabled);
        }

        /// <summary>
        /// Update the MDI Child Title
        /// </summary>
        public void UpdateMDIChildTitle(Guid controlID, string name)
        {
            theForm.UpdateMDIChildTitle(controlID, name);
        }

        /// <summary>
        /// Called from menu strip etc.
        /// </summary>
        public void RequestNewDocument()
        {
            // The write lock keeps concurrent requests from both seeing no live document and each
            // creating one. A new document is made only when every open document is read-only, or
            // none is open.
            using (RequestNewDocumentSingleEntryLock.AcquireWriteLock())
            {
                bool canMakeNew = false;
                foreach (KeyValuePair<Guid, Document> document in listOfOpenDocuments)
                {
                    if (!document.Value.IsReadOnly)
                    {
                        canMakeNew = true;
                        break;
                    }
                }

                if (!canMakeNew)
                {
                    NewDocument();
                }
            }
        }

        /// <summary>
        /// User Action to Close All Windows, provided by the Window menu
        /// </summary>
        public void CloseAllWindowsClicked(object sender, EventArgs e)
        {
            // Each Close raises MdiChildClosing, so dirty documents may prompt and cancel.
            // Extensions are notified whatever the outcome.
            foreach (ISupportPluggingIntoMainForm childForm in theForm.MdiChildren)
            {
                childForm.Close();
            }

            // Under mono a document has no window: those are closed as File > Close closes one.
            foreach (Guid documentID in listOfOpenDocuments.Keys)
            {
                if (!theForm.MdiChildren.Any(childForm => childForm.DocumentID == documentID))
                    CloseDocument(documentID);
            }

            foreach (IStudioExtension ext in listOfAddIns)
            {
                _platformExtensions.NotifyCloseAllWindows(ext);
            }
        }

        public void ProbeDoubleClicked(Guid documentID, int probeID, int screenX, int screenY)
        {
            // Turns a document-local probe id back into the controller's probe key. Every
            // extension is signalled once for each key that matches.
            foreach (KeyValuePair<int, ConcurrentDictionary<Guid, int>> probeIdMap in mapOurProbeIDToDocumentsProbeID)
            {
                int value;

                if (probeIdMap.Value.TryGetValue(documentID, out value))
                {
                    if (value == probeID)
                    {
                        foreach (IStudioExtension ext in ListOfAddIns)
                        {
                            _platformExtensions.SignalProbeDoubleClicked(ext, probeIdMap.Key, screenX, screenY);
                        }
                    }
                }
            }
        }

        public RecentSupportObject RecentSupportObject => rso;

        public ApplicationSettings ApplicationSettings => applicationSettings;

        public void UpdateSignalStrength(int probeID, int strength)
        {
            // Later values for the same probe overwrite earlier ones.
            signalStrength[probeID] = strength;
        }

        public void UpdateBatteryLevel(int probeID, int level)
        {
            batteryLevel[probeID] = level;
        }
        #endregion

        internal Document.GetAdditionalInformationReturnType
            GetAdditionalInformation(Guid documentID, int arg)
        {
            // Finds the controller probe key whose mapping for documentID equals arg. With no
            // match, the result is the type's default value.
            Document.GetAdditionalInformationReturnType result =
                (from o in (from o in mapOurProbeIDToDocumentsProbeID from o2 in o.Value select new { o, o2 }) where o.o2.Key==documentID && o.o2.Value == arg select GetControllerAdditionalInformationValues(o.o.Key))
                .FirstOrDefault();

            return result;
        }

        internal Document.WallValuesReturnType GetWallValues(Guid documentID, int arg)
        {

/// Query for the wall values of the first of our probe types mapped to the document's probe type id
    Document.WallValuesReturnType result = 
                (from o in (from o in mapOurProbeTypeIDToDocumentsProbeTypeID from o2 in o.Value select new{ o, o2 }) where o.o2.Key==documentID && o.o2.Value == arg
                 select GetControllerWallValues(o.o.Key))
                .FirstOrDefault(); 

            return result;
        }

    }
}
