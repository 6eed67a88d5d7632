/*
 * Adds a probe-map view to a host data-viewer application. It registers one primary button and
 * five buttons that act on individual map windows, tracks open documents and the map windows shown
 * for them, and keeps button state in step with focus, activation and lock changes. Documents are
 * kept by GUID in _mapOfDocuments, and map windows are kept by control ID in _mapOfWindows, with
 * each window tied to its document through its DocumentID. When a window unloads, its settings are
 * merged into the per-document settings, written back to the document under the add-in GUID, and
 * its cached background image is released. InitializeDataViewer2 has to run before any document or
 * button event, because every handler uses the _host and buttons it assigns.
 */
using System;
using System.AddIn;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using DevExpress.XtraEditors;
using TORLANOR.ThermaDataStudio.Help;
using Microsoft.Win32;
using MSDataViewer.AddInViews;
using ProbeMapAddIn.Properties;

namespace ProbeMapAddIn
{
    [AddIn("Probe Map Extension for ThermaData Studio",
           Description = "Probe Map Extension for ThermaData Studio",
           Publisher = "Contoso Devices Co",
           Version = "1.6.4.0")]
    public partial class ProbeMap : AddInBase<ButtonRequestObject>, IDisposable, IProvideHelp
    {
        /// <summary>
        /// Documents known to the add-in, keyed by document GUID. DocumentAdded fills it and
        /// DocumentRemoved empties it, and it is used to look up probes and to write settings back
        /// to a document.
        /// </summary>
        readonly ConcurrentDictionary<Guid, IMSDocument> _mapOfDocuments = new ConcurrentDictionary<Guid, IMSDocument>();
        /// <summary>
        /// Open map windows, keyed by control ID. Host event args carry that ID, so every button
        /// and print handler finds its window here and does nothing when the ID is absent.
        /// </summary>
        readonly ConcurrentDictionary<Guid, ProbeMapControl> _mapOfWindows = new ConcurrentDictionary<Guid, ProbeMapControl>();
        /// <summary>
        /// Key under which this add-in's settings are read from and written to each document.
        /// </summary>
        readonly Guid _addInGuid = new Guid("{D9924B31-EFAB-4364-9404-F69CD68165BE}");
        /// <summary>
        /// Window settings per document, keyed by document GUID. The unload handler merges closing
        /// windows into an entry, and the background-image methods read and update it.
        /// </summary>
        readonly ConcurrentDictionary<Guid, ProbeMapAddInSettings> _mapSettingsForDocuments = new ConcurrentDictionary<Guid, ProbeMapAddInSettings>();
        /// <summary>
        /// Decoded background images, keyed by control ID, so a window's Base64 image is decoded
        /// once until it is replaced or the window unloads.
        /// </summary>
        readonly ConcurrentDictionary<Guid, BitmapImage> _cacheBitmapImages = new ConcurrentDictionary<Guid, BitmapImage>();
        /// <summary>
        /// Streams behind the cached BitmapImages, keyed by control ID. They are held here so the
        /// unload handler can dispose them.
        /// </summary>
        readonly ConcurrentDictionary<Guid, MemoryStream> _cacheMemoryStream = new ConcurrentDictionary<Guid, MemoryStream>();


        IMSDataViewersHost _host;
        /// <summary>
        /// Limit on map windows per document. The Add button shows only below this count: with 3
        /// windows it is still visible, with 4 it is hidden.
        /// </summary>
        const int MaxNumberOfControls = 4;
        ButtonRequestObject _primaryButton;
        ButtonRequestObject _buttonSelectMap;
        ButtonRequestObject _buttonProbes;
        ButtonRequestObject _buttonLock;
        ButtonRequestObject _buttonAdd;
        ButtonRequestObject _buttonDelete;

        /// <summary>
        /// Document most recently reported active by the host. RecalculateButtons uses it to pick
        /// the window whose state drives the buttons. It stays Guid.Empty until the first
        /// activation.
        /// </summary>
        Guid _activeDocumentID = Guid.Empty;

