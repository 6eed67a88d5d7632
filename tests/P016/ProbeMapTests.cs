/*
 * Tests the probe map viewer with a test host and document. xUnit builds a new instance per test,
 * so each test starts with its own host, a document holding probe 7, and a viewer initialised on
 * the host with that document added. Map settings are stored as the add-in's settings string on a
 * document. They are read back as parsed settings through the viewer's private
 * LoadSettingsForDocument, reached with Private.Call, which also sets pictures and saves defaults.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using MSDataViewer.AddInViews.Standard;
using ProbeMapAddIn;
using TORLANOR.ThermaDataStudio.Tests.P002;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P016
{
    /// <summary>
    /// The probe map viewer below its WPF map windows: its ribbon buttons, and the maps it keeps in
    /// each document and as the defaults for new documents (background picture, labels of probes).
    /// </summary>
    public class ProbeMapTests
    {
        /// <summary>
        /// Key under which each document stores this viewer's settings string, used for both
        /// setting and getting it.
        /// </summary>
        static readonly Guid AddInGuid = new Guid("{D9924B31-EFAB-4364-9404-F69CD68165BE}");
        /// <summary>
        /// Fixed map id, so the same map can be named in settings strings, in Focus calls and in
        /// SetBackgroundImageForControl.
        /// </summary>
        static readonly Guid MapId = new Guid("8D3A57E0-1B8C-4C4B-9B52-2A9E7D61C0F1");

        readonly ViewerHost host = new ViewerHost();
        readonly Doc doc = new Doc();
        readonly ProbeMap viewer = new ProbeMap();

        public ProbeMapTests()
        {
            doc.Probes.Add(new Probe { iProbeID = 7, Name = "Freezer", SerialNumber = "A16501234:1" });
            viewer.InitializeDataViewer(host);
            viewer.DocumentAdded(doc);
        }

        /// <summary>
        /// Encodes a new 4×3 bitmap as base64 PNG, the form in which the settings string carries a
        /// background picture.
        /// </summary>
        static string Picture()
        {
            using (var bitmap = new Bitmap(4, 3))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        ProbeMapAddInSettings Settings(Doc d) => (ProbeMapAddInSettings)Private.Call(viewer, "LoadSettingsForDocument", d);

        [Fact]
        public void Job6_MapsKeptInTheDocumentAndSavedAsDefaultForNewDocuments()
        {
            var primary = (ButtonRequestObject)viewer.Buttons[0];
            Assert.Equal(new[] { "Probe Map", "Select Map", "Select Probes", "Lock Map", "Add Map", "Delete Map" }, viewer.Buttons.Select(b => b.Text));
            Assert.True(primary.Enabled);

            var picture = Picture();
            doc.SetAddInSettings(AddInGuid, "1¬1¬1|" + MapId + "|Kitchen|400|600|" + picture + "|True|False|1|1^7^100^50^Freezer door¬");
            var settings = Settings(doc);
            var window = settings.ListOfWindows.Single();
            Assert.Equal("Kitchen", window.ControlName);
            Assert.True(window.IsLocked);
            Assert.Equal(7, window.SavedLabels.Single().ProbeLabelID);
            // Saving the parsed settings must give back exactly the string that was stored, so the
            // format round-trips unchanged.
            Assert.Equal(doc.GetAddInSettings(AddInGuid), settings.GetSettingsToSave());

            // choosing another background picture for the map
            var chosen = new MemoryStream(Convert.FromBase64String(Picture()));
            // The chosen stream's bytes, as base64, become the background of the window object
            // loaded above.
            Private.Call(viewer, "SetBackgroundImageForControl", doc.DocumentGuid, MapId, chosen);
            Assert.Equal(Convert.ToBase64String(chosen.ToArray()), window.BackgroundImage);

            // The new document has the same serial but probe id 3. The saved default's label is
            // matched by serial and re-pointed to id 3, keeping the map name, the picture and the
            // description.
            Private.Call(viewer, "SaveDocumentSettingsAsDefault", doc.DocumentGuid);
            var fresh = new Doc();
            fresh.Probes.Add(new Probe { iProbeID = 3, Name = "Freezer", SerialNumber = "A16501234:1" });
            viewer.DocumentAdded(fresh);
            var defaults = Settings(fresh).ListOfWindows.Single();
            Assert.Equal("Kitchen", defaults.ControlName);
            Assert.Equal(window.BackgroundImage, defaults.BackgroundImage);
            var label = defaults.SavedLabels.Single();
            Assert.Equal(3, label.ProbeLabelID);
            Assert.Equal("Freezer door", label.Description);
        }

        [Fact]
        public void MapButtonsShowForAFocusedMapAndReadOnlyDocumentsNeedSavedMaps()
        {
            // Before a map is focused, only the primary button shows. Focusing with true reveals
            // Add Map but not Delete Map, and focusing with false hides Add Map again.
            Assert.All(viewer.Buttons.Skip(1), b => Assert.False(b.Visible));
            host.Focus(MapId, doc.DocumentGuid, true);
            Assert.True(viewer.Buttons[4].Visible);
            Assert.False(viewer.Buttons[5].Visible);
            host.Focus(MapId, doc.DocumentGuid, false);
            Assert.False(viewer.Buttons[4].Visible);

            // A read-only document with no saved maps disables the primary button. Once settings
            // with a map are stored, activating the document again enables it, so the state is
            // worked out again on activation.
            var readOnly = new Doc { IsReadOnly = true };
            viewer.DocumentAdded(readOnly);
            host.Activate(readOnly.DocumentGuid);
            Assert.False(viewer.Buttons[0].Enabled);
            readOnly.SetAddInSettings(AddInGuid, "1¬1¬1|" + MapId + "|Kitchen|400|600||False|False|0¬");
            host.Activate(readOnly.DocumentGuid);
            Assert.True(viewer.Buttons[0].Enabled);
        }

        [Fact]
        public void MapNamesAndLabelDescriptionsWithSeparatorsComeBackWhole()
        {
            doc.SetAddInSettings(AddInGuid, "1¬1¬1|" + MapId + "|Kitchen|400|600||False|False|1|1^7^100^50^Freezer door¬");
            var settings = Settings(doc);
            // The name and the description contain the separator characters of the stored format
            // and a percent sequence. A new settings object reparses them, with lookups that map
            // any probe to the serial and back to 7, and both must come back whole.
            settings.ListOfWindows.Single().ControlName = "Kitchen|1¬";
            settings.ListOfWindows.Single().SavedLabels.Single().Description = "Door ^left| 5%7C";
            var loaded = new ProbeMapAddInSettings(settings.GetSettingsToSave(), (d, p) => "A16501234:1", (d, s) => 7, doc.DocumentGuid).ListOfWindows.Single();
            Assert.Equal("Kitchen|1¬", loaded.ControlName);
            Assert.Equal("Door ^left| 5%7C", loaded.SavedLabels.Single().Description);
        }

        [Fact]
        public void SettingsOfAnotherVersionGiveNoMapsAndForeignPicturePathsStayAsWritten()
        {
            // A leading version other than the 1 used by the other strings yields an empty map
            // list rather than an error.
            Assert.Empty(new ProbeMapAddInSettings("3¬1¬x¬", (d, p) => "", (d, s) => -1, doc.DocumentGuid).ListOfWindows);
            var path = Path.Combine(Path.GetTempPath(), "map-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(path, Convert.FromBase64String(Picture()));
            // A background given as a file path instead of base64 stays as the path text when
            // parsed.
            var window = new ProbeMapAddInSettings.SavedProbeMapWindow("1|" + MapId + "|Kitchen|400|600|" + path + "|False|False|0", p => "", s => -1);
            Assert.Equal(path, window.BackgroundImage);
            File.Delete(path);
        }
    }
}
