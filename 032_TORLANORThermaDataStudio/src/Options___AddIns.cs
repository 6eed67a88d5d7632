/*
 * Builds an options page that shows instrument support extensions and add-ins as checkable icons
 * and saves each item's checked state to configuration. When the control loads, a background STA
 * thread scans the extension directories and adds an item, through Invoke, for each extension that
 * exposes a user-disable class. The same thread then loads assemblies from the extension list,
 * creates the add-in types that implement a turning-on/off interface, and ranks them by assembly
 * GUID into two groups. Ranked items are added on the UI thread in ascending key order. Ticking an
 * item swaps its image between normal and washout, and GlobalOKButtonPressed writes every item's
 * state under an AddIns configuration key.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Help.Standard;
using TORLANOR.ThermaDataStudio.Standard;
using System.Runtime.InteropServices;
using System.AddIn;
using ETIC = TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Manager;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using MSDataSource.AddInViews;
using MSDataViewer.AddInViews;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using DevExpress.Utils.Layout;
using Microsoft.Extensions.Configuration;

namespace TORLANOR.ThermaDataStudio
{
    class Options___AddIns : UserControl
    {
        /// <summary>
        /// Icon width in pixels for the large image list; ResizeImage(double) turns 180 into a
        /// 180x117 icon size.
        /// </summary>
        internal const double imageWidth = 180;
        /// <summary>
        /// Singleton used to build extension lists and to read previously saved enable flags.
        /// </summary>
        private Controller controller;
        /// <summary>
        /// Configuration that GlobalOKButtonPressed writes the checked states into.
        /// </summary>
        private IConfiguration config;

        /// <summary>
        /// OEM selects the OEM image set for extensions and the OEM help audience when add-ins are
        /// initialised; any other value maps to the default image set and the User audience.
        /// </summary>
        private readonly TargetAudience audience;
        /// <summary>
        /// When true, the banner row is hidden and every item starts unchecked, whatever was saved
        /// before.
        /// </summary>
        private readonly bool isStandAlone;
        /// <summary>
        /// Add-in rows keyed by the priority from GetOrderId; SortedDictionary enumerates in
        /// ascending key order. Add throws on a repeated key, and the surrounding catch then skips
        /// that add-in.
        /// </summary>
        private SortedDictionary<int, ListViewItem> orderItems = new SortedDictionary<int, ListViewItem>();

        public Options___AddIns(TargetAudience audience, bool isStandAlone = false)
        {
            // Must run first, because it creates lvDevices, tablePanel1 and banner, which are used
            // below.
            InitializeComponent();

            // A single size for all icons; the ImageList scales every added bitmap to it.
            lvDevices.LargeImageList = new ImageList
            {
                ImageSize = ResizeImage(imageWidth)
            };

            // Standalone mode collapses the header row and banner and shows a plain prompt instead
            // of the titled page.
            if (isStandAlone)
            {
                tablePanel1.Rows[0].Height = 0;
                banner.Height = 0;
                lblDescription.Text = "Choose instrument support to enable:";
                lblDescription.Font = new Font(lblDescription.Font, FontStyle.Regular);
            }

            controller = Controller.Instance;
            config = Controller.Configuration;

            this.audience = audience;
            this.isStandAlone = isStandAlone;
        }

        /// <summary>
        /// Keeps a 200:130 width-to-height ratio; for example, 180 gives 180 x (180/200*130) =
        /// 180x117.
        /// </summary>
        private Size ResizeImage(double width)
        {
            return new Size((int)width, (int)(width / 200.0 * 130.0));
        }

        #region imports

        /// <summary>
        /// Writes a string to the attached debugger's output; used to log each add-in DLL path as
        /// it loads.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern void OutputDebugString(string message);
        #endregion
        /// <summary>
        /// Maps each item to its position in the input sequence, starting at 0, so the keys follow
        /// input order. No sorting is done here.
        /// </summary>
        private IDictionary<int, ETIC.Manager.Extension> ReorderByPriority(IEnumerable<ETIC.Manager.Extension> inputList)
        {
            var dicList = new Dictionary<int, ETIC.Manager.Extension>();
            int id = 0;
            foreach (var item in inputList)
            {
                dicList.Add(id, item);
                id++;
            }

            return dicList;
        }
        /// <summary>
        /// Runs on the worker thread started in Options___AddIns_Load, so every change to the list
        /// view or progress panel goes through Invoke.
        /// </summary>
        private void LoadSupport_OffUIThread()
        {
            #region load device extensions
            // Filled from the privileged directory and then from the local directory, which is
            // skipped when running as UWP. Entries are keyed by Guid.
            var extensionsToLoad_device = new Dictionary<Guid, Controller.ExtensionToLoad>();

            controller.BuildExtensionList(Controller.PrivilegedExtensionDirectory, extensionsToLoad_device);
            if (controller.IsRunningAsUWP == false)
            {
                controller.BuildExtensionList(Controller.LocalExtensionDirectory, extensionsToLoad_device, false);
            }
            #endregion

            var addinsList = new List<Type>();
            //Load addins first
            AppDomain.CurrentDomain.AssemblyResolve += controller.LoadAddins_ResolveAssembliesForAddins;

            // The assembly-resolve handler registered just above stays attached through both the
            // scan and the add-in loading, and is removed at the end. Only extensions with a
            // CanDisableClass become items here; these items get no group.
            foreach (ETIC.Manager.Extension SupportExtension in ExtensionManager.ScanExtensionsFolder(Controller.PrivilegedExtensionDirectory, Controller.LocalExtensionDirectory))
            {
                if (SupportExtension.CanDisableClass != null)
                {
                    IExtensionUserCanDisable extSOO = (IExtensionUserCanDisable)SupportExtension.CanDisableClass;

                    // OEM audiences get the OEM variant of the on/off images.
                    BuildType buildType = BuildType.Default;
                    if (audience == TargetAudience.OEM) buildType = BuildType.OEM;

                    // Only the file name is kept; it is the key used to look up and save the
                    // enable state.
                    var assemblyFile = Path.GetFileName(SupportExtension.ExtensionDLLPath);
                    Invoke(new MethodInvoker(() =>
                    {
                    // The image count before the Add equals the index the new image lands at. The
                    // CacheItem stores this index so lvDevicesItemChecked can swap the same slot
                    // later.
                    var idx = lvDevices.LargeImageList.Images.Count;
                    lvDevices.LargeImageList.Images.Add((Bitmap)new ImageConverter().ConvertFrom(extSOO.TurnOnImage(buildType)));
                    lvDevices.Items.Add(new ListViewItem(SupportExtension.DisplayName)
                    {
                        ImageIndex = idx,
                        Checked = isLoadingEnabled(assemblyFile),
                        Tag = new CacheItem(
                            idx,
                            SupportExtension.DisplayName,
                            (Bitmap)new ImageConverter().ConvertFrom(extSOO.TurnOnImage(buildType)),
                            (Bitmap)new ImageConverter().ConvertFrom(extSOO.TurnOffImage(buildType)),
                            assemblyFile)
                    });
                    }));
                }
            }

            // Two groups means an earlier load already created them. GetOrderId depends on
            // Groups[0] being instruments and Groups[1] being discontinued instruments, so they
            // are added in that order.
            bool addinGroupFound = lvDevices.Groups.Count == 2;

            if (!addinGroupFound)
            {
                // add a group to contain instruments
                if (InvokeRequired) { Invoke(new MethodInvoker(() => { AddListViewGroup("Instruments"); })); }
                else { AddListViewGroup("Instruments"); }
                // add a group to contain discontinued instruments
                if (InvokeRequired) { Invoke(new MethodInvoker(() => { AddListViewGroup("Discontinued Instruments"); } )); }
                else { AddListViewGroup("Discontinued instruments"); }
            }

            #region load addins
            // Each extension's main DLL is loaded by path, and its exported types are checked for
            // AddInAttribute. A type is collected once for each interface whose full name contains
            // "ISupportTurningOnOff". An exception skips the rest of that DLL without reporting.
            foreach (var supportExtension in extensionsToLoad_device.Values)
            {
                try
                {
                    var toLoad = Assembly.LoadFile(supportExtension.MainDll);
                    Trace.WriteLine(supportExtension.MainDll);
                    OutputDebugString(supportExtension.MainDll);
                    OutputDebugString(Environment.NewLine);

                    foreach (var type in Win32.Win32ControllerPlatformExtensions.ExportedTypesOf(toLoad))
                    {
                        foreach (var attr in TypeDescriptor.GetAttributes(type))
                        {
                            if (attr is AddInAttribute)
                            {
                                var interfaces = type.GetInterfaces();
                                addinsList.AddRange(interfaces.Where(interfaceItem =>
                                   interfaceItem.FullName != null && interfaceItem.FullName.Contains("ISupportTurningOnOff"))
                               .Select(interfaceItem => type)); ;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // A fresh dictionary means default keys restart at 900 on each load.
            orderItems = new SortedDictionary<int, ListViewItem>();

            foreach (var val in addinsList)
            {
                try
                {
                    // Uses the type's parameterless constructor; if the instance does not
                    // implement ISupportTurningOnOff, the as-cast yields null and the type is
                    // skipped.
                    var device = Convert.ChangeType(Activator.CreateInstance(val), val) as ISupportTurningOnOff;
                    if (device != null)
                    {
                        // A type can be both a data source and a viewer, so both checks run. Data
                        // sources also receive SI units and a false flag.
                        if (device is IMSDataSource)
                        {
                            var addin = (IMSDataSource)device;
                            addin.InitialiseDataSource(new STDDOHost(audience == TargetAudience.OEM ? TORLANOR.ThermaDataStudio.Help.TargetAudience.OEM : TORLANOR.ThermaDataStudio.Help.TargetAudience.User), false, UnitsType.SIUnits);
                        }

                        if (device is IMSDataViewer)
                        {
                            var addin = (IMSDataViewer)device;
                            addin.InitializeDataViewer(new STDDOHost(audience == TargetAudience.OEM ? TORLANOR.ThermaDataStudio.Help.TargetAudience.OEM : TORLANOR.ThermaDataStudio.Help.TargetAudience.User));
                        }

                        var assemblyFile = Path.GetFileName(device.GetType().Assembly.Location);
                        // Read before the Invoke that adds the image, so it is the index the image
                        // will occupy.
                        var idx = lvDevices.LargeImageList.Images.Count;
                        Invoke(new MethodInvoker(() => lvDevices.LargeImageList.Images.Add(device.STOOImage)));

                        // The key and group come from the add-in assembly's GuidAttribute. A null
                        // result from GetOrderId leaves the add-in out of the list, although its
                        // image has already been added.
                        Tuple<int, ListViewGroup> groupInfo = GetOrderId(GetAssemblyGuid(val));

                        if (groupInfo != null)
                        {
                            // store each row in a dictionary sorted by priority id
                            orderItems.Add(groupInfo.Item1, new ListViewItem(device.STOODescription)
                            {
                                ImageIndex = idx,
                                Checked = isLoadingEnabled(assemblyFile),
                                Tag = new CacheItem(
                                    idx,
                                    device.STOODescription,
                                    device.STOOImage,
                                    device.STOOWashoutImage,
                                    assemblyFile),
                                Group = groupInfo.Item2
                            });
                        }
                    }
                }
                catch (Exception)
                {
                    // fail silently
                }

            }

            // now add the rows in order of priority
            Invoke(new Action(()=>
            {
                // On the UI thread, hides the progress panel, adds the ranked rows in ascending
                // key order, and then restores the cursor.
                progressBar1.Visible = false;
                foreach (KeyValuePair<int, ListViewItem> item in orderItems)
                {
                    lvDevices.Items.Add(item.Value);
                }

                lvDevices.Cursor = Cursors.Default;
            }));

            // Detaches the resolve handler attached before the scan, so later assembly loads do
            // not go through the controller.
            AppDomain.CurrentDomain.AssemblyResolve -= controller.LoadAddins_ResolveAssembliesForAddins;
            #endregion
        }

        private void AddListViewGroup(string groupName)
        {
            lvDevices.Groups.Add(new ListViewGroup(groupName, HorizontalAlignment.Left));
        }
        /// <summary>
        /// Shows the wait cursor and the progress panel, then loads on a separate STA thread so the
        /// UI stays responsive; add-in constructors and initialisation run on that thread.
        /// </summary>
        void Options___AddIns_Load(object sender, EventArgs e)
        {
            banner.Text = "Instrument Support";

            lvDevices.Cursor = Cursors.WaitCursor;
            progressBar1.Visible = true;

            var thread = new Thread(LoadSupport_OffUIThread);
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Takes the first GuidAttribute on the type's assembly, searching inherited attributes
        /// too, and parses its value into a Guid.
        /// </summary>
        Guid? GetAssemblyGuid(Type t)
        {
            GuidAttribute guidAttribute = (System.Runtime.InteropServices.GuidAttribute)t.Assembly.GetCustomAttributes(typeof(GuidAttribute), true)[0];

            if (guidAttribute != null)
            {
                return new Guid(guidAttribute.Value);
            }

            return null;
        }

        /// <summary>
        /// Compares the GUID's upper-case string against a fixed list. The first eight map to keys
        /// 0–7 in the instruments group, and the next four map to keys 100–103 in the discontinued
        /// group. A null id returns null.
        /// </summary>
        Tuple<int, ListViewGroup> GetOrderId(Guid? addinId)
        {
            if (addinId == null) return null;

            switch (addinId.Value.ToString().ToUpperInvariant())
            {
                #region Instruments
                case "615B2BF1-9A06-48B4-B40F-EF98404BB9D0":
                    return new Tuple<int, ListViewGroup>(0, lvDevices.Groups[0]);
                case "49149D9F-5F20-4001-A719-7B4E0970ABCC":
                    return new Tuple<int, ListViewGroup>(1, lvDevices.Groups[0]);
                case "D1991824-FFB0-473F-9DF2-88C2D8EBB79F":
                    return new Tuple<int, ListViewGroup>(2, lvDevices.Groups[0]);
                case "9726BD54-73FC-48A4-8BC2-2017861DC273":
                    return new Tuple<int, ListViewGroup>(3, lvDevices.Groups[0]);
                case "06FE58CF-40D4-45AD-BA6D-92D2F3989A7E":
                    return new Tuple<int, ListViewGroup>(4, lvDevices.Groups[0]);
                case "3C7F35A4-0F04-48FE-BC43-4950ED2926BF":
                    return new Tuple<int, ListViewGroup>(5, lvDevices.Groups[0]);
                case "97A99F4C-8DA0-462D-A571-E51CFA424BE2":
                    return new Tuple<int, ListViewGroup>(6, lvDevices.Groups[0]);
                case "844899B7-18DF-49E7-A91B-004F2D92189A":
                    return new Tuple<int, ListViewGroup>(7, lvDevices.Groups[0]);
                #endregion
                #region Discontinued Instruments
                case "2AC570E1-F0A0-4595-B635-FE669898EDF7":
                    return new Tuple<int, ListViewGroup>(100, lvDevices.Groups[1]);
                case "ACA10C57-1B76-452F-A7DF-39C5386562BB":
                    return new Tuple<int, ListViewGroup>(101, lvDevices.Groups[1]);
                case "02E25CA2-475E-4A3F-A57E-0DCF29F28CCA":
                    return new Tuple<int, ListViewGroup>(102, lvDevices.Groups[1]);
                case "11083779-5AB5-426F-9678-4A4B59DA4561":
                    return new Tuple<int, ListViewGroup>(103, lvDevices.Groups[1]);
                #endregion
                // Unlisted add-ins go into the instruments group after the known ones, keyed 900
                // plus the rows stored so far; for example, with two rows stored the key is 902.
                default:
                    return new Tuple<int, ListViewGroup>(900 + orderItems.Count(), lvDevices.Groups[0]);
            }
        }

        /// <summary>
        /// Saves the current checked state of every item that carries a CacheItem, whether or not
        /// the user changed it; items without one are skipped.
        /// </summary>
        public void GlobalOKButtonPressed()
        {
            foreach (ListViewItem item in lvDevices.Items)
            {
                var cacheItem = item.Tag as CacheItem;
                if (cacheItem != null)
                {
                    setLoadingEnabled(cacheItem.FileName, item.Checked);
                }
            }
        }

        /// <summary>
        /// Standalone mode always starts unchecked; otherwise the controller's saved setting for
        /// this file is used.
        /// </summary>
        private bool isLoadingEnabled(string filename)
        {
            if (isStandAlone)
            {
                return false; // default = don't enable - user will specifically enable 
            }
            else
            { 
                return controller.isLoadingEnabled(filename); // look for previous saved setting
            }
        }

        private void setLoadingEnabled(string filename, bool isEnabled)
        {
            // For example, "Probe.dll" becomes the key "AddIns:Probe:Enabled". Replace is
            // case-sensitive and removes every ".dll" in the name.
            config.SetValue($"AddIns:{Path.GetFileName(filename).Replace(".dll", "")}:Enabled", isEnabled);
        }

        private void lvDevicesItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Swaps the bitmap in the item's image slot rather than changing ImageIndex: the
            // normal image when checked, the washout image when unchecked.
            CacheItem item = e.Item.Tag as CacheItem;
            if (item != null)
            {
                lvDevices.LargeImageList.Images[item.ImageID] = e.Item.Checked ? item.NormalImage : item.WashoutImage;
            }
        }

        /// <summary>
        /// Scales the image so its longer edge equals longestEdge while keeping its aspect ratio.
        /// For example, 400x200 with 100 gives 100x(100/400*200) = 100x50. For a square image, both
        /// sides take the second branch and become longestEdge.
        /// </summary>
        public static Bitmap ResizeImage(Image image, double longestEdge)
        {
            int newWidth;
            int newHeight;

            double k_WidthRatio = longestEdge / image.Height * image.Width;
            double k_HeightRatio = longestEdge / image.Width * image.Height;

            newWidth = (int)(image.Width > image.Height ? longestEdge : k_WidthRatio);
            newHeight = (int)(image.Width > image.Height ? k_HeightRatio : longestEdge);

            var destRect = new Rectangle(0, 0, newWidth, newHeight);
            var destImage = new Bitmap(newWidth, newHeight);

            // keep the source resolution on the resized image
            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = Graphics.FromImage(destImage))
            {
                // SourceCopy overwrites destination pixels instead of blending them. The quality
                // settings favour output quality over speed.
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                {
                    // Mirrored tiling gives bicubic sampling real pixels to read at the image
                    // borders, which keeps edge pixels from fading.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }

            return destImage;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// UserControl overrides dispose to clean up the component list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container when disposing is true, then lets the base
            // class dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options___AddIns));
            this.banner = new DevExpress.XtraEditors.LabelControl();
            this.lblDescription = new DevExpress.XtraEditors.LabelControl();
            this.lvDevices = new System.Windows.Forms.ListView();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.progressBar1 = new DevExpress.XtraWaitForm.ProgressPanel();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // banner
            //
            this.banner.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.banner.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("banner.Appearance.Font")));
            this.banner.Appearance.ForeColor = System.Drawing.Color.SteelBlue;
            this.banner.Appearance.Options.UseBackColor = true;
            this.banner.Appearance.Options.UseFont = true;
            this.banner.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.banner, "banner");
            this.tablePanel1.SetColumn(this.banner, 1);
            this.banner.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.banner.LineVisible = true;
            this.banner.Name = "banner";
            this.tablePanel1.SetRow(this.banner, 0);
            //
            // lblDescription
            //
            this.lblDescription.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDescription.Appearance.Font")));
            this.lblDescription.Appearance.Options.UseFont = true;
            this.tablePanel1.SetColumn(this.lblDescription, 1);
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            this.tablePanel1.SetRow(this.lblDescription, 1);
            //
            // lvDevices
            //
            this.lvDevices.CheckBoxes = true;
            this.tablePanel1.SetColumn(this.lvDevices, 1);
            resources.ApplyResources(this.lvDevices, "lvDevices");
            this.lvDevices.HideSelection = false;
            this.lvDevices.Name = "lvDevices";
            this.tablePanel1.SetRow(this.lvDevices, 2);
            this.lvDevices.UseCompatibleStateImageBehavior = false;
            this.lvDevices.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvDevicesItemChecked);
            //
            // tablePanel1
            // 
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 12F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 12F)});
            this.tablePanel1.Controls.Add(this.progressBar1);
            this.tablePanel1.Controls.Add(this.lvDevices);
            this.tablePanel1.Controls.Add(this.banner);
            this.tablePanel1.Controls.Add(this.lblDescription);
            resources.ApplyResources(this.tablePanel1, "tablePanel1");
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 12F)});
            //
            // progressBar1
            //
            this.tablePanel1.SetColumn(this.progressBar1, 1);
            this.progressBar1.ContentAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.tablePanel1.SetRow(this.progressBar1, 2);
            //
            // Options___AddIns
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tablePanel1);
            this.Name = "Options___AddIns";
            this.Load += new System.EventHandler(this.Options___AddIns_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.tablePanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private IContainer components;
        private DevExpress.XtraEditors.LabelControl banner;
        private DevExpress.XtraEditors.LabelControl lblDescription;
        /// <summary>
        /// Shows checkboxes; each item's Tag holds the CacheItem with its image index, both bitmaps
        /// and the file name.
        /// </summary>
        private ListView lvDevices;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        /// <summary>
        /// Shown while the worker thread loads, and hidden once the ranked rows have been added.
        /// </summary>
        private DevExpress.XtraWaitForm.ProgressPanel progressBar1;

        #endregion

    }
}
