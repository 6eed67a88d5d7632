using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Configuration;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Help.Standard;
using TORLANOR.ThermaDataStudio.Standard;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// The Options dialog: a list of pages on the left, the chosen page on the right; OK tells
    /// every page to store its values.
    /// </summary>
    internal class WPFOptionsForm : Form
    {
        /// <summary>The device support page, as the Device Support hint names it.</summary>
        internal static readonly Guid DeviceSupportPageID = new Guid("{232D147D-6F2F-48fb-9545-B0D1E1DB6D53}");

        /// <summary>
        /// Each entry is an id, a title and a control. A page's index here equals its index in
        /// pageList; ShowPage depends on that.
        /// </summary>
        private readonly List<Tuple<Guid, string, Control>> pages = new List<Tuple<Guid, string, Control>>();
        private readonly ListBox pageList = new ListBox { Dock = DockStyle.Left, Width = 170, Name = "pageList", IntegralHeight = false };
        private readonly List<Win32.LegacyAddIn> legacyAddIns;
        private readonly Panel pageHost = new Panel { Dock = DockStyle.Fill, Name = "pageHost" };

        public WPFOptionsForm(IntPtr theFormHandle, List<IStudioExtension> listOfAddIns, List<ExtensionAvailable> latestUpdates,
            Action<TemperatureDisplayUnit?, int?, TimeFormat?, DateFormat?> updateUnitsFromMainForm, IDisplayFormat displayFormat,
            Func<bool> is2DpCapable, ApplicationSettings appSettings, Guid? initialPage, TargetAudience audience, IConfiguration configuration)
        {
            Text = "Options";
            Size = new Size(860, 560);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;

            // This order is the order of the list on the left. Pages with Guid.Empty can never be
            // chosen as initialPage (see the FindIndex below).
            pages.Add(Tuple.Create(Controller.UnitsPageID, "Units", (Control)new OptionsUnits(displayFormat, updateUnitsFromMainForm, is2DpCapable)));
            pages.Add(Tuple.Create(Controller.AdvancedPageID, "Advanced", (Control)new OptionsAdvanced(appSettings, audience)));
            pages.Add(Tuple.Create(Controller.PrivacyPageID, "Privacy", (Control)new Options___AutoUpdate(appSettings)));
            pages.Add(Tuple.Create(Controller.AutosavePageID, "Auto Recover", (Control)new Options___Autosave(appSettings)));
            pages.Add(Tuple.Create(Guid.Empty, "New Documents", (Control)new OptionsNewDocument(configuration)));
            pages.Add(Tuple.Create(DeviceSupportPageID, "Device Support", (Control)new Options___AddIns(audience)));
            pages.Add(Tuple.Create(Controller.ResourcesPageID, "Resources", (Control)new Options___Resources(listOfAddIns.Cast<object>().ToList(), theFormHandle, audience)));
            pages.Add(Tuple.Create(Guid.Empty, "About", (Control)new OptionsAbout(listOfAddIns, latestUpdates, theFormHandle, audience, appSettings.UpdateFeed)));
            // Legacy add-in pages are appended after the built-in pages.
            legacyAddIns = listOfAddIns.OfType<Win32.LegacyAddIn>().ToList();
            foreach (var addIn in legacyAddIns)
            {
                try
                {
                    // AddLegacyPages is marked NoInlining, so its WPF types are resolved only when
                    // it is called. A missing WPF assembly therefore fails inside this try instead
                    // of when the constructor is compiled.
                    AddLegacyPages(addIn.AddIn);
                }
                catch (Exception ex)
                {
                    // The legacy pages are WPF; where WPF is missing (mono) the add-in's pages are left out.
                    ErrorHandler.LogException(ex, false, "Options pages of " + addIn.Name);
                }
            }

            // Every page is hosted from the start but hidden; only the selected one is made
            // visible.
            foreach (var page in pages)
            {
                pageList.Items.Add(page.Item2);
                page.Item3.Dock = DockStyle.Fill;
                page.Item3.Visible = false;
                pageHost.Controls.Add(page.Item3);
            }
            // An index of -1, meaning nothing is selected, hides every page.
            pageList.SelectedIndexChanged += (s, e) => ShowPage(pageList.SelectedIndex);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40, Padding = new Padding(6) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "Cancel" };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "OK" };
            // StoreAll runs on Click, before the dialog closes with OK. Cancel stores nothing.
            ok.Click += (s, e) => StoreAll();
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;

            // The Fill panel is added first, so it is docked last and takes only the space the
            // list and the buttons leave.
            Controls.Add(pageHost);
            Controls.Add(pageList);
            Controls.Add(buttons);

            // Gives -1 when initialPage is null, unknown or Guid.Empty. Math.Max then turns -1
            // into 0, the Units page.
            var first = pages.FindIndex(p => initialPage.HasValue && p.Item1 == initialPage.Value && p.Item1 != Guid.Empty);
            // Setting the index raises SelectedIndexChanged, whose handler is already attached, so
            // the chosen page is shown.
            pageList.SelectedIndex = Math.Max(0, first);
        }

        /// <summary>
        /// A legacy add-in's own pages (WPF elements), each in an ElementHost.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddLegacyPages(object addIn)
        {
            var found = new List<Tuple<Guid, string, System.Windows.FrameworkElement>>();
            // An add-in can be several kinds at once and contributes the pages of each. A null
            // OptionsPages adds nothing.
            if (addIn is MSDataSource.AddInViews.IMSDataSource dataSource && dataSource.OptionsPages != null)
                found.AddRange(dataSource.OptionsPages.Select(p => Tuple.Create(p.pageReference, p.Title, p.page)));
            if (addIn is MSDataViewer.AddInViews.IMSDataViewer dataViewer && dataViewer.OptionsPages != null)
                found.AddRange(dataViewer.OptionsPages.Select(p => Tuple.Create(p.pageReference, p.Title, p.page)));
            if (addIn is CommonInterfaces2.IAlertViewer alertViewer && alertViewer.OptionsPages != null)
                found.AddRange(alertViewer.OptionsPages.Select(p => Tuple.Create(p.pageReference, p.Title, p.page)));
            // Each WPF element is wrapped in an ElementHost so it can sit among the WinForms
            // pages.
            pages.AddRange(found.Select(p => Tuple.Create(p.Item1, p.Item2, (Control)new System.Windows.Forms.Integration.ElementHost { Child = p.Item3 })));
        }

        private void ShowPage(int index)
        {
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].Item3.Visible = i == index;
            }
        }

        /// <summary>Every page that was shown stores its values.</summary>
        internal void StoreAll()
        {
            // StorePage is called for every page in the list, including pages never selected.
            foreach (var page in pages)
            {
                StandAlongOptionsHost.StorePage(page.Item3);
            }
            // Legacy add-ins are told about OK only after all pages have stored their values.
            foreach (var addIn in legacyAddIns)
            {
                addIn.OptionsOkPressed();
            }
        }
    }
}
