/*
 * Hosts a probe map: a WPF canvas over a host-supplied background image, where each chosen probe
 * appears as a draggable label. Each label shows the probe's latest formatted reading, coloured by
 * alarm state, with an editable description above it. The host passes in the document plus
 * callbacks for the window title, background image storage, the parent window handle and saving
 * defaults. The document's events deliver readings, probe removals, format changes and reloads,
 * and this code marshals readings and probe changes to the UI thread. Label positions are kept as
 * DefaultLocation in a 600 by 400 reference space and scaled to the current size, while Settings
 * holds the map name, lock state, description visibility and per-label location and description.
 * Context menu items rename the map, pick the image, pick probes, lock the map and toggle
 * descriptions, and printing rebuilds copies of the labels on a fixed landscape page.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Threading;
using static ProbeMapAddIn.ProbeMapAddInSettings;
using ProbeMapAddIn.Properties;
using MSDataViewer.AddInViews;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using System.Linq;

namespace ProbeMapAddIn
{
    public partial class ProbeMapControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Display formatter from the document; it is replaced whenever the document signals a
        /// display-format change, and it turns readings and limits into text.
        /// </summary>
        private IMSReadingFormat formatter;
        /// <summary>
        /// Probe ID whose tooltip is pending or showing; -1 means none, which ToolTipTimerTick and
        /// HideSuperTooltip both check before doing anything.
        /// </summary>
        private int lastProbeLabelID = -1;
        /// <summary>
        /// Labels keyed by probe ID. Several methods also use the dictionary itself as a lock
        /// object around enumeration and lookups.
        /// </summary>
        private readonly ConcurrentDictionary<int, ProbeLabel> listOfProbeLabels;
        /// <summary>
        /// Persisted state of this map window. It is set to null on unload, so members that read it
        /// are not to run afterwards.
        /// </summary>
        internal SavedProbeMapWindow Settings;
        /// <summary>
        /// Rising counter for Panel z-index; each created or dragged label takes the next value so
        /// it draws above the earlier ones.
        /// </summary>
        private int zIndex;
        private DevExpress.Utils.SuperToolTip superTooltip1;
        /// <summary>
        /// WinForms timer with a 500 ms interval that delays the tooltip after the mouse enters a
        /// label.
        /// </summary>
        private readonly System.Windows.Forms.Timer tooltipTimer;
        /// <summary>
        /// Last position handed out by GetDefaultProbeLabelLocation; each call steps on from here.
        /// </summary>
        private Point lastDefaultLocation;
        /// <summary>
        /// Reference canvas size for DefaultLocation: a stored position is multiplied by
        /// ActualWidth/OldWidth and ActualHeight/OldHeight to get its on-screen position.
        /// </summary>
        private const double OldWidth = 600;
        private const double OldHeight = 400;
        /// <summary>
        /// Current horizontal and vertical scale factors against the 600 by 400 reference. They
        /// start at zero, because ActualWidth and ActualHeight are zero before the first layout
        /// pass, and are set in canvas1_SizeChanged.
        /// </summary>
        private double w, h;
        private readonly IMSDocument theDocument;
        private readonly Action<Guid, string> updateTitle;
        /// <summary>
        /// Host callback that returns the stored background image for a document and control ID
        /// pair; it is called on every read of BackgroundImage.
        /// </summary>
        private readonly Func<Guid, Guid, BitmapImage> getBackgroundImage;
        /// <summary>
        /// Host callback that stores a new background image, passed as PNG bytes in a stream, for a
        /// document and control ID pair.
        /// </summary>
        private readonly Action<Guid, Guid, MemoryStream> setBitmapImage;
        private readonly Func<IntPtr> getParentHandle;
        private readonly Action<Guid> _saveDocumentSettingsAsDefault;
        /// <summary>
        /// Set on unload so BackgroundImage returns null instead of calling the host.
        /// </summary>
        private bool hasBeenUnloaded;
        /// <summary>
        /// Raised while UpdateProbeInfo writes description text, so that
        /// descriptionTextBox_TextChanged does not count the write as a manual edit.
        /// </summary>
        private bool isAutoSetText;
        /// <summary>
        /// Label being dragged between mouse down and mouse up, or null when no drag is in
        /// progress.
        /// </summary>
        private ProbeLabel hookedProbeLabel;
        /// <summary>
        /// Point inside the dragged label where it was grabbed. It is subtracted from the mouse
        /// position so the label does not jump to put its corner under the cursor.
        /// </summary>
        private Point moveOffset;
        /// <summary>
        /// False when the control was created read-only; the editing menu items then stay disabled
        /// even while unlocked.
        /// </summary>
        private readonly bool _isMapEnabled;

        #region Internal Constructors, Properties, and Events

        /// <summary>
        /// Builds fresh Settings from the arguments, wires up the document's events and recreates
        /// labels from the saved label information. A read-only control is always locked.
        /// </summary>
        internal ProbeMapControl(IMSDocument theDocument, Guid controlGuid, string title, Action<Guid, string> updateTitle, IEnumerable<SavedProbeMapWindow.LabelInformation> informations,
            bool isLocked, bool isLabelsShown, Func<Guid, Guid, BitmapImage> GetBitmapImage, Action<Guid, Guid, MemoryStream> SetBitmapImage,
            Func<IntPtr> GetParentHandle, Action<Guid> SaveDocumentSettingsAsDefault, bool isReadOnly)
        {
            hasBeenUnloaded = false;
            getBackgroundImage = GetBitmapImage;
            setBitmapImage = SetBitmapImage;
            this.updateTitle = updateTitle;
            this.theDocument = theDocument;
            Settings = new SavedProbeMapWindow(controlGuid, string.Empty, new Size(200, 200), String.Empty);
            Settings.DescriptionLabelsShown = isLabelsShown;

            getParentHandle = GetParentHandle;
            _saveDocumentSettingsAsDefault = SaveDocumentSettingsAsDefault;

            if (Settings.ControlID == Guid.Empty && controlGuid != Guid.Empty)
            {
                Settings.ControlID = controlGuid;
            }
            if (!string.IsNullOrEmpty(title))
            {
                Settings.ControlName = title;
            }

            // Fetched before any label is created, because CreateProbeLabel formats each probe's
            // last reading with it.
            formatter = theDocument.RequestDisplayFormat();
            _isMapEnabled = !isReadOnly;

            // Must run before the label creation and the Locked setter below, since canvas1, the
            // menu items and the context-menu resource come from the XAML.
            InitializeComponent();

            this.theDocument.ProbeAdded += TheDocumentProbeAdded;
            this.theDocument.ProbeRemoved += TheDocumentProbeRemoved;
            this.theDocument.NewReadingOccured += TheDocumentNewReadingOccured;
            this.theDocument.UpdateDisplayFormat += TheDocumentUpdateDisplayFormat;
            this.theDocument.ReloadDataViewer += theDocument_ReloadDataViewer;

            superTooltip1 = new DevExpress.Utils.SuperToolTip()
            {
                AllowHtmlText = DevExpress.Utils.DefaultBoolean.True
            };

            tooltipTimer = new System.Windows.Forms.Timer
            {
                Interval = 500
            };

            tooltipTimer.Tick += ToolTipTimerTick;
            listOfProbeLabels = new ConcurrentDictionary<int, ProbeLabel>();

            // The first call to GetDefaultProbeLabelLocation steps from this point.
            lastDefaultLocation = new Point(20,20);
            w = ActualWidth / OldWidth;
            h = ActualHeight / OldHeight;


            // Saved labels are rebuilt only from probes the document still knows about. An entry
            // whose probe information comes back null is dropped from SavedLabels and gets no
            // label.
            if (informations != null)
            {
                Settings.SavedLabels.Clear();
                foreach (var information in informations)
                {
                    var probeInformation = theDocument.RequestProbeInformation(information.ProbeLabelID);
                    if (probeInformation != null)
                    {
                        CreateProbeLabel(probeInformation, information.DefaultLocation, information.Description);
                        Settings.SavedLabels.Add(new SavedProbeMapWindow.LabelInformation(information.ProbeLabelID, probeInformation.SerialNumber, information.DefaultLocation, information.Description));
                        // Before layout the actual sizes are zero, so the SizeChanged handlers
                        // repeat this placement once real sizes are known.
                        UpdateDescriptionLabelPosition(information.ProbeLabelID);
                    }
                }
            }

            // Setting these after the labels exist applies the lock state to the menus and the
            // description visibility to every label just created. ShowDescription is what first
            // hides each description text box.
            Locked = isReadOnly || isLocked;
            ShowDescriptionLabels = isLabelsShown;
            NotifyHostOfNewFormTitle();
        }

        /// <summary>
        /// Raised by the document, possibly off the UI thread. The reading is queued with
        /// BeginInvoke, so this handler returns without waiting for SetNewReading.
        /// </summary>
        private void TheDocumentNewReadingOccured(object sender, NewReadingEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SetNewReadingDelegate(SetNewReading), new CNewReading(e.iProbeID, e.reading));
        }

        /// <summary>
        /// Re-reads the formatter and rewrites each label's text from its stored Reading, so a new
        /// format shows without waiting for new readings.
        /// </summary>
        private void TheDocumentUpdateDisplayFormat(object sender, UpdateDisplayEventArgs e)
        {
            formatter = theDocument.RequestDisplayFormat();
            lock (listOfProbeLabels)
            {
                foreach (var probeLabel in listOfProbeLabels.Values)
                {
                        probeLabel.ReadingText = formatter.FormatForDisplay(probeLabel.ProbeLabelID, probeLabel.Reading, true);
                }
            }
        }

        /// <summary>
        /// Runs ProbeRemovedOnThread on the dispatcher with Invoke, so the raising thread waits
        /// until the label has been greyed.
        /// </summary>
        private void TheDocumentProbeRemoved(object sender, ProbeInformationEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new ProbeRemovedDelegate(ProbeRemovedOnThread), e.probeID);
        }

        /// <summary>
        /// Marshalled synchronously, the same way as TheDocumentProbeRemoved.
        /// </summary>
        private void TheDocumentProbeAdded(object sender, ProbeInformationEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new ProbeAddedDelegate(ProbeAddedOnThread), e.probeID);
        }
        public Guid ControlID { get { return Settings.ControlID; } }
        /// <summary>
        /// Null-tolerant form of DocumentID: it gives Guid.Empty when there is no document.
        /// </summary>
        public Guid DocumentGuid
        {
            get { return theDocument?.DocumentGuid ?? Guid.Empty; }
        }

        /// <summary>
        /// The lock state lives in Settings. The setter syncs the check mark on the lock menu item
        /// and enables the name, map, probes and description items only when the map is enabled and
        /// unlocked. It then raises LockedChanged and refreshes the host title, which shows
        /// [LOCKED].
        /// </summary>
        internal bool Locked
        {
            get { return Settings.IsLocked; }
            set
            {
                Settings.IsLocked = value;

                lockMapMenuItem.IsChecked = Settings.IsLocked;

                nameMenuItem.IsEnabled = IsMapEnabled && !Settings.IsLocked;
                mapMenuItem.IsEnabled = IsMapEnabled && !Settings.IsLocked;
                probesMenuItem.IsEnabled = IsMapEnabled && !Settings.IsLocked;
                showDescriptionsMenuItem.IsEnabled = IsMapEnabled && !Settings.IsLocked;

                LockedChanged?.Invoke(this, new EventArgs());

                NotifyHostOfNewFormTitle();
            }
        }

        internal event EventHandler LockedChanged;

        /// <summary>
        /// The setter pushes the flag to every label's ShowDescription, which also hides any open
        /// description text box. It then updates the menu check mark and raises
        /// ShowDescriptionLabelsChanged.
        /// </summary>
        internal bool ShowDescriptionLabels
        {
            get
            {
                return Settings.DescriptionLabelsShown;
            }
            set
            {
                Settings.DescriptionLabelsShown = value;

                foreach (var probeLabel in listOfProbeLabels.Values)
                {
                    probeLabel.ShowDescription = Settings.DescriptionLabelsShown;
                }

                showDescriptionsMenuItem.IsChecked = Settings.DescriptionLabelsShown;

                ShowDescriptionLabelsChanged?.Invoke(this, new EventArgs());
            }
        }

        internal event EventHandler ShowDescriptionLabelsChanged;

        /// <summary>
        /// Each read asks the host for the image. After unload it returns null, so a bound image
        /// clears.
        /// </summary>
        public BitmapImage BackgroundImage
        {
            get
            {
                if (hasBeenUnloaded)
                {
                    return null;
                }
                var theImage = getBackgroundImage(DocumentID, ControlID);
                return theImage;
            }
        }

        public string ControlName { get { return Settings.ControlName; } }
        internal Guid DocumentID { get { return theDocument.DocumentGuid; } }

        #endregion

        #region Public Probe Setting Methods

        /// <summary>
        /// Called when a probe's settings change. The description is replaced with the new name
        /// only while the user has not edited it by hand. Limits always update, but they take
        /// effect at the next Reading assignment, because colour is recomputed only there.
        /// </summary>
        public void UpdateProbeInfo(int probeID, string name, decimal highLimit, decimal lowLimit, decimal offset)
        {
            lock (listOfProbeLabels)
            {
                if (listOfProbeLabels.TryGetValue(probeID, out var probeLabel))
                {
                    if (!probeLabel.LabelEditedManually)
                    {
                        isAutoSetText = true;
                        probeLabel.DescriptionLabel.Content = name;
                        probeLabel.DescriptionTextBox.Text = name;
                        isAutoSetText = false;
                    }
                    probeLabel.HighLimit = highLimit;
                    probeLabel.LowLimit = lowLimit;
                }
            }
        }

        #endregion 

        #region Private Methods

        #region Thread Delegates

        private void ProbeAddedOnThread(int probeID)
        {
            var count = listOfProbeLabels.Count;
        }

        /// <summary>
        /// A removed probe keeps its label on the map, greyed out; SetNewReading makes it active
        /// again if readings for that ID arrive.
        /// </summary>
        private void ProbeRemovedOnThread(int probeID)
        {
            lock (listOfProbeLabels)
            {
                if (listOfProbeLabels.TryGetValue(probeID, out var probeInformation))
                {
                    probeInformation.Active = false;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher, and readings for probes without a label
        /// are ignored. Reading is assigned first, which recomputes the alarm colour, and then the
        /// text is set.
        /// </summary>
        private void SetNewReading(CNewReading newReading)
        {
            if (listOfProbeLabels.TryGetValue(newReading.ProbeID, out var prLabel))
            {
                prLabel.Reading = newReading.Reading;
                // Values below -273.15 are shown as ERROR instead of a formatted value. Reading
                // still stores them, so they still drive the alarm colour.
                prLabel.ReadingText = newReading.Reading < -273.15m
                    ? "ERROR"
                    : formatter.FormatForDisplay(newReading.ProbeID, newReading.Reading, true);
                
                // Any reading reactivates a label greyed by creation, removal or Reload.
                if (!prLabel.Active)
                {
                    prLabel.Active = true;
                }
            }
        }

        /// <summary>
        /// Hands out positions in 100-unit steps. While X is left of ActualWidth - 100, it moves
        /// right by 100 and Y is set to 30; otherwise X goes back to 30 and Y grows by 100. With
        /// ActualWidth 400 and the start (20,20), the calls give (120,30), (220,30), (320,30) and
        /// then (30,130).
        /// </summary>
        private Point GetDefaultProbeLabelLocation()
        {
            if (lastDefaultLocation.X < ActualWidth - 100)
            {
                lastDefaultLocation.X += 100;
                lastDefaultLocation.Y = 30;
            }
            else
            {
                lastDefaultLocation.X = 30;
                lastDefaultLocation.Y += 100;
            }
            return lastDefaultLocation;
        }

        #endregion
        #region Positioning

        /// <summary>
        /// Centres the description label and text box above the probe label. Left is the label's X
        /// plus half the width difference, and top is the label's Y minus the description's height.
        /// A label at (100,50), 120 wide, with a description 80 wide and 25 high, puts the
        /// description at (120,25).
        /// </summary>
        private static void UpdateDescriptionLabelPosition(ProbeLabel probeLabel)
        {
            Canvas.SetLeft(probeLabel.DescriptionLabel, probeLabel.Location.X + (probeLabel.ActualWidth - probeLabel.DescriptionLabel.ActualWidth) / 2);
            Canvas.SetTop(probeLabel.DescriptionLabel, probeLabel.Location.Y - probeLabel.DescriptionLabel.ActualHeight);
            Canvas.SetLeft(probeLabel.DescriptionTextBox, probeLabel.Location.X + (probeLabel.ActualWidth - probeLabel.DescriptionTextBox.ActualWidth) / 2);
            Canvas.SetTop(probeLabel.DescriptionTextBox, probeLabel.Location.Y - probeLabel.DescriptionTextBox.ActualHeight);
        }

        /// <summary>
        /// Same placement as the static overload, but found by probe ID; it does nothing when no
        /// label has that ID.
        /// </summary>
        private void UpdateDescriptionLabelPosition(int probeLabelID)
        {
            if (listOfProbeLabels.TryGetValue(probeLabelID, out var probeLabel))
            {
                Canvas.SetLeft(probeLabel.DescriptionLabel, probeLabel.Location.X + (probeLabel.ActualWidth - probeLabel.DescriptionLabel.ActualWidth) / 2);
                Canvas.SetTop(probeLabel.DescriptionLabel, probeLabel.Location.Y - probeLabel.DescriptionLabel.ActualHeight);
                Canvas.SetLeft(probeLabel.DescriptionTextBox, probeLabel.Location.X + (probeLabel.ActualWidth - probeLabel.DescriptionTextBox.ActualWidth) / 2);
                Canvas.SetTop(probeLabel.DescriptionTextBox, probeLabel.Location.Y - probeLabel.DescriptionTextBox.ActualHeight);
            }
        }
#endregion


        #region Methods Called From Host

        /// <summary>
        /// Greys every label; each one becomes active again at its next reading through
        /// SetNewReading.
        /// </summary>
        public void Reload(bool b)
        {
            lock (listOfProbeLabels)
            {
                foreach (var probeLabel in listOfProbeLabels.Values)
                {
                    probeLabel.Active = false;
                }
            }
        }

        /// <summary>
        /// Lets the user pick an image file, re-encodes it as PNG in memory and hands it to the
        /// host. It then raises BackgroundImage so the binding fetches the stored image back
        /// through getBackgroundImage.
        /// </summary>
        public void SelectMap()
        {
            var ofd = new System.Windows.Forms.OpenFileDialog
            {
                Filter = @"Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG"
            };

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The stream is disposed when this block ends, so setBitmapImage has to read
                    // it before it returns.
                    using (var ms = new MemoryStream())
                    {
                        var image = System.Drawing.Image.FromFile(ofd.FileName);
                        image.Save(ms, ImageFormat.Png);

                        setBitmapImage(DocumentID, ControlID, ms);
                        NotifyPropertyChanged("BackgroundImage");
                    }
                }
                catch (Exception)
                {
                    // Any exception while loading, converting or storing the image ends up here,
                    // and NotifyPropertyChanged is then skipped.
                    DevExpress.XtraEditors.XtraMessageBox.Show("The file is invalid.", "ThermaData™ Studio", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// Shows the probe chooser with the IDs already on the map. It then adds labels for newly
        /// chosen probes and removes labels for deselected ones, keeping SavedLabels in step.
        /// </summary>
        public void SelectProbesToShow()
        {
            var probeListToUpdate = new List<int>();
            // The current IDs are snapshotted under the lock, so the dialog gets a fixed list.
            lock (listOfProbeLabels)
            {
                foreach (var probeInfo in listOfProbeLabels)
                {
                    probeListToUpdate.Add(probeInfo.Key);
                }
            }

            using (var probesForm = new ProbesForm(theDocument.RequestListOfProbes(), probeListToUpdate, Settings.ControlName))
            {
                // The dialog is owned by the host window from getParentHandle, so it is modal to
                // that window.
                if (probesForm.ShowDialog(new Win32Window(getParentHandle())) == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (int probeID in probesForm.ListToCreate)
                    {
                        // IDs already on the map are skipped, so a probe never gets a second label
                        // here.
                        if (!listOfProbeLabels.ContainsKey(probeID))
                        {
                            var information = theDocument.RequestProbeInformation(probeID);
                            if (information != null)
                            {
                                // The probe name becomes the description when present; otherwise
                                // the description stays empty.
                                var description = String.Empty;
                                if (!string.IsNullOrEmpty(information.Name))
                                {
                                    description = information.Name;
                                }
                                CreateProbeLabel(information, GetDefaultProbeLabelLocation(), description);
                                UpdateLabelInformation(new SavedProbeMapWindow.LabelInformation(probeID, information.SerialNumber, GetDefaultProbeLabelLocation(), description));
                                UpdateDescriptionLabelPosition(probeID);
                            }
                        }
                    }

                    foreach (var id in probesForm.ListToRemove)
                    {
                        if (listOfProbeLabels.TryGetValue(id, out var label))
                        {
                            // The break ends the loop right after Remove, so only the first
                            // matching entry is removed and enumeration does not continue over the
                            // changed collection.
                            foreach (var information in Settings.SavedLabels)
                            {
                                if (information.ProbeLabelID == id)
                                {
                                    Settings.SavedLabels.Remove(information);
                                    break;
                                }
                            }
                            RemoveProbeLabel(label.ProbeLabelID);
                        }
                    }
                    // Reapplying the current setting runs ShowDescription on the new labels, which
                    // CreateProbeLabel leaves unset. Their text boxes are then hidden and their
                    // description labels shown or hidden to match.
                    ShowDescriptionLabels = Settings.DescriptionLabelsShown;
                }
            }
        }

        /// <summary>
        /// Updates the saved entry with the same probe ID in place, or appends the given entry when
        /// none matches.
        /// </summary>
        private void UpdateLabelInformation(SavedProbeMapWindow.LabelInformation information)
        {
            foreach(var labelInformation in Settings.SavedLabels)
            {
                if(labelInformation.ProbeLabelID == information.ProbeLabelID)
                {
                    labelInformation.DefaultLocation = information.DefaultLocation;
                    labelInformation.Description = information.Description;
                    return;
                }
            }
            Settings.SavedLabels.Add(information);
        }

        #endregion

        #region Forms Events

        /// <summary>
        /// Refreshes the host title once the canvas has loaded.
        /// </summary>
        private void canvas1_Loaded(object sender, RoutedEventArgs e)
        {
            NotifyHostOfNewFormTitle();
            e.Handled = true;
        }

        /// <summary>
        /// Detaches from the document and the timer so they stop calling into this control, then
        /// marks it unloaded. It raises BackgroundImage so the binding reads null, and finally
        /// drops Settings.
        /// </summary>
        private void canvas1_Unloaded(object sender, RoutedEventArgs e)
        {
            theDocument.ProbeAdded -= TheDocumentProbeAdded;
            theDocument.ProbeRemoved -= TheDocumentProbeRemoved;
            theDocument.NewReadingOccured -= TheDocumentNewReadingOccured;
            theDocument.UpdateDisplayFormat -= TheDocumentUpdateDisplayFormat;
            theDocument.ReloadDataViewer -= theDocument_ReloadDataViewer;
            tooltipTimer.Tick -= ToolTipTimerTick;
            hasBeenUnloaded = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BackgroundImage"));
            Settings = null;
            e.Handled = true;
        }

        /// <summary>
        /// On a document reload only the title is refreshed, so it picks up the document's current
        /// FileNameTitleString.
        /// </summary>
        private void theDocument_ReloadDataViewer(object sender, ReloadDataViewerEventArgs e)
        {
            NotifyHostOfNewFormTitle();
        }

        #endregion

        #region Handling Probe Labels.
        /// <summary>
        /// Builds three canvas elements for one probe: the ProbeLabel, its read-only description
        /// Label and the TextBox used to edit the description, with the label's content bound to
        /// the box's text. The probe label is registered in listOfProbeLabels and starts greyed
        /// until a reading arrives. Null probe information creates nothing.
        /// </summary>
        private void CreateProbeLabel(IProbeInformation probeInfo, Point location, string description)
        {
            if (probeInfo == null)
                return;

            var probeLabel = new ProbeLabel(probeInfo.iProbeID, probeInfo.HighLimit, probeInfo.LowLimit, (ProbeTypeClass)probeInfo.ProbeTypeClass)
            {
                Location = location,
                Height = 26
            };

            // The given location is stored unscaled as DefaultLocation, which places it in the 600
            // by 400 reference space used by canvas1_SizeChanged and printing.
            probeLabel.DefaultLocation = probeLabel.Location;
            Canvas.SetLeft(probeLabel, probeLabel.Location.X);
            Canvas.SetTop(probeLabel, probeLabel.Location.Y);

            Panel.SetZIndex(probeLabel, ++zIndex);
            // All three elements share the context menu found in the resource dictionary under the
            // key Properties.Resources.CreateProbeLabel.
            probeLabel.ContextMenu = Resources[Properties.Resources.CreateProbeLabel] as ContextMenu;
            var superToolTipProvider = new ProbeImageSuperTooltipProvider(probeLabel);

            // The tooltip provider is kept in Tag, where ShowSuperTooltip and HideSuperTooltip
            // look for it.
            probeLabel.Tag = superToolTipProvider;

            superTooltip1 = new DevExpress.Utils.SuperToolTip()
            {
                AllowHtmlText = DevExpress.Utils.DefaultBoolean.True
            };

            // Only a last reading above -5555.55 is applied; otherwise the label keeps its initial
            // text and a zero Reading.
            if (probeInfo.LastReading > -5555.55m)
            {
                probeLabel.Reading = probeInfo.LastReading;
                probeLabel.ReadingText = formatter.FormatForDisplay(probeInfo.iProbeID, probeInfo.LastReading, true);
            }

            probeLabel.MouseEnter += ProbeLabel_MouseEnter;
            probeLabel.MouseDown += ProbeLabelMouseDown;
            probeLabel.MouseLeave += ProbeLabelMouseLeave;

            probeLabel.SizeChanged += ProbeLabelSizeChanged;

            listOfProbeLabels.TryAdd(probeInfo.iProbeID, probeLabel);
            canvas1.Children.Add(probeLabel);

            // Tag holds the probe ID, so the mouse and size handlers can find the owning
            // ProbeLabel.
            var label = new Label
            {
                Tag = probeLabel.ProbeLabelID,
                Background = Brushes.White,
                FontSize = 12,
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Black,
                Height = 25,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Visibility = Settings.DescriptionLabelsShown ? Visibility.Visible : Visibility.Hidden,
                ContextMenu = Resources[Properties.Resources.CreateProbeLabel] as ContextMenu
            };
            label.MouseDown += DescriptionLabelMouseDown;
            label.SizeChanged += DescriptionLabelSizeChanged;

            // The description shares the probe label's z-index, so it stays in the same layer.
            Panel.SetZIndex(label, zIndex);
            probeLabel.DescriptionLabel = label;

            canvas1.Children.Add(label);

            var textbox = new TextBox
            {
                Tag = probeLabel.ProbeLabelID,
                Text = description == Properties.Resources.SR___ ? Properties.Resources.Untitled : description,
                FontSize = 12,
                Background = Brushes.White,
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Black,
                Height = 25,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Visibility = Settings.DescriptionLabelsShown ? Visibility.Visible : Visibility.Hidden,
                ContextMenu = Resources[Properties.Resources.CreateProbeLabel] as ContextMenu
            };

            textbox.TextChanged += descriptionTextBox_TextChanged;
            textbox.SizeChanged += DescriptionTextBoxSizeChanged;
            Panel.SetZIndex(textbox, zIndex);
            probeLabel.DescriptionTextBox = textbox;

            // Binding the label's Content to the box's Text makes the label follow what is typed
            // while the box is in edit mode.
            var binding = new Binding("Text") { Source = textbox };

            BindingOperations.SetBinding(label, ContentProperty, binding);

            // ShowDescription is still false at this point, so this only records the flag and
            // leaves the visibility set above.
            probeLabel.EditMode = false;

            canvas1.Children.Add(textbox);

            // Set last because the Active setter writes to DescriptionLabel, which must already be
            // assigned. The label stays grey until SetNewReading activates it.
            probeLabel.Active = false;
        }

        /// <summary>
        /// Marks a description as user-edited, which stops UpdateProbeInfo from overwriting it.
        /// Changes made by UpdateProbeInfo itself are ignored through isAutoSetText, and the probe
        /// ID comes from the box's Tag.
        /// </summary>
        private void descriptionTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!isAutoSetText && sender is FrameworkElement element && element.Tag is int)
            {
                var probeID = (int)element.Tag;
                if (listOfProbeLabels.TryGetValue(probeID, out var probeLabel))
                {
                    probeLabel.LabelEditedManually = true;
                }
            }
        }

        /// <summary>
        /// A left click on a description of an unlocked map opens its text box. The event is marked
        /// handled even when locked, so it does not bubble to canvas1_MouseDown, which would end
        /// edit mode at once.
        /// </summary>
        private void DescriptionLabelMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!Locked)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    var desc = (Label)sender;
                    if (desc.Tag is int)
                    {
                        var probeID = (int)desc.Tag;
                        if (listOfProbeLabels.TryGetValue(probeID, out var probeLabel))
                        {
                            probeLabel.EditMode = true;
                        }
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// A description's width follows its text, so every size change re-centres it over its
        /// probe label.
        /// </summary>
        private void DescriptionLabelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is Label label))
                return;

            UpdateDescriptionLabelPosition((int)label.Tag);
        }

        private void DescriptionTextBoxSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is TextBox textbox))
                return;

            UpdateDescriptionLabelPosition((int)textbox.Tag);
        }

        /// <summary>
        /// Takes the label out of the dictionary and removes it and its description label from the
        /// canvas; an unknown ID does nothing.
        /// </summary>
        private void RemoveProbeLabel(int probeLabelID)
        {
            if (listOfProbeLabels.TryRemove(probeLabelID, out var probeLabel))
            {
                canvas1.Children.Remove(probeLabel.DescriptionLabel);
                canvas1.Children.Remove(probeLabel);
            }
        }

        /// <summary>
        /// Starts a drag on a left click when the map is unlocked. The grab offset is kept, the
        /// label and its description become half transparent, and both move to a new top z-index.
        /// Any tooltip is hidden first, and the event is handled so that canvas1_MouseDown does not
        /// run.
        /// </summary>
        private void ProbeLabelMouseDown(object sender, MouseButtonEventArgs e)
        {
            HideSuperTooltip();
            if (e.ChangedButton == MouseButton.Left)
            {
                if (!Settings.IsLocked)
                {
                    hookedProbeLabel = sender as ProbeLabel;
                    if (hookedProbeLabel != null)
                    {
                        moveOffset = new Point(e.GetPosition(hookedProbeLabel).X, e.GetPosition(hookedProbeLabel).Y);
                        hookedProbeLabel.Opacity = 0.5;
                        Panel.SetZIndex(hookedProbeLabel, ++zIndex);
                        Panel.SetZIndex(hookedProbeLabel.DescriptionLabel, zIndex);
                        if (Settings.DescriptionLabelsShown)
                            hookedProbeLabel.DescriptionLabel.Opacity = 0.5;
                    }
                }
            }
            e.Handled = true;
        }
        /// <summary>
        /// Fires 500 ms after MouseEnter. The timer is stopped so it does not repeat, then the
        /// tooltip for the last entered label is shown.
        /// </summary>
        private void ToolTipTimerTick(object sender, EventArgs e)
        {
            tooltipTimer.Stop();
            if (lastProbeLabelID != -1)
            {
                ShowSuperTooltip(lastProbeLabelID);
            }
        }
        /// <summary>
        /// Builds the tooltip from fresh probe information. When the serial number differs from the
        /// SR___ resource string, it shows the probe name, the description with the probe type
        /// image, and the type, serial number and formatted high and low limits; otherwise it shows
        /// a generic information title and text. Nothing happens if the label, its provider or the
        /// probe information is missing.
        /// </summary>
        private void ShowSuperTooltip(int probeLabelID)
        {
            if (listOfProbeLabels.TryGetValue(probeLabelID, out var probeLabel))
            {
                if (probeLabel.Tag is ProbeImageSuperTooltipProvider superToolTipProvider)
                {
                    var probeInformation =
                        theDocument.RequestProbeInformation(probeLabel.ProbeLabelID);

                    if (probeInformation == null)
                        return;

                    if (probeInformation.SerialNumber != Properties.Resources.SR___)
                    {
                        StringBuilder builder = new StringBuilder();
                        builder.Append(Properties.Resources.Type);
                        builder.Append(probeInformation.ProbeType.TypeName);
                        builder.AppendLine();
                        builder.AppendLine();
                        builder.Append(Properties.Resources.Number);
                        builder.Append(probeInformation.SerialNumber);
                        builder.AppendLine();
                        builder.AppendLine();
                        builder.Append(Properties.Resources.Limit);
                        builder.Append(formatter.FormatForDisplay(probeInformation.iProbeID, probeInformation.HighLimit, true));
                        builder.AppendLine();
                        builder.AppendLine();
                        builder.Append(Properties.Resources.LowLimit);
                        builder.Append(formatter.FormatForDisplay(probeInformation.iProbeID, probeInformation.LowLimit, true));

                        // The colour of the image's top-left pixel becomes transparent.
                        System.Drawing.Bitmap im = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(probeInformation.ProbeType.ProbeImage));
                        im.MakeTransparent(im.GetPixel(0, 0));

                        DevExpress.Utils.ToolTipItem item1 = new DevExpress.Utils.ToolTipItem
                        {
                            Text = (string)probeLabel.DescriptionLabel.Content
                        };

                        DevExpress.Utils.ToolTipItem item2 = new DevExpress.Utils.ToolTipItem
                        {
                            Text = builder.ToString()
                        };

                        item1.ImageOptions.Image = im;

                        superTooltip1.Items.AddTitle(probeInformation.Name);
                        superTooltip1.Items.Add(item1);
                        superTooltip1.Items.AddSeparator();
                        superTooltip1.Items.Add(item2);
                    }
                    else
                    {
                        superTooltip1.Items.AddTitle(Properties.Resources.Information);
                        superTooltip1.Items.Add(new DevExpress.Utils.ToolTipItem { Text = (string)probeLabel.DescriptionLabel.Content });
                        superTooltip1.Items.AddSeparator();
                        superTooltip1.Items.Add(new DevExpress.Utils.ToolTipItem { Text = Properties.Resources.Info });
                    }
                    superToolTipProvider.Show();
                    lastProbeLabelID = probeLabel.ProbeLabelID;
                }
            }
        }

        /// <summary>
        /// Hides the tooltip of the last entered label and stops the timer, so a pending tooltip
        /// does not open after the mouse leaves or clicks.
        /// </summary>
        private void HideSuperTooltip()
        {
            if (lastProbeLabelID == -1)
                return;

            if (listOfProbeLabels.TryGetValue(lastProbeLabelID, out var probeLabel))
            {
                if (probeLabel.Tag is ProbeImageSuperTooltipProvider superToolTipProvider)
                {
                    superToolTipProvider.Hide();
                    tooltipTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Rescales every label from its DefaultLocation to the new size. At 900 by 600 both
        /// factors are 1.5, so a DefaultLocation of (100,50) lands at (150,75), and the description
        /// is re-centred above it. Location is updated too, so dragging and description placement
        /// work in on-screen coordinates. Zero factors, as when the control has no size, skip the
        /// loop.
        /// </summary>
        private void canvas1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (OldWidth != ActualWidth || OldHeight != ActualHeight)
            {
                w = ActualWidth / OldWidth;
                h = ActualHeight / OldHeight;

                if (w != 0 && h != 0)
                {
                    foreach (var probeLabel in listOfProbeLabels)
                    {
                        var label = probeLabel.Value;
                        Point p = new Point(label.DefaultLocation.X * w, label.DefaultLocation.Y * h);

                        Canvas.SetLeft(label, p.X);
                        Canvas.SetTop(label, p.Y);

                        label.Location = p;
                        Canvas.SetLeft(label.DescriptionLabel, p.X + (label.ActualWidth - label.DescriptionLabel.ActualWidth) / 2);
                        Canvas.SetTop(label.DescriptionLabel, p.Y - label.DescriptionLabel.ActualHeight);

                        Canvas.SetLeft(label.DescriptionTextBox, p.X + (label.ActualWidth - label.DescriptionTextBox.ActualWidth) / 2);
                        Canvas.SetTop(label.DescriptionTextBox, p.Y - label.DescriptionTextBox.ActualHeight);
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// A click on empty canvas commits every description in edit mode: its text goes into the
        /// matching saved entries, and the box is swapped back for the label. Clicks on probe
        /// labels and descriptions do not reach here, because their handlers mark the event
        /// handled.
        /// </summary>
        private void canvas1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            foreach (var probeLabel in listOfProbeLabels.Values)
            {
                if (probeLabel.EditMode)
                {
                    foreach (var information in Settings.SavedLabels)
                    {
                        if (information.ProbeLabelID == probeLabel.ProbeLabelID)
                        {
                            information.Description = probeLabel.DescriptionTextBox.Text;
                        }
                    }
                    probeLabel.EditMode = false;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// While dragging, keeps the grabbed point under the cursor and moves the description with
        /// the label. DefaultLocation is left alone until mouse up.
        /// </summary>
        private void canvas1_MouseMove(object sender, MouseEventArgs e)
        {
            if (hookedProbeLabel != null)
            {
                Canvas.SetLeft(hookedProbeLabel, e.GetPosition(canvas1).X - moveOffset.X);
                Canvas.SetTop(hookedProbeLabel, e.GetPosition(canvas1).Y - moveOffset.Y);

                hookedProbeLabel.Location = new Point(e.GetPosition(canvas1).X - moveOffset.X, e.GetPosition(canvas1).Y - moveOffset.Y);
                UpdateDescriptionLabelPosition(hookedProbeLabel);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ends a drag. The final position becomes Location, and dividing it by the current scale
        /// factors turns it back into the 600 by 400 reference space for DefaultLocation, which is
        /// then copied into the saved entry. At scale 1.5, a drop at (150,75) saves (100,50).
        /// Opacity is restored before hookedProbeLabel is cleared.
        /// </summary>
        private void canvas1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (hookedProbeLabel != null)
            {
                Canvas.SetLeft(hookedProbeLabel, e.GetPosition(canvas1).X - moveOffset.X);
                Canvas.SetTop(hookedProbeLabel, e.GetPosition(canvas1).Y - moveOffset.Y);

                hookedProbeLabel.Location = new Point(e.GetPosition(canvas1).X - moveOffset.X, e.GetPosition(canvas1).Y - moveOffset.Y);
                hookedProbeLabel.DefaultLocation = new Point(hookedProbeLabel.Location.X / w, hookedProbeLabel.Location.Y / h);
                Canvas.SetLeft(hookedProbeLabel.DescriptionLabel, hookedProbeLabel.Location.X + (hookedProbeLabel.ActualWidth - hookedProbeLabel.DescriptionLabel.ActualWidth) / 2);
                Canvas.SetTop(hookedProbeLabel.DescriptionLabel, hookedProbeLabel.Location.Y - hookedProbeLabel.DescriptionLabel.ActualHeight);

                hookedProbeLabel.Opacity = 1;
                if (Settings.DescriptionLabelsShown)
                    hookedProbeLabel.DescriptionLabel.Opacity = 1;

                foreach (var information in Settings.SavedLabels)
                {
                    if (information.ProbeLabelID == hookedProbeLabel.ProbeLabelID)
                    {
                        information.DefaultLocation = hookedProbeLabel.DefaultLocation;
                    }
                }

                hookedProbeLabel = null;
                e.Handled = true;
            }
        }

        #endregion

        #region ContextMenu Items

        public bool IsMapEnabled => _isMapEnabled;

        /// <summary>
        /// Renames the map through a modal DescriptionForm; on OK the new name goes into Settings
        /// and the host title is refreshed.
        /// </summary>
        private void nameMenuItem_Click(object sender, RoutedEventArgs e)
        {
            using (DescriptionForm form = new DescriptionForm(Properties.Resources.FormTitle, Settings.ControlName, true))
            {
                form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Settings.ControlName = form.Description;
                    NotifyHostOfNewFormTitle();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sends FormTitle to the host under this control's ID.
        /// </summary>
        private void NotifyHostOfNewFormTitle()
        {
            updateTitle(Settings.ControlID, FormTitle);
        }

        /// <summary>
        /// Gives "Probe Map - name [LOCKED] - file" when locked, and "Probe Map - name  - file"
        /// with two spaces when unlocked. The file part is the document's FileNameTitleString.
        /// </summary>
        internal string FormTitle
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Probe Map - ");
                sb.Append(Settings.ControlName);
                sb.Append(" ");
                if (Locked)
                {
                    sb.Append("[LOCKED]");
                }
                sb.Append(" - ");
                sb.Append(theDocument.FileNameTitleString);

                return sb.ToString();
            }
        }

        private void mapMenuItem_Click(object sender, RoutedEventArgs e)
        {

            SelectMap();
            e.Handled = true;
        }

        private void probesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SelectProbesToShow();
            e.Handled = true;
        }

        private void lockMapMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Locked = !Locked;
            e.Handled = true;
        }

        private void showDescriptionsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ShowDescriptionLabels = !ShowDescriptionLabels;
            e.Handled = true;
        }

        /// <summary>
        /// A probe label's width follows its reading text, so its description is re-centred on
        /// every size change.
        /// </summary>
        private static void ProbeLabelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateDescriptionLabelPosition((ProbeLabel)sender);
        }

        /// <summary>
        /// No tooltip is started while a label is being dragged.
        /// </summary>
        private void ProbeLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            if (hookedProbeLabel == null)
            {
                lastProbeLabelID = ((ProbeLabel)sender).ProbeLabelID;
                tooltipTimer.Start();
            }
            e.Handled = true;
        }

        private void ProbeLabelMouseLeave(object sender, MouseEventArgs e)
        {
            HideSuperTooltip();
            e.Handled = true;
        }

        #endregion
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised with "BackgroundImage" when the image is replaced or the control unloads.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }


        #endregion

        #region Printing

        /// <summary>
        /// After the user confirms the print dialog, prints this control in landscape as it appears
        /// on screen.
        /// </summary>
        public void Print()
        {
            PrintDialog pd = new PrintDialog();
            pd.PrintTicket.PageOrientation = PageOrientation.Landscape;
            if (pd.ShowDialog() == true)
            {
                pd.PrintVisual(this, Properties.Resources.Print);
            }
        }

        /// <summary>
        /// Shows the page built by CreateFixedDocument in a modal window.
        /// </summary>
        public void PrintPreview()
        {
            DocumentViewer dv = new DocumentViewer
            {
                Document = CreateFixedDocument()
            };
            Window w = new Window
            {
                Content = dv,
                Title = Properties.Resources.Preview
            };
            w.ShowDialog();
        }

        /// <summary>
        /// Lays out one landscape letter page: WPF units are 96 per inch, so 96 × 11 by 96 × 8.5 is
        /// 1056 by 816. A title with the current time sits at (40,20). A canvas 976 by 736 at
        /// (40,40) holds the background image and new copies of every label.
        /// </summary>
        private IDocumentPaginatorSource CreateFixedDocument()
        {
            FixedDocument document = new FixedDocument();
            document.DocumentPaginator.PageSize = new Size(96 * 11, 96 * 8.5);

            PageContent pageContent = new PageContent();
            FixedPage fp = new FixedPage
            {
                Width = 96 * 11,
                Height = 96 * 8.5
            };

            TextBlock textBlock = new TextBlock
            {
                FontSize = 12,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = HorizontalAlignment.Center,
                Text = Properties.Resources.Report + DateTime.Now
            };

            FixedPage.SetLeft(textBlock, 40);
            FixedPage.SetTop(textBlock, 20);

            fp.Children.Add(textBlock);

            var canvas = new Canvas
            {
                Width = 96 * 11 - 80,
                Height = 96 * 8.5 - 80
            };

            try
            {
                // If the image cannot be fetched or turned into a brush, the canvas gets a white
                // background instead.
                canvas.Background = new ImageBrush(getBackgroundImage(DocumentID, ControlID));
            }
            catch (Exception)
            {
                canvas.Background = Brushes.White;
            }

            Border border = new Border
            {
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.Black,
                Width = canvas.Width,
                Height = canvas.Height
            };

            canvas.Children.Add(border);

            lock (listOfProbeLabels)
            {
                foreach (var entry in listOfProbeLabels)
                {
                    var source = entry.Value;
                    // New elements are built instead of reusing the on-screen ones, because a WPF
                    // element can have only one parent. Setting Reading in the initializer
                    // recomputes the alarm colour for the copy.
                    var probeLabel = new ProbeLabel(source.ProbeLabelID, source.HighLimit, source.LowLimit, source.ProbeTypeClass)
                    {
                        Reading = source.Reading,
                        ReadingText = source.ReadingText,
                        Height = source.ActualHeight,
                        Width = source.ActualWidth
                    };

                    // Positions come from DefaultLocation scaled to the print canvas, X × 976 /
                    // 600 and Y × 736 / 400, so (300,200) prints at (488,368).
                    Canvas.SetLeft(probeLabel, source.DefaultLocation.X * canvas.Width / OldWidth);
                    Canvas.SetTop(probeLabel, source.DefaultLocation.Y * canvas.Height / OldHeight);

                    canvas.Children.Add(probeLabel);

                    // Descriptions are copied only when they are shown on screen, and they are
                    // centred above the copy the same way as in UpdateDescriptionLabelPosition.
                    if (Settings.DescriptionLabelsShown)
                    {
                        Label descriptionLabel = new Label
                        {
                            Content = source.DescriptionLabel.Content,
                            Background = source.DescriptionLabel.Background,
                            BorderBrush = source.DescriptionLabel.BorderBrush,
                            BorderThickness = source.DescriptionLabel.BorderThickness,
                            FontWeight = source.DescriptionLabel.FontWeight,
                            FontFamily = source.DescriptionLabel.FontFamily,
                            Foreground = source.DescriptionLabel.Foreground,
                            FontSize = source.DescriptionLabel.FontSize,
                            Width = source.DescriptionLabel.ActualWidth,
                            Height = source.DescriptionLabel.ActualHeight
                        };

                        Canvas.SetLeft(descriptionLabel, source.DefaultLocation.X * canvas.Width / OldWidth + (source.ActualWidth - descriptionLabel.Width) / 2);
                        Canvas.SetTop(descriptionLabel, source.DefaultLocation.Y * canvas.Height / OldHeight - descriptionLabel.Height);

                        canvas.Children.Add(descriptionLabel);
                    }
                }
            }

            FixedPage.SetLeft(canvas, 40);
            FixedPage.SetTop(canvas, 40);

            fp.Children.Add(canvas);
            // Arranging and updating layout here gives the page its final size and element
            // positions before it is shown.
            fp.Arrange(new Rect(new Point(), new Size(96 * 11, 96 * 8.5)));
            fp.UpdateLayout();

            ((IAddChild)pageContent).AddChild(fp);
            document.Pages.Add(pageContent);

            return document;
        }

        #endregion

        #region Save Settings As Default

        /// <summary>
        /// Asks the host to store this document's settings as the default; with no callback nothing
        /// happens.
        /// </summary>
        private void SaveMapsAsDefault_OnClick(object sender, RoutedEventArgs e)
        {
            _saveDocumentSettingsAsDefault?.Invoke(DocumentGuid);
            e.Handled = true;
        }

        #endregion
        #region SaveSettings

        public void SaveSettings()
        {
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Carries a probe ID and a reading through Dispatcher.BeginInvoke to SetNewReading.
        /// </summary>
        private class CNewReading
        {
            public CNewReading(int probeID, decimal reading)
            {
                ProbeID = probeID;
                Reading = reading;
            }

            public int ProbeID { get; private set; }

            public decimal Reading { get; private set; }
        }

        /// <summary>
        /// Grid for one probe: a 22-wide icon column chosen by probe type and a reading text
        /// column, framed by a border. It keeps the reading and limits and derives the alarm colour
        /// from them. It also holds the description Label and TextBox that CreateProbeLabel
        /// creates, plus Location on screen and DefaultLocation in the 600 by 400 reference space.
        /// </summary>
        private class ProbeLabel : Grid
        {
            private readonly int _probeLabelID;
            private decimal _reading;
            private decimal _highLimit;
            private decimal _lowLimit;
            private bool labelEditedManually;
            private bool _active;
            private AlarmState _alarmState;
            private readonly TextBlock _textBlock;
            private readonly Border _border;
            private bool _editMode;
            private bool _showDescription;

            public ProbeLabel(int probeLabelID, decimal highLimit, decimal lowLimit, ProbeTypeClass probeTypeClass)
            {
                labelEditedManually = false;
                Background = Brushes.White;
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(22) });
                ColumnDefinitions.Add(new ColumnDefinition());
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(26) });
                ProbeTypeClass = probeTypeClass;

                System.Drawing.Bitmap bitmap;
                switch (ProbeTypeClass)
                {
                    case ProbeTypeClass.Temperature:
                        bitmap = Properties.Resources.ProbeMapAddIn_temperature;
                        break;
                    case ProbeTypeClass.Humidity:
                        bitmap = Properties.Resources.ProbeMapAddIn_humidity;
                        break;
                    case ProbeTypeClass.Voltage:
                        bitmap = Properties.Resources.ProbeMapAddIn_voltage;
                        break;
                    default:
                        bitmap = Properties.Resources.unknown1;
                        break;
                }

                // Converts the GDI bitmap into a WPF image source through an HBITMAP.
                BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                var image = new Image
                {
                    Source = bitmapSource,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Stretch = Stretch.None
                };
                SetColumn(image, 0);
                Children.Add(image);

                _textBlock = new TextBlock
                {
                    Text = Properties.Resources.SR______,
                    FontSize = 12,
                    FontWeight = FontWeights.Bold,
                    TextAlignment = TextAlignment.Left,
                    Background = Brushes.White,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    ClipToBounds = true,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                SetColumn(_textBlock, 1);
                SetRow(_textBlock, 0);
                Children.Add(_textBlock);

                // The border spans both columns and is added last, so it is drawn over the icon
                // and text.
                _border = new Border
                {
                    BorderBrush = Brushes.Black,
                    BorderThickness = new Thickness(2)
                };
                SetColumn(_border, 0);
                SetColumnSpan(_border, 2);
                SetRow(_border, 0);
                Children.Add(_border);

                _probeLabelID = probeLabelID;
                _lowLimit = lowLimit;
                _highLimit = highLimit;
                // Set directly rather than through Active, because that setter writes to
                // DescriptionLabel, which is still null here.
                _active = true;
            }

            public bool LabelEditedManually
            {
                get { return labelEditedManually; }
                set { labelEditedManually = value; }
            }

            public int ProbeLabelID
            {
                get { return _probeLabelID; }
            }

            /// <summary>
            /// When active, the border and description are black and the reading text takes its
            /// alarm-state colour; when inactive, everything is grey. The alarm state is kept while
            /// grey, so reactivating restores the right colour. DescriptionLabel must be assigned
            /// before this is set.
            /// </summary>
            public bool Active
            {
                get { return _active; }
                set
                {
                    _active = value;
                    if (_active)
                    {
                        _border.BorderBrush = Brushes.Black;
                        switch (_alarmState)
                        {
                            case AlarmState.LowLimitAlarm:
                                _textBlock.Foreground = Brushes.Blue;
                                break;
                            case AlarmState.Normal:
                                _textBlock.Foreground = Brushes.Black;
                                break;
                            case AlarmState.HighLimitAlarm:
                                _textBlock.Foreground = Brushes.Red;
                                break;
                        }
                        DescriptionLabel.BorderBrush = Brushes.Black;
                        DescriptionLabel.Foreground = Brushes.Black;
                    }
                    else
                    {
                        _border.BorderBrush = Brushes.Gray;
                        _textBlock.Foreground = Brushes.Gray;
                        DescriptionLabel.BorderBrush = Brushes.Gray;
                        DescriptionLabel.Foreground = Brushes.Gray;
                    }
                }
            }

            /// <summary>
            /// Compares the value with the limits: above HighLimit is red, below LowLimit is blue,
            /// and anything else, including a value equal to a limit, is black. With limits 10 and
            /// 30, a reading of 35 turns red and 5 turns blue. The brush changes only when the
            /// state changes, so an inactive label's grey text stays grey until Active is set.
            /// </summary>
            public decimal Reading
            {
                get { return _reading; }
                set
                {
                    _reading = value;
                    if (_reading > _highLimit)
                    {
                        if (_alarmState != AlarmState.HighLimitAlarm)
                        {
                            _textBlock.Foreground = Brushes.Red;
                            _alarmState = AlarmState.HighLimitAlarm;
                        }
                    }
                    else if (_reading < _lowLimit)
                    {
                        if (_alarmState != AlarmState.LowLimitAlarm)
                        {
                            _textBlock.Foreground = Brushes.Blue;
                            _alarmState = AlarmState.LowLimitAlarm;
                        }
                    }
                    else if (_alarmState != AlarmState.Normal)
                    {
                        _textBlock.Foreground = Brushes.Black;
                        _alarmState = AlarmState.Normal;
                    }
                }
            }

            /// <summary>
            /// Changing a limit does not recolour the label until the next Reading assignment.
            /// </summary>
            public decimal HighLimit
            {
                get { return _highLimit; }
                set { _highLimit = value; }
            }

            public decimal LowLimit
            {
                get { return _lowLimit; }
                set { _lowLimit = value; }
            }

            public Label DescriptionLabel { get; set; }

            public TextBox DescriptionTextBox { get; set; }

            public Point Location { get; set; }

            public Point DefaultLocation { get; set; }

            public string ReadingText
            {
                get { return _textBlock.Text; }
                set { _textBlock.Text = value; }
            }

            public ProbeTypeClass ProbeTypeClass { get; private set; }

            /// <summary>
            /// Has a visible effect only while descriptions are shown. Entering edit mode swaps the
            /// label for the text box and puts the caret at the end of the last visible line;
            /// leaving copies the box's text into the label and swaps back.
            /// </summary>
            public bool EditMode
            {
                get { return _editMode; }
                set
                {
                    _editMode = value;
                    if (!_showDescription)
                        return;

                    if (_editMode)
                    {
                        DescriptionLabel.Visibility = Visibility.Hidden;
                        DescriptionTextBox.Visibility = Visibility.Visible;
                        DescriptionTextBox.Focus();
                        DescriptionTextBox.CaretIndex = DescriptionTextBox.GetLineLength(DescriptionTextBox.GetLastVisibleLineIndex());
                    }
                    else
                    {
                        DescriptionLabel.Content = DescriptionTextBox.Text;
                        DescriptionTextBox.Visibility = Visibility.Hidden;
                        DescriptionLabel.Visibility = Visibility.Visible;
                    }
                }
            }

            /// <summary>
            /// Always hides the text box, then shows or hides the description label by the flag.
            /// </summary>
            public bool ShowDescription
            {
                get { return _showDescription; }
                set
                {
                    _showDescription = value;
                    DescriptionTextBox.Visibility = Visibility.Hidden;
                    DescriptionLabel.Visibility = _showDescription ? Visibility.Visible : Visibility.Hidden;
                }
            }

            private enum AlarmState
            {
                LowLimitAlarm = -1,
                Normal = 0,
                HighLimitAlarm = 1
            }
        }

        /// <summary>
        /// Typed delegates let Dispatcher.Invoke and BeginInvoke pass one argument to the handler.
        /// </summary>
        private delegate void ProbeAddedDelegate(int probeID);

        private delegate void ProbeRemovedDelegate(int probeID);

        private delegate void SetNewReadingDelegate(CNewReading newReading);

        #endregion
    }
}
