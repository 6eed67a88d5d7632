/*
 * Handles the add-in's ribbon buttons for one document. The primary button opens or closes the
 * document's map windows, and the add button opens one more. LoadSettingsForDocument caches each
 * document's settings under its GUID, so later calls reuse what the first call built. Each window
 * shown is kept in _mapOfWindows by its control ID and handed to the host as an MDI child. Both
 * click handlers finish with RecalculateButtons.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using MSDataViewer.AddInViews;

namespace ProbeMapAddIn
{
    public partial class ProbeMap
    {
        /// <summary>
        /// Checked: opens the document's saved maps (for a document without any, the maps saved as
        /// default, else one new map). Unchecked: closes the document's map windows, which save
        /// themselves into the document as they unload.
        /// </summary>
        void _primaryButton_Click(object sender, ButtonStateChangedEventArgs e)
        {
            // A document this add-in does not hold is ignored, and the buttons are not
            // recalculated.
            if (!_mapOfDocuments.TryGetValue(e.DocumentId, out var document))
            {
                return;
            }

            if (e.NewState)
            {
                var settings = LoadSettingsForDocument(document);
                // With nothing saved, one new window opens, named from the active count; with none
                // active it is "Map 1".
                if (settings.ListOfWindows.Count == 0)
                {
                    ShowNewMapWindow(document);
                }
                else
                {
                    foreach (var window in settings.ListOfWindows.ToList())
                    {
                        ShowMapWindow(document, window);
                    }
                }
            }
            else
            {
                // Gathers the matching controls into a list first, so _mapOfWindows is not
                // enumerated while the host handles each one.
                foreach (var control in _mapOfWindows.Values.Where(c => c.DocumentID == e.DocumentId).ToList())
                {
                    // Passes false here, where ShowMapWindow passes true to show the window.
                    _host.ShowMDIChild(this, control.FormTitle, control, control.ControlID, false, control.DocumentID);
                }
            }

            RecalculateButtons();
        }

        /// <summary>
        /// Opens one more map window on the document, up to four.
        /// </summary>
        void _buttonAdd_Click(object sender, ButtonStateChangedEventArgs e)
        {
            // The count is taken before the new window opens, so a fifth window is refused once
            // four are active.
            if (_mapOfDocuments.TryGetValue(e.DocumentId, out var document) && GetNumberOfActiveControlsForDocument(e.DocumentId) < MaxNumberOfControls)
            {
                // Its result is unused; the call makes sure the document's settings are cached
                // before the window opens.
                LoadSettingsForDocument(document);
                ShowNewMapWindow(document);
            }

            // Cleared on every press, so the button never stays checked.
            _buttonAdd.IsChecked = false;
            RecalculateButtons();
        }

        /// <summary>
        /// The document's map settings: those kept since it was first opened here, else the ones
        /// saved in it, else the defaults saved for new documents.
        /// </summary>
        ProbeMapAddInSettings LoadSettingsForDocument(IMSDocument document)
        {
            return _mapSettingsForDocuments.GetOrAdd(document.DocumentGuid, id =>
            {
                var settings = new ProbeMapAddInSettings(document.GetAddInSettings(_addInGuid), GetSerialNumberFor, GetProbeIDFor, id);
                // Saved defaults apply only to writable documents that have no windows saved.
                if (settings.ListOfWindows.Count == 0 && !document.IsReadOnly)
                {
                    using (var key = Registry.CurrentUser.OpenSubKey(@"Software\TORLANOR Ltd\ThermaData Studio\Probe Map"))
                    {
                        // When the key is missing, null is passed as the saved text.
                        settings = new ProbeMapAddInSettings(key?.GetValue("NewDocumentDefaults") as string, GetSerialNumberFor, GetProbeIDFor, id);
                    }
                }
                return settings;
            });
        }

        void ShowNewMapWindow(IMSDocument document)
        {
            // With two windows active, the new one is named "Map 3" and is 600 by 400.
            ShowMapWindow(document, new ProbeMapAddInSettings.SavedProbeMapWindow(Guid.NewGuid(), "Map " + (GetNumberOfActiveControlsForDocument(document.DocumentGuid) + 1), new System.Windows.Size(600, 400), string.Empty));
        }

        void ShowMapWindow(IMSDocument document, ProbeMapAddInSettings.SavedProbeMapWindow window)
        {
            var control = new ProbeMapControl(document, window.ControlID, window.ControlName, _host.UpdateMDIChildTitle, window.SavedLabels,
                window.IsLocked, window.DescriptionLabelsShown, GetBackgroundImageForControl, SetBackgroundImageForControl,
                GetParentHandle, SaveDocumentSettingsAsDefault, document.IsReadOnly);
            control.Settings.WindowSize = window.WindowSize;
            control.LockedChanged += ProbeMapControl_LockedChanged;
            control.ShowDescriptionLabelsChanged += ProbeMapControl_ShowDescriptionLabelsChanged;
            control.Unloaded += ProbeMapControl_Unloaded;
            // TryAdd keeps the first control when an ID is already present.
            _mapOfWindows.TryAdd(control.ControlID, control);
            _host.ShowMDIChild(this, control.FormTitle, control, control.ControlID, true, document.DocumentGuid);
        }
    }
}
