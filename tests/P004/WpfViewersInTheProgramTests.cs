/*
 * Copies the assemblies of three WPF viewers into one folder each under the privileged extension
 * directory. It then starts the whole program through Host, opens a new document, and checks that
 * the ribbon button carrying each viewer's Guid in its Tag is enabled. The folders are deleted in
 * finally, whether or not the asserts pass.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Tests.P031;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P004
{
    /// <summary>
    /// The WPF viewers (alarm history 004, probe map 016, span 018) placed in the add-ins folder load
    /// at the program's start and show their ribbon buttons, enabled for the live document.
    /// </summary>
    public class WpfViewersInTheProgramTests
    {
        [Fact]
        public void TheProgramLoadsTheViewersAndTheirButtonsFollowTheLiveDocument()
        {
            var viewers = new[] { typeof(TORLANOR.ThermaDataStudio.AlarmHistory.AlarmHistoryDataViewer), typeof(ProbeMapAddIn.ProbeMap), typeof(SpanAddIn.SpanAddIn) };
            var folders = viewers.Select(v =>
            {
                var name = v.Assembly.GetName().Name;
                var folder = Path.Combine(Controller.PrivilegedExtensionDirectory, name);
                Directory.CreateDirectory(folder);
                // Overwrite is true, so a folder left by an earlier run does not make the copy
                // throw.
                File.Copy(v.Assembly.Location, Path.Combine(folder, name + ".dll"), true);
                return folder;
            }).ToList();
            try
            {
                using (var host = new Host())
                {
                    host.Start();
                    host.Controller.RequestNewDocument();
                    // One round of DoEvents lets the window handle the new document's messages
                    // before the buttons are read.
                    Application.DoEvents();
                    var buttons = host.Window.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripButton>()).ToList();
                    // Single throws if a Guid matches no button or more than one. The id doubles
                    // as the assertion message.
                    foreach (var id in new[] { "707A53B6-DADD-413E-9629-D65E5E3341EA", "B023BD3F-C39E-4d7a-A8BF-911E37192A37", "C8E07C49-8FBC-4bb9-9A6F-8EDC758847BC" })
                        Assert.True(buttons.Single(b => b.Tag is Guid g && g == new Guid(id)).Enabled, id);
                }
            }
            finally
            {
                folders.ForEach(f => Directory.Delete(f, true));
            }
        }
    }
}