        #region Implementation of IProvideHelp

        public string GetFAQHtmlSnippet(TargetAudience audience)
        {
            // No FAQ snippet is supplied for any audience.
            return string.Empty;
        }

        public int GetHelpWeighting(TargetAudience audience)
        {
            // The same weighting is returned whatever the audience.
            return 530;
        }

        public byte[] GetHelpPDF(TargetAudience audience)
        {
            // The specialist audience gets one help PDF resource, and every other audience gets
            // the other one.
            return audience == TargetAudience.TORLANOREmployeesSpecialist ? Resources.TORSAVIO_Help : Resources.TORLANOR_Help;
        }

        public override string UpdateCheckUrl => "http://www.updates.example/downloads/software/thermadatastudio/probemap.xml";

        #endregion

        #region AddInBase<ButtonRequestObject>

        /// <summary>
        /// Subscribes to the host's focus, activation and print events, then builds the six
        /// buttons, wires their Click handlers and registers them with the base class.
        /// </summary>
        public override void InitializeDataViewer2(IMSDataViewersHost host)
        {
            _host = host;
            _host.ControlGotFocus += Host_ControlGotFocus;
            _host.ControlLostFocus += Host_ControlLostFocus;
            _host.DocumentActivated += Host_DocumentActivated;
            _host.Print += Host_Print;
            _host.PrintPreview += Host_PrintPreview;
            // The initializer creates an empty tooltip stream. A few lines later the summary image
            // is saved into that same stream as PNG.
            _primaryButton = new ButtonRequestObject2(Resources.ProbeMapAddIn_map, new Guid("{B023BD3F-C39E-4d7a-A8BF-911E37192A37}"), Resources.ProbeMap, Resources.HomeViews, true)
            {
                ToolTipBodyImage = new MemoryStream(),
                ToolTipBodyText = "Shows readings visually in relation to where they were recorded.\n\n This allows the user to provide a photograph of the location and see where the readings are coming from.",
                ToolTipHeaderVisible = true,
                ToolTipHeaderText = "Probe Map"
            };

            _primaryButton.Click += _primaryButton_Click;
            Resources.ProbeMapAddIn_probemap_summary.Save(_primaryButton.ToolTipBodyImage, ImageFormat.Png);
            // The five secondary buttons are created hidden (last argument false). FocusChanged
            // makes them visible only while a control has focus.
            _buttonSelectMap = new ButtonRequestObject2(new Guid("{F6CB94C0-A3FF-4D86-BDE3-4DF3855D32B5}"), Resources.ProbeMapAddIn_ButtonSelectMap, false, true, true, "Select Map", Resources.ButtonAddLocation, false)
            {
                ToolTipHeaderText = "Select map",
                ToolTipBodyText = "Select probe map."
            };
            _buttonSelectMap.Click += _buttonSelectMap_Click;
            _buttonProbes = new ButtonRequestObject2(new Guid("{FBF8C91E-6591-4e10-96A0-19066E9AD2C0}"), Resources.ProbeMapAddIn_ButtonProbes, false, true, true, "Select Probes", Resources.ButtonAddLocation, false)
            {
                ToolTipHeaderText = "Select probes",
                ToolTipBodyText = "Select probes to be displayed on the map."
            };
            _buttonProbes.Click += _buttonProbes_Click;
            _buttonLock = new ButtonRequestObject2(new Guid("{2CDF93F1-6B90-4fa5-99CB-8F2DD55D7281}"), Resources.ProbeMapAddIn_ButtonLock, false, true, true, Resources.LockMap, Resources.ButtonAddLocation, false)
            {
                ToolTipHeaderText = "Lock the map",
                ToolTipBodyText = "Disable making changes to the map."
            };
            _buttonLock.Click += _buttonLock_Click;
            _buttonAdd = new ButtonRequestObject2(new Guid("{32124871-2B80-48f9-A48E-A28B1E7AFC7E}"), Resources.ProbeMapAddIn_ButtonAdd, false, true, true, Resources.AddOpenProbeMap, Resources.ButtonAddLocation, false)
            {
                ToolTipHeaderText = "Add new map",
                ToolTipBodyText = "Add new map in new window."
            };
            _buttonAdd.Click += _buttonAdd_Click;
            _buttonDelete = new ButtonRequestObject2(new Guid("{9E2CB09F-21D4-4f63-A1EC-9934C28A1382}"), Resources.ProbeMapAddIn_ButtonDelete, false, true, true, Resources.DeleteProbeMap, Resources.ButtonAddLocation, false)
            {
                ToolTipHeaderText = "Delete the map",
                ToolTipBodyText = "Delete the map and close the window."
            };
            _buttonDelete.Click += _buttonDelete_Click;
            AddButton(_primaryButton);
            AddButton(_buttonSelectMap);
            AddButton(_buttonProbes);
            AddButton(_buttonLock);
            AddButton(_buttonAdd);
            AddButton(_buttonDelete);
        }


