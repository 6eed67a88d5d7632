using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Help.Standard;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Win32.Forms;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// The program's version and each add-in's, one row each.
    /// </summary>
    internal class OptionsAbout : UserControl
    {
        public OptionsAbout(List<IStudioExtension> addIns, List<ExtensionAvailable> latestUpdates, IntPtr parentHandle, TargetAudience audience, StudioFeed releaseRing)
        {
            // The program's own row always comes first; the add-ins follow in the order of the
            // list passed in.
            var rows = new List<AboutUsGridControlRow>
            {
                new AboutUsGridControlRow { Description = Win32.Properties.Resources.ApplicationName, Version = Assembly.GetEntryAssembly()?.GetName().Version?.ToString(), Tag = Assembly.GetEntryAssembly() }
            };
            // A null version leaves the Version cell empty instead of failing. Tag holds the
            // assembly the row stands for.
            rows.AddRange(addIns.Select(a => new AboutUsGridControlRow { Description = a.Name, Version = a.Version?.ToString(), Tag = a.GetAssemblyOfUnderlyingType() }));
            Controls.Add(AboutForm.MakeList(rows));
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 24, Text = "Update channel: " + releaseRing });
        }
    }
}