        /// <summary>
        /// Asks for confirmation before deleting the map in the window named by the event. The
        /// default button is No, so pressing Enter keeps the map.
        /// </summary>
        void _buttonDelete_Click(object sender, ButtonStateChangedEventArgs e)
        {
            if (!_mapOfWindows.TryGetValue(e.ControlId, out var control))
            {
                return;
            }
            string name = control.ControlName;
            if (XtraMessageBox.Show(
                    Resources.Delete + Resources.FormTitle + Resources.SR____ + name,
                    Resources.FormTitle,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // The window is looked up again after the modal dialog because the entry may have
                // been removed while the dialog was open.
                if (_mapOfWindows.TryGetValue(e.ControlId, out control))
                {
                    // Clearing SaveOnClose makes ProbeMapControl_Unloaded drop this window's entry
                    // from the document settings instead of saving it.
                    control.Settings.SaveOnClose = false;
                    // Passes the control back to the host with its own control and document IDs
                    // and the flag argument false.
                    _host.ShowMDIChild(this, string.Empty, control, control.ControlID, false, control.DocumentID);
                }
                // The button is unchecked only after a Yes answer. A No leaves its checked state
                // as it was.
                _buttonDelete.IsChecked = false;
            }
        }

        IntPtr GetParentHandle()
        {
            return _host.GetHandle();
        }

        /// <summary>
        /// Copies each open window's current name, label, lock, size and saved labels into the
        /// document's saved window list. It then stores the serialized result in the current user's
        /// registry as defaults for new documents. Saved windows without an open control keep their
        /// stored values, and nothing is written when the document has no settings entry.
        /// </summary>
        void SaveDocumentSettingsAsDefault(Guid documentID)
        {
            if (_mapSettingsForDocuments.TryGetValue(documentID, out var settings))
            {
                foreach (var window in settings.ListOfWindows)
                {
                    if (_mapOfWindows.TryGetValue(window.ControlID, out var control))
                    {
                        //
                        // Update the settings and push them into the registry:
                        //
                        window.ControlName = control.Settings.ControlName;
                        window.DescriptionLabelsShown = control.Settings.DescriptionLabelsShown;
                        window.IsLocked = control.Settings.IsLocked;
                        window.WindowSize = control.Settings.WindowSize;
                        // The list is cleared first so the copy replaces the saved labels instead
                        // of adding duplicates to them.
                        window.SavedLabels.Clear();
                        foreach (var label in control.Settings.SavedLabels)
                        {
                            window.SavedLabels.Add(label);
                        }
                    }
                }
                // CreateSubKey opens the key or creates it. The null-conditional call skips the
                // write if no key object comes back.
                using (var key = Registry.CurrentUser.CreateSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Probe Map"))
                {
                    key?.SetValue("NewDocumentDefaults", settings.GetSettingsToSaveOutsideDocument(), RegistryValueKind.String);
                }
            }
        }

        /// <summary>
        /// Flips the lock on the window named by the event and swaps the tooltip so it describes
        /// what the next click will do. Unknown windows are ignored.
        /// </summary>
        void _buttonLock_Click(object sender, ButtonStateChangedEventArgs e)
        {
            if (_mapOfWindows.TryGetValue(e.ControlId, out var control))
            {
                control.Locked = !control.Locked;
                if (control.Locked)
                {
                    _buttonLock.ToolTipHeaderText = "Unlock the map";
                    _buttonLock.ToolTipBodyText = "Enable making changes to the map.";
                }
                else
                {
                    _buttonLock.ToolTipHeaderText = "Lock the map";
                    _buttonLock.ToolTipBodyText = "Disable making changes to the map.";
                }
            }
        }

        /// <summary>
        /// Opens map selection for the window. The button is unchecked in every case, so it acts as
        /// a one-shot command even when no window matched.
        /// </summary>
        void _buttonSelectMap_Click(object sender, ButtonStateChangedEventArgs e)
        {
            if (_mapOfWindows.TryGetValue(e.ControlId, out var control))
            {
                control.SelectMap();
            }
            _buttonSelectMap.IsChecked = false;
        }

        /// <summary>
        /// Same one-shot pattern as map selection, but it opens the probe chooser instead.
        /// </summary>
        void _buttonProbes_Click(object sender, ButtonStateChangedEventArgs e)
        {
            if (_mapOfWindows.TryGetValue(e.ControlId, out var control))
            {
                control.SelectProbesToShow();
            }
            _buttonProbes.IsChecked = false;
        }


        /// <summary>
        /// Linear search comparing serial numbers ordinally, so the match is case-sensitive. It
        /// returns the ID of the first matching probe, or -1 when the document is unknown or no
        /// probe matches. It is handed to the ProbeMapAddInSettings constructor together with
        /// GetSerialNumberFor.
        /// </summary>
        int GetProbeIDFor(Guid documentID, string sn)
        {
            if (_mapOfDocuments.TryGetValue(documentID, out var document))
            {
                foreach (var probe in document.RequestListOfProbes())
                {
                    if (string.Compare(probe.SerialNumber, sn, StringComparison.Ordinal) == 0)
                    {
                        return probe.iProbeID;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns an empty string when the document is not tracked.
        /// </summary>
        string GetSerialNumberFor(Guid documentID, int probeID)
        {
            if (_mapOfDocuments.TryGetValue(documentID, out var document))
            {
                return document.RequestProbeInformation(probeID).SerialNumber;
            }
            return string.Empty;
        }

        /// <summary>
        /// TryAdd stops a document that is added twice from being subscribed twice. The primary
        /// button is enabled and its tooltip restored in every case, which undoes the disabled text
        /// DocumentRemoved sets when the last document goes.
        /// </summary>
        public override void DocumentAdded(IMSDocument document)
        {
            if (_mapOfDocuments.TryAdd(document.DocumentGuid, document))
            {
                document.AlarmOccured += Document_AlarmOccured;
                document.ListChanged += Document_ListChanged;
                document.NewReadingOccured += Document_NewReadingOccured;
                document.ProbeAdded += Document_ProbeAdded;
                document.ProbeRemoved += Document_ProbeRemoved;
                document.ProbeUpdated += Document_ProbeUpdated;
                document.ReloadDataViewer += Document_ReloadDataViewer;
                document.UpdateDisplayFormat += Document_UpdateDisplayFormat;
            }
            _primaryButton.Enabled = true;
            // A new stream is built on each call because DocumentRemoved may have replaced the
            // tooltip image with an empty one.
            MemoryStream mso = new MemoryStream();
            Resources.ProbeMapAddIn_probemap_summary.Save(mso, ImageFormat.Png);
            _primaryButton.ToolTipBodyImage = mso;
            _primaryButton.ToolTipBodyText = "Shows readings visually in relation to where they were recorded.\n\n This allows the user to provide a photograph of the location and see where the readings are coming from.";
            _primaryButton.ToolTipHeaderVisible = true;
            _primaryButton.ToolTipHeaderText = "Probe Map";
        }

        /// <summary>
        /// Only a document that was actually tracked is unsubscribed. Removing the last one
        /// disables the primary button and swaps its tooltip to explain why it is disabled.
        /// </summary>
        public override void DocumentRemoved(Guid documentID)
        {
            if (_mapOfDocuments.TryRemove(documentID, out IMSDocument document))
            {
                if (_mapOfDocuments.Count == 0)
                {
                    _primaryButton.Enabled = false;
                    _primaryButton.ToolTipBodyImage = new MemoryStream();
                    _primaryButton.ToolTipBodyText = "This command is disabled because there are no documents to provide an probe map view upon.\r\n\r\nIf you wish to create a new document, click the NEW button.";
                    _primaryButton.ToolTipHeaderText = "Instantaneous Summary";
                    _primaryButton.ToolTipHeaderVisible = false;
                }
                else
                {
                    _primaryButton.Enabled = true;
                }


                document.AlarmOccured -= Document_AlarmOccured;
                document.ListChanged -= Document_ListChanged;
                document.NewReadingOccured -= Document_NewReadingOccured;
                document.ProbeAdded -= Document_ProbeAdded;
                document.ProbeRemoved -= Document_ProbeRemoved;
                document.ProbeUpdated -= Document_ProbeUpdated;
                document.ReloadDataViewer -= Document_ReloadDataViewer;
                document.UpdateDisplayFormat -= Document_UpdateDisplayFormat;
            }
        }

        /// <summary>
        /// On gaining focus the secondary buttons are shown, and the host is asked to switch to the
        /// tab holding the Delete button.
        /// </summary>
        void Host_ControlGotFocus(object sender, CommonEventsEventArgs e)
        {
            FocusChanged(e, true);
            _buttonDelete.SwitchToTabThisButtonIsOn();
        }

        void Host_ControlLostFocus(object sender, CommonEventsEventArgs e)
        {
            FocusChanged(e, false);
        }

        /// <summary>
        /// Records the active document and sets the primary button. For a read-only document it is
        /// enabled only when the stored settings list at least one window. For an editable document
        /// it is always enabled, and for an untracked document it is disabled.
        /// </summary>
        void Host_DocumentActivated(object sender, CommonEventsEventArgs e)
        {
            _activeDocumentID = e.DocumentId;

            if (_mapOfDocuments.TryGetValue(e.DocumentId, out var document))
            {
                if (document.IsReadOnly)
                {
                    // The settings are parsed here only to count their windows. The object is not
                    // stored in _mapSettingsForDocuments.
                    ProbeMapAddInSettings settings = new ProbeMapAddInSettings(document.GetAddInSettings(_addInGuid), GetSerialNumberFor, GetProbeIDFor, e.DocumentId);
                    _primaryButton.Enabled = settings.ListOfWindows.Count > 0;
                }
                else
                {
                    _primaryButton.Enabled = true;
                }
                RecalculateButtons();
            }
            else
            {
                _primaryButton.Enabled = false;
            }
        }

        void Host_Print(object sender, CommonEventsEventArgs e)
        {
            if (_mapOfWindows.TryGetValue(e.ControlId, out var control))
            {
                control.Print();
            }
        }

        void Host_PrintPreview(object sender, CommonEventsEventArgs e)
        {
            if (_mapOfWindows.TryGetValue(e.ControlId, out var control))
            {
                control.PrintPreview();
            }
        }

        /// <summary>
        /// Shared by the got-focus and lost-focus handlers. Losing focus hides all five secondary
        /// buttons. Gaining focus shows Add while the document has fewer than MaxNumberOfControls
        /// windows and Delete while it has at least one: with 0 windows, Add is visible and Delete
        /// is hidden.
        /// </summary>
        void FocusChanged(CommonEventsEventArgs e, bool gotFocus)
        {
            if (_mapOfWindows.TryGetValue(e.ControlId, out var control))
            {
                // The lock button's checked state follows the window named by the event, if it is
                // tracked.
                _buttonLock.IsChecked = control.Locked;
            }
            _buttonSelectMap.Visible = gotFocus;
            _buttonProbes.Visible = gotFocus;
            _buttonLock.Visible = gotFocus;
            _buttonAdd.Visible = gotFocus && GetNumberOfActiveControlsForDocument(e.DocumentId) < MaxNumberOfControls;
            _buttonDelete.Visible = gotFocus && GetNumberOfActiveControlsForDocument(e.DocumentId) > 0;
        }

        /// <summary>
        /// Takes the first window of the active document found in dictionary order, so with several
        /// windows no particular one is guaranteed. Select Map and Probes need a map that is
        /// enabled and not locked, while Lock, Add and Delete need only an enabled map. If the
        /// active document has no window, the primary button is unchecked and all secondary buttons
        /// are hidden.
        /// </summary>
        void RecalculateButtons()
        {
            ProbeMapControl foundControl = null;
            foreach (var control in _mapOfWindows.Values)
            {
                if (control.DocumentID == _activeDocumentID)
                {
                    foundControl = control;
                    _primaryButton.IsChecked = true;
                    _buttonSelectMap.Enabled = control.IsMapEnabled && !control.Locked;
                    _buttonProbes.Enabled = control.IsMapEnabled && !control.Locked;
                    _buttonLock.Enabled = control.IsMapEnabled;
                    _buttonLock.IsChecked = control.Locked;
                    _buttonAdd.Enabled = control.IsMapEnabled;
                    _buttonDelete.Enabled = control.IsMapEnabled;
                    return;
                }
            }
            if (foundControl == null)
            {
                _primaryButton.IsChecked = false;
                _buttonSelectMap.Visible = false;
                _buttonProbes.Visible = false;
                _buttonLock.Visible = false;
                _buttonAdd.Visible = false;
                _buttonDelete.Visible = false;
            }
        }

        /// <summary>
        /// Keeps the lock button and the editing buttons in step when the lock changes from inside
        /// the control, not through the button.
        /// </summary>
        void ProbeMapControl_LockedChanged(object sender, EventArgs e)
        {
            if (sender is ProbeMapControl control)
            {
                _buttonLock.IsChecked = control.Locked;
                _buttonSelectMap.Enabled = control.IsMapEnabled && !control.Locked;
                _buttonProbes.Enabled = control.IsMapEnabled && !control.Locked;
            }
        }

        void ProbeMapControl_ShowDescriptionLabelsChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Merges a closing window into its document's settings. If the window already has an entry
        /// and SaveOnClose is set, the entry's fields are overwritten. If it has an entry and
        /// SaveOnClose is clear, the entry is removed. A window with no entry is appended only when
        /// SaveOnClose is set. A document with no settings gets a new settings object holding just
        /// this window.
        /// </summary>
        void ProbeMapControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is ProbeMapControl control))
            {
                return;
            }

            if (_mapSettingsForDocuments.TryGetValue(control.DocumentID, out ProbeMapAddInSettings addInSettings))
            {
                bool newWindow = true;
                foreach (var probeMapWindow in addInSettings.ListOfWindows)
                {
                    if (probeMapWindow.ControlID == control.ControlID)
                    {
                        if (control.Settings.SaveOnClose)
                        {
                            probeMapWindow.ControlName = control.Settings.ControlName;
                            probeMapWindow.DescriptionLabelsShown = control.Settings.DescriptionLabelsShown;
                            probeMapWindow.IsLocked = control.Settings.IsLocked;
                            probeMapWindow.WindowSize = control.Settings.WindowSize;
                            probeMapWindow.SavedLabels.Clear();
                            foreach (var label in control.Settings.SavedLabels)
                            {
                                probeMapWindow.SavedLabels.Add(label);
                            }
                        }
                        else
                        {
                            // The loop exits right after this removal, so the changed list is not
                            // enumerated further.
                            addInSettings.ListOfWindows.Remove(probeMapWindow);
                        }
                        newWindow = false;
                        break;
                    }
                }
                if (newWindow && control.Settings.SaveOnClose)
                {
                    addInSettings.ListOfWindows.Add(control.Settings);
                }
            }
            else
            {
                if (control.Settings.SaveOnClose)
                {
                    // This new settings object is written to the document below but is not added
                    // to _mapSettingsForDocuments.
                    addInSettings = new ProbeMapAddInSettings();
                    addInSettings.ListOfWindows.Add(control.Settings);
                }
            }
            // addInSettings is still null when the document had no settings and SaveOnClose was
            // clear, so nothing is written in that case.
            if (addInSettings != null && _mapOfDocuments.TryGetValue(control.DocumentID, out IMSDocument document))
            {
                document.SetAddInSettings(_addInGuid, addInSettings.GetSettingsToSave());
            }
            // Releases the window's cached image and disposes the stream behind it, then forgets
            // the window before recomputing the buttons. When the last window closes, the host is
            // asked to switch to the primary button's tab.
            _cacheBitmapImages.TryRemove(control.ControlID, out _);
            if (_cacheMemoryStream.TryRemove(control.ControlID, out var image))
            {
                image.Dispose();
                image = null;
            }
            _mapOfWindows.TryRemove(control.ControlID, out _);
            GC.Collect();
            GC.Collect();
            RecalculateButtons();
            if (_mapOfWindows.Count == 0)
            {
                _primaryButton.SwitchToTabThisButtonIsOn();
            }
        }

        void Document_AlarmOccured(object sender, AlarmOccurredEventArgs e)
        {
        }

        void Document_ListChanged(object sender, ListChangedEventArgs e)
        {
        }

        void Document_NewReadingOccured(object sender, NewReadingEventArgs e)
        {
        }

        void Document_ProbeAdded(object sender, ProbeInformationEventArgs e)
        {
        }

        void Document_ProbeRemoved(object sender, ProbeInformationEventArgs e)
        {
        }

        void Document_ProbeUpdated(object sender, ProbeUpdatedEventArgs e)
        {
            // Only windows of the document that raised the update receive it.
            foreach (var window in _mapOfWindows.Values)
            {
                // If the sender is not an IMSDocument, no filtering happens and every window
                // receives the update.
                if (sender is IMSDocument doc && window.DocumentID != doc.DocumentGuid)
                {
                    continue;
                }
                // Update the probeinformation within each window.
                IProbeInformation info = e.newProbeInformation;
                // Only the ID, name, high and low limits and offset are forwarded.
                window.UpdateProbeInfo(info.iProbeID, info.Name, info.HighLimit, info.LowLimit, info.Offset);
            }
        }

        void Document_ReloadDataViewer(object sender, ReloadDataViewerEventArgs e)
        {
        }

        void Document_UpdateDisplayFormat(object sender, UpdateDisplayEventArgs e)
        {
        }

        /// <summary>
        /// Returns the cached image if there is one. Otherwise it finds the window's settings entry
        /// with a non-empty Base64 image, decodes it, and caches both the stream and the resulting
        /// image. It returns null when the document has no settings or no matching window has an
        /// image.
        /// </summary>
        BitmapImage GetBackgroundImageForControl(Guid documentID, Guid controlID)
        {
            if (_cacheBitmapImages.TryGetValue(controlID, out BitmapImage image))
            {
                return image;
            }
            if (_mapSettingsForDocuments.TryGetValue(documentID, out ProbeMapAddInSettings settings))
            {
                foreach (var window in settings.ListOfWindows)
                {
                    if (window.ControlID == controlID && !string.IsNullOrEmpty(window.BackgroundImage))
                    {
                        MemoryStream mso = new MemoryStream(Convert.FromBase64String(window.BackgroundImage));
                        _cacheMemoryStream.TryAdd(controlID, mso);
                        BitmapImage newImage = new BitmapImage();
                        newImage.BeginInit();
                        // With the default cache option, BitmapImage may read from the stream
                        // after EndInit, so the stream is kept in _cacheMemoryStream instead of
                        // being disposed here.
                        newImage.StreamSource = mso;
                        newImage.EndInit();
                        _cacheBitmapImages.TryAdd(controlID, newImage);
                        return newImage;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Drops any cached image, disposing its stream, so the next GetBackgroundImageForControl
        /// call decodes the new one. It then stores the whole stream buffer as Base64 in the
        /// window's settings entry, and ToArray ignores the stream position. If the document has no
        /// settings, only the cache is cleared.
        /// </summary>
        void SetBackgroundImageForControl(Guid documentID, Guid controlID, MemoryStream image)
        {
            if (_cacheBitmapImages.TryGetValue(controlID, out BitmapImage bm))
            {
                // StreamSource is the same stream held in _cacheMemoryStream. Only the image entry
                // is removed here, and the stream entry stays in its dictionary.
                bm.StreamSource.Dispose();
                _cacheBitmapImages.TryRemove(controlID, out _);
            }
            if (_mapSettingsForDocuments.TryGetValue(documentID, out ProbeMapAddInSettings settings))
            {
                foreach (var window in settings.ListOfWindows)
                {
                    if (window.ControlID == controlID)
                    {
                        var base64EncodedImage = Convert.ToBase64String(image.ToArray());
                        window.BackgroundImage = base64EncodedImage;
                        return;
                    }
                }
                //
                // Window id not found, so a new entry is added for it.
                //
                ProbeMapAddInSettings.SavedProbeMapWindow w = new ProbeMapAddInSettings.SavedProbeMapWindow(controlID, string.Empty, default(System.Windows.Size), string.Empty)
                {
                    BackgroundImage = Convert.ToBase64String(image.ToArray())
                };
                settings.ListOfWindows.Add(w);
            }
        }

        /// <summary>
        /// Counts windows whose DocumentID matches the given document, returning 0 straight away
        /// when no windows are open.
        /// </summary>
        int GetNumberOfActiveControlsForDocument(Guid guid)
        {
            if (_mapOfWindows == null || _mapOfWindows.Count == 0)
            {
                return 0;
            }
            return _mapOfWindows.Values.Where(aw => aw.DocumentID == guid).Count();
        }

        /// <summary>
        /// Unsubscribes the host events wired in InitializeDataViewer2 and empties every map and
        /// cache.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _host.ControlGotFocus -= Host_ControlGotFocus;
            _host.ControlLostFocus -= Host_ControlLostFocus;
            _host.DocumentActivated -= Host_DocumentActivated;
            _host.Print -= Host_Print;
            _host.PrintPreview -= Host_PrintPreview;

            _mapOfDocuments.Clear();
            _mapOfWindows.Clear();
            _mapSettingsForDocuments.Clear();
            _cacheBitmapImages.Clear();
            _cacheMemoryStream.Clear();
        }

        #endregion

        public override void OptionsOkPressed()
        {
        }
    }

    /// <summary>
    /// Button subclass with two constructor overloads. The second one re-encodes the given icon as
    /// PNG into the base class's Icon stream.
    /// </summary>
    class ButtonRequestObject2 : ButtonRequestObject
    {
        public ButtonRequestObject2(Guid buttonId, Image icon, bool isChecked, bool showString, bool showIcon, string text, string category, bool visible)
            : base(buttonId, icon, isChecked, showString, showIcon, text, category, visible)
        {
        }

        public ButtonRequestObject2(Image icon, Guid buttonId, string name, string category, bool visible)
            : base(icon, buttonId, name, category, visible)
        {
            if (icon != null)
            {
                // Truncating first means the PNG replaces the stream's existing contents instead
                // of being appended to them.
                Icon.SetLength(0);
                icon.Save(Icon, ImageFormat.Png);
            }
        }
    }
}
