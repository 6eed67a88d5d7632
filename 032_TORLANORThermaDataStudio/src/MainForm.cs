/*
 * Serves as the main MDI window that the rest of the program drives through IMainForm. Menu
 * commands, add-in button clicks, child activation, closing and device messages all become events.
 * Callers push back window titles, button states, progress and recent files. Public methods that
 * touch controls first move to the UI thread, either with Invoke or through RunOnWindow's
 * BeginInvoke. Each view, whether a WPF element or a WinForms control, becomes one MDI child keyed
 * by its control ID. Activating a child that has a document makes that document the
 * ActiveDocument. Add-in buttons can be queued during loading and added later, one per ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Standard.Event_Arguments;
using TORLANOR.ThermaDataStudio.Win32.Helpers;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// The main window: the host's commands in a menu, the add-ins' buttons in a tool bar, the
    /// documents' views as MDI children and progress in the status bar. It only raises events;
    /// the Controller acts on them.
    /// </summary>
    internal class MainForm : Form, IMainForm
    {
        /// <summary>
        /// Used only when the merge dialog is built.
        /// </summary>
        private readonly IDisplayFormat format;
        /// <summary>
        /// Handed as it is to the merge dialog, which calls it to get the add-ins.
        /// </summary>
        private readonly Func<List<IStudioExtension>> getAddIns;
        private readonly Action<string> analytics;
        private readonly ILoggerFactory loggerFactory;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Called once the window is first shown.
        /// </summary>
        private readonly Action closeSplashScreen;
        /// <summary>
        /// Called with the search box text when Enter is pressed; each hint it returns becomes one
        /// item in the results drop-down.
        /// </summary>
        private readonly Func<string, IList<SearchToPlaceHint>> searchHints;
        private readonly Action<SearchToPlaceHint, string> executeHint;
        private readonly IFormFactory formFactory;
        /// <summary>
        /// Built by this form itself rather than passed in; it supplies the recent-documents list
        /// and records pins.
        /// </summary>
        private readonly IMRUController mru;
        /// <summary>
        /// Tool bar buttons keyed by the add-in button ID. AddButton ignores an ID that is already
        /// here, and SignalButtonStateChange looks buttons up here.
        /// </summary>
        private readonly Dictionary<Guid, ToolStripButton> buttons = new Dictionary<Guid, ToolStripButton>();
        /// <summary>
        /// Buttons requested while supressButtons is set wait here in arrival order until
        /// FinishLoadingAndAddButtons.
        /// </summary>
        private readonly List<RibbonButton> heldBackButtons = new List<RibbonButton>();
        private bool supressButtons;
        /// <summary>
        /// Stays Guid.Empty until a child window that has a document is activated.
        /// </summary>
        private Guid activeDocument;

        private readonly MenuStrip menu = new MenuStrip { Name = "menu" };
        /// <summary>
        /// Flow layout wraps the add-in buttons onto further rows when they do not fit on one.
        /// </summary>
        private readonly ToolStrip addInBar = new ToolStrip { Name = "addInBar", ImageScalingSize = new Size(24, 24), LayoutStyle = ToolStripLayoutStyle.Flow };
        private readonly StatusStrip statusBar = new StatusStrip { Name = "statusBar" };
        /// <summary>
        /// Hidden until SetProgress or ShowLoadingProgress shows it.
        /// </summary>
        private readonly ToolStripProgressBar progress = new ToolStripProgressBar { Name = "progress", Visible = false };
        /// <summary>
        /// Spring lets the label take all the width the progress bar does not use.
        /// </summary>
        private readonly ToolStripStatusLabel statusText = new ToolStripStatusLabel { Name = "statusText", Spring = true, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ToolStripMenuItem recentMenu = new ToolStripMenuItem("&Recent Documents") { Name = "recentMenu" };
        private readonly ToolStripTextBox searchBox = new ToolStripTextBox { Name = "searchBox", ToolTipText = "Search" };
        private readonly ToolStripDropDownButton searchResults = new ToolStripDropDownButton("Search") { Name = "searchResults" };
        /// <summary>
        /// Kept so that SignalButtonStateChange can enable or disable File &gt; New.
        /// </summary>
        private ToolStripMenuItem newItem;

        public MainForm(uint globalMessage, IDisplayFormat format, Func<List<IStudioExtension>> getAddInsParameter, Action<string> analyticsCallback,
            Func<string> getApplicationUserModelID, Action<TemperatureDisplayUnit?, int?, TimeFormat?, DateFormat?> updateUnits, ILoggerFactory loggerFactory,
            IConfiguration configuration, ApplicationSettings appSettings, RecentSupportObject recent, Action closeSplashScreen,
            Func<string, IList<SearchToPlaceHint>> searchStudioHints, Action<SearchToPlaceHint, string> executeHint, IFormFactory formFactory)
        {
            this.format = format;
            this.getAddIns = getAddInsParameter;
            this.analytics = analyticsCallback;
            this.loggerFactory = loggerFactory;
            this.configuration = configuration;
            this.closeSplashScreen = closeSplashScreen;
            this.searchHints = searchStudioHints;
            this.executeHint = executeHint;
            this.formFactory = formFactory;
            // Filled into the Recent Documents menu at the end of the constructor.
            this.mru = new MRUController();

            Text = Win32.Properties.Resources.ApplicationName;
            Name = "MainForm";
            IsMdiContainer = true;
            Size = new Size(1100, 720);
            StartPosition = FormStartPosition.CenterScreen;

            var file = new ToolStripMenuItem("&File");
            // A click raises NewClicked; the item is also kept in newItem.
            newItem = Item("&New", (s, e) => NewClicked?.Invoke(this, EventArgs.Empty), Keys.Control | Keys.N);
            file.DropDownItems.Add(newItem);
            file.DropDownItems.Add(Item("&Open...", OpenClicked, Keys.Control | Keys.O));
            // Save and Save As raise the same event and differ only in the second flag, which is
            // true for Save As.
            file.DropDownItems.Add(Item("&Save", (s, e) => SaveDocumentClicked?.Invoke(this, new SaveDocumentEventArgs(false, false)), Keys.Control | Keys.S));
            file.DropDownItems.Add(Item("Save &As...", (s, e) => SaveDocumentClicked?.Invoke(this, new SaveDocumentEventArgs(false, true))));
            file.DropDownItems.Add(Item("&Close", (s, e) => CloseCurrentDocument?.Invoke(this, EventArgs.Empty)));
            file.DropDownItems.Add(Item("Close A&ll", (s, e) => CloseAllWindowsClicked?.Invoke(this, EventArgs.Empty)));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(Item("&Merge...", MergeFiles_Click));
            file.DropDownItems.Add(Item("Send by &Email", (s, e) => SendCurrentDocumentByEmail?.Invoke(this, EventArgs.Empty)));
            // The active document and the active child's control ID are read when the item is
            // clicked, not when the menu is built. Guid.Empty stands in for the button ID because
            // the click comes from the menu.
            file.DropDownItems.Add(Item("&Print", (s, e) => PrintClickOccurred?.Invoke(this, new ButtonClickEventArgs(Guid.Empty, true, ActiveDocument, ((IMainForm)this).ActiveControl)), Keys.Control | Keys.P));
            file.DropDownItems.Add(Item("Print Pre&view", (s, e) => PrintPreviewClickOccurred?.Invoke(this, new ButtonClickEventArgs(Guid.Empty, true, ActiveDocument, ((IMainForm)this).ActiveControl))));
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(recentMenu);
            file.DropDownItems.Add(new ToolStripSeparator());
            file.DropDownItems.Add(Item("E&xit", (s, e) => Close()));
            var tools = new ToolStripMenuItem("&Tools");
            tools.DropDownItems.Add(Item("&Options...", (s, e) => OptionsClicked?.Invoke(this, EventArgs.Empty)));
            var window = new ToolStripMenuItem("&Window");
            // WinForms lists the open MDI children at the end of this menu item's drop-down.
            menu.MdiWindowListItem = window;
            // Mono can keep a closed child in the list (choosing it throws): the list is rebuilt as it opens.
            window.DropDownOpening += (s, e) =>
            {
                menu.MdiWindowListItem = null;
                menu.MdiWindowListItem = window;
            };
            var help = new ToolStripMenuItem("&Help");
            help.DropDownItems.Add(Item("&Help", (s, e) => HelpButtonClicked?.Invoke(this, new CancelEventArgs()), Keys.F1));
            help.DropDownItems.Add(Item("&FAQ", (s, e) => FAQClicked?.Invoke(this, EventArgs.Empty)));
            help.DropDownItems.Add(Item("&Feedback", (s, e) => FeedbackHubClicked?.Invoke(this, EventArgs.Empty)));
            help.DropDownItems.Add(Item("&About", (s, e) => InformationClicked?.Invoke(this, EventArgs.Empty)));
            // The search box and its results button sit on the menu strip after the four menus.
            menu.Items.AddRange(new ToolStripItem[] { file, tools, window, help, searchBox, searchResults });
            searchBox.KeyDown += SearchBox_KeyDown;
            // Mono's menu gives a text box the width it is offered (none): the box keeps a width of its own.
            searchBox.TextBox.MinimumSize = new Size(160, 0);

            statusBar.Items.Add(statusText);
            statusBar.Items.Add(progress);

            // WinForms docks controls in reverse order of adding. The status bar is docked first,
            // to the bottom, then the menu to the top, then the add-in bar just below the menu.
            Controls.Add(addInBar);
            Controls.Add(menu);
            Controls.Add(statusBar);
            // Marks the menu as the form's main menu, so MDI children's menus merge into it.
            MainMenuStrip = menu;
            // Shows any recent documents already stored before the window opens.
            FillRecentMenu();
        }

        /// <summary>
        /// Builds one menu item whose Name is its text without &amp;, dots or spaces; "Save
        /// &amp;As..." becomes "SaveAs". The shortcut is set only when keys were given.
        /// </summary>
        private static ToolStripMenuItem Item(string text, EventHandler click, Keys keys = Keys.None)
        {
            var item = new ToolStripMenuItem(text, null, click) { Name = text.Replace("&", "").Replace(".", "").Replace(" ", "") };
            if (keys != Keys.None)
                item.ShortcutKeys = keys;
            return item;
        }

        #region IMainForm events
        public event EventHandler FeedbackHubClicked;
        public event EventHandler<ButtonClickEventArgs> PrintClickOccurred;
        public event EventHandler<ButtonClickEventArgs> PrintPreviewClickOccurred;
        public event EventHandler<ButtonClickEventArgs> ButtonClick;
        public event EventHandler<EventArgs> SendCurrentDocumentByEmail;
        public event EventHandler<CancelEventArgs> MainFormClosing;
        public event EventHandler<CommonEventsEventArgs2> ControlLostFocus;
        public event EventHandler<CommonEventsEventArgs2> DocumentActivated;
        public event EventHandler<DeviceChangeEventArgs> DeviceChangeEvent;
        public event EventHandler CloseCurrentDocument;
        public event EventHandler CloseAllWindowsClicked;
        public event EventHandler NewClicked;
        public event EventHandler<OpenDocumentEventArgs> OpenDocumentClicked;
        public event EventHandler<SaveDocumentEventArgs> SaveDocumentClicked;
        public event EventHandler<CancelEventArgs> MdiChildClosing;
        public event EventHandler OptionsClicked;
        public event EventHandler FAQClicked;
        public event EventHandler InformationClicked;
        public event PropertyChangedEventHandler PropertyChanged;
        public event CancelEventHandler HelpButtonClicked;
        #endregion

        #region Documents and children
        /// <summary>
        /// The setter raises PropertyChanged only when the value actually changes, so setting the
        /// same Guid again raises nothing.
        /// </summary>
        public Guid ActiveDocument
        {
            get => activeDocument;
            set
            {
                if (activeDocument == value)
                    return;
                activeDocument = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ActiveDocument)));
            }
        }

        /// <summary>
        /// Gives Guid.Empty when no child is active or the active child is not a pluggable window.
        /// </summary>
        Guid IMainForm.ActiveControl => (ActiveMdiChild as ISupportPluggingIntoMainForm)?.ControlID ?? Guid.Empty;

        object IMainForm.AsForm() => this;

        ISupportPluggingIntoMainForm IMainForm.ActiveMdiChild => ActiveMdiChild as ISupportPluggingIntoMainForm;

        /// <summary>
        /// Child windows that are not pluggable windows are left out of the array.
        /// </summary>
        ISupportPluggingIntoMainForm[] IMainForm.MdiChildren => MdiChildren.OfType<ISupportPluggingIntoMainForm>().ToArray();

        /// <summary>
        /// Opens a tool view: it has no document (Guid.Empty), and its colour is black.
        /// </summary>
        public void ShowNewMDIChildTool(string name, object control, Guid controlID, Guid dvID)
        {
            ShowNewMDIChild(name, control, controlID, Guid.Empty, Color.Black, dvID);
        }

        /// <summary>
        /// A WPF view goes into a HostForm, a WinForms control into a plain child window.
        /// </summary>
        public void ShowNewMDIChild(string name, object element, Guid controlID, Guid DocumentGuid, Color documentColor, Guid viewerID)
        {
            // When called off the UI thread, it runs itself again on the UI thread and waits for
            // that call to finish.
            if (InvokeRequired)
            {
                Invoke(new Action(() => ShowNewMDIChild(name, element, controlID, DocumentGuid, documentColor, viewerID)));
                return;
            }

            // If a child with the same control ID is already open, it is brought forward instead,
            // so asking twice never makes a second window.
            var existing = MdiChildren.OfType<ISupportPluggingIntoMainForm>().FirstOrDefault(c => c.ControlID == controlID);
            if (existing != null)
            {
                existing.Activate();
                return;
            }

            // Under mono, the stand-in WindowsFormsHost hands over the WinForms view it wraps.
            var adapter = element?.GetType().GetProperty("Adapter")?.GetValue(element) as Control;
            // A view with no Adapter that is a WPF element goes into a HostForm. Otherwise the
            // adapter, or the element cast to Control, goes into a ControlHostForm. Anything else
            // gives an empty child window.
            Form child = adapter == null && IsWpfElement(element)
                ? CreateHostForm(name, element, controlID, DocumentGuid, documentColor)
                : new ControlHostForm(name, adapter ?? element as Control, controlID, DocumentGuid);
            // The child's Tag holds the viewer ID.
            child.Tag = viewerID;
            child.MdiParent = this;
            child.FormClosing += Child_FormClosing;
            child.Activated += Child_Activated;
            child.Deactivate += Child_Deactivate;
            child.Show();
        }

        /// <summary>
        /// Told by type name, so that WinForms views work where WPF's assemblies are absent (mono).
        /// </summary>
        private static bool IsWpfElement(object element)
        {
            // Walks the type and each base type up to object, comparing full names. A null element
            // yields false.
            for (var type = element?.GetType(); type != null; type = type.BaseType)
            {
                if (type.FullName == "System.Windows.UIElement")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Keeping the WPF cast and HostForm in a method that cannot be inlined means the JIT needs
        /// WPF's types only when this method actually runs. ShowNewMDIChild itself can then be
        /// compiled without them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Form CreateHostForm(string name, object element, Guid controlID, Guid documentID, Color documentColor)
        {
            return new HostForm(name, (System.Windows.UIElement)element, controlID, documentID, documentColor);
        }

        /// <summary>
        /// The child, not this form, is passed on as the sender. Any handler that sets Cancel keeps
        /// the child open.
        /// </summary>
        private void Child_FormClosing(object sender, FormClosingEventArgs e)
        {
            var args = new CancelEventArgs();
            MdiChildClosing?.Invoke(sender, args);
            e.Cancel = args.Cancel;
        }

        private void Child_Activated(object sender, EventArgs e)
        {
            if (sender is ISupportPluggingIntoMainForm child)
            {
                // A child with no document, such as a tool view, leaves ActiveDocument unchanged
                // and raises no DocumentActivated. "ActiveControl" is still announced for every
                // pluggable child.
                if (child.DocumentID != Guid.Empty)
                {
                    ActiveDocument = child.DocumentID;
                    DocumentActivated?.Invoke(this, new CommonEventsEventArgs2(Guid.Empty, child.ControlID, child.DocumentID, true));
                }
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ActiveControl"));
            }
        }

        private void Child_Deactivate(object sender, EventArgs e)
        {
            if (sender is ISupportPluggingIntoMainForm child)
            {
                // Raised for every pluggable child, whether or not it has a document; the final
                // flag is false here and true on activation.
                ControlLostFocus?.Invoke(this, new CommonEventsEventArgs2(Guid.Empty, child.ControlID, child.DocumentID, false));
            }
        }

        public void CloseMDIChild(Guid controlID)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => CloseMDIChild(controlID)));
                return;
            }
            // All matches are collected before any is closed. Each Close raises FormClosing, so an
            // MdiChildClosing handler can still keep a window open.
            foreach (var child in MdiChildren.OfType<ISupportPluggingIntoMainForm>().Where(c => c.ControlID == controlID).ToList())
            {
                child.Close();
            }
        }

        public void UpdateMDIChildTitle(Guid controlID, string name)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateMDIChildTitle(controlID, name)));
                return;
            }
            // Renames every child with that control ID; if none matches, nothing happens.
            foreach (var child in MdiChildren.Where(c => (c as ISupportPluggingIntoMainForm)?.ControlID == controlID))
            {
                child.Text = name;
            }
        }

        public void DoRefresh()
        {
            Refresh();
        }
        #endregion

        #region Commands
        private void OpenClicked(object sender, EventArgs e)
        {
            // The main form's handle is passed as the dialog's owner. A null or empty file name
            // raises no event.
            var fileName = formFactory.ShowOpenFileDialog(Handle, "msdb", Win32.Properties.Resources.MSDB_FILE_FILTER + "|All Files|*.*");
            if (!string.IsNullOrEmpty(fileName))
            {
                OpenDocumentClicked?.Invoke(this, new OpenDocumentEventArgs(fileName));
            }
        }

        /// <summary>
        /// Merging makes a new document from several .msdb files and opens it.
        /// </summary>
        public void MergeFiles_Click(object sender, EventArgs eventArgs)
        {
            // The merge dialog gets a callback that raises OpenDocumentClicked for the merged
            // file. The dialog is disposed once it closes.
            using (var merge = new MergeFilesForm(fileName => OpenDocumentClicked?.Invoke(this, new OpenDocumentEventArgs(fileName)), getAddIns, loggerFactory, format, formFactory, configuration))
            {
                merge.ShowDialog(this);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            var args = new CancelEventArgs();
            // Handlers can cancel the closing. e.Cancel is set before the base call so that
            // FormClosing subscribers see the handlers' decision.
            MainFormClosing?.Invoke(this, args);
            e.Cancel = args.Cancel;
            base.OnFormClosing(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The splash screen stays up until the main window first appears.
            closeSplashScreen?.Invoke();
        }

        private void SearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter runs a search; SuppressKeyPress keeps the key from reaching the text box.
            if (e.KeyCode != Keys.Enter)
                return;
            e.SuppressKeyPress = true;
            var term = searchBox.Text;
            // Each search replaces the previous results. The drop-down is opened even when nothing
            // was found.
            searchResults.DropDownItems.Clear();
            foreach (var hint in searchHints(term))
            {
                var found = hint;
                // Each item's handler gets its own hint, together with the term as it was when
                // Enter was pressed.
                searchResults.DropDownItems.Add(new ToolStripMenuItem(hint.DisplayLine1 + " - " + hint.DisplayLine2, null, (s, a) => executeHint(found, term)));
            }
            searchResults.ShowDropDown();
        }
        #endregion

        #region Add-in buttons
        /// <summary>
        /// One tool bar button per add-in button; a click raises ButtonClick with its ID.
        /// </summary>
        public void AddButton(RibbonButton requestObject)
        {
            // The order matters. First the call moves to the UI thread. Then, while loading, the
            // request is queued. Only after that is an ID that is already present ignored.
            if (InvokeRequired)
            {
                Invoke(new Action(() => AddButton(requestObject)));
                return;
            }
            if (supressButtons)
            {
                heldBackButtons.Add(requestObject);
                return;
            }
            if (buttons.ContainsKey(requestObject.Id))
                return;

            var button = new ToolStripButton { Name = requestObject.Id.ToString(), Tag = requestObject.Id };
            ApplyButton(button, requestObject);
            button.Click += (s, e) =>
            {
                // When the add-in's CheckedState is true, a click flips the button's Checked state
                // before the event is raised. For example, a checked button is unchecked and
                // ButtonClick carries false.
                if (requestObject.CheckedState || button.CheckOnClick)
                    button.Checked = !button.Checked;
                ButtonClick?.Invoke(this, new ButtonClickEventArgs(requestObject.Id, button.Checked, ActiveDocument, ((IMainForm)this).ActiveControl));
            };
            // An add-in may change its button from another thread; the change is then applied
            // later on the UI thread. Before the handle exists, it is applied directly.
            requestObject.PropertyChanged += (s, e) =>
            {
                if (IsHandleCreated && InvokeRequired)
                    BeginInvoke(new Action(() => ApplyButton(button, requestObject)));
                else
                    ApplyButton(button, requestObject);
            };
            buttons[requestObject.Id] = button;
            addInBar.Items.Add(button);
        }

        /// <summary>
        /// Copies every property from the add-in's button each time, image included, so any state
        /// set directly on the tool bar button is overwritten. An empty tooltip falls back to the
        /// button's name.
        /// </summary>
        private static void ApplyButton(ToolStripButton button, RibbonButton requestObject)
        {
            button.Text = requestObject.Name;
            button.ToolTipText = string.IsNullOrEmpty(requestObject.ToolTipName) ? requestObject.Name : requestObject.ToolTipName;
            button.Checked = requestObject.CheckedState;
            button.Enabled = requestObject.Enabled;
            button.Visible = requestObject.Visible;
            if (requestObject.Image != null && requestObject.Image.Length > 0)
            {
                try
                {
                    var image = Image.FromStream(new MemoryStream(requestObject.Image));
                    // Add-ins hand icons over as BMP (ButtonRequestObject), which keeps no alpha: as for toolbar
                    // bitmaps, the lower-left pixel's colour is the transparent one (copied to 32bppArgb first,
                    // since mono's MakeTransparent turns a 32bppRgb bitmap white).
                    if (!Image.IsAlphaPixelFormat(image.PixelFormat))
                    {
                        var keyed = new Bitmap(image);
                        keyed.MakeTransparent();
                        image = keyed;
                    }
                    button.Image = image;
                }
                catch (ArgumentException)
                {
                }
            }
            // A button with no image also shows its text, so it is never blank.
            button.DisplayStyle = button.Image == null || requestObject.ShowString ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
        }

        public void SignalButtonStateChange(Guid buttonID, bool newState, bool newVisible, bool isEnabled)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => SignalButtonStateChange(buttonID, newState, newVisible, isEnabled)));
                return;
            }
            // This ID stands for File > New, of which only the enabled state is used.
            if (buttonID == Controller.NewButtonID)
            {
                newItem.Enabled = isEnabled;
                return;
            }
            // An ID with no button, including one still queued, is ignored.
            if (buttons.TryGetValue(buttonID, out ToolStripButton button))
            {
                button.Checked = newState;
                button.Visible = newVisible;
                button.Enabled = isEnabled;
            }
        }

        public void BeginLoadingSupressButtons()
        {
            supressButtons = true;
        }

        /// <summary>
        /// The flag is cleared first so that AddButton adds the queued buttons instead of queuing
        /// them again. Duplicate IDs in the queue are dropped by AddButton's ID check.
        /// </summary>
        public void FinishLoadingAndAddButtons()
        {
            supressButtons = false;
            foreach (var button in heldBackButtons)
            {
                AddButton(button);
            }
            heldBackButtons.Clear();
        }

        public void LoadQAT()
        {
        }
        #endregion

        #region Progress and loading
        public void ShowLoadingProgress(bool value)
        {
            RunOnWindow(() => progress.Visible = value);
        }

        public void SetLoadingProgressBarValues(int min, int max, int pos)
        {
            // The position is clamped to the new range; with min 0, max 10 and pos 12, the bar
            // shows 10.
            RunOnWindow(() =>
            {
                progress.Minimum = min;
                progress.Maximum = max;
                progress.Value = Math.Max(min, Math.Min(max, pos));
            });
        }

        public void SetProgress(int percentage)
        {
            // Keeps the status text that is already shown.
            SetProgress(percentage, statusText.Text);
        }

        /// <summary>
        /// 0 to 99 shows the bar at that percentage with the text; 100 or more hides it.
        /// </summary>
        public void SetProgress(int percentage, string promptText)
        {
            // 45 shows the bar at 45 with the text. 100 or more hides the bar, sets it to 100 and
            // clears the text. A negative value hides the bar and sets it to 0 but still shows the
            // text.
            RunOnWindow(() =>
            {
                progress.Visible = percentage >= 0 && percentage < 100;
                progress.Value = Math.Max(0, Math.Min(100, percentage));
                statusText.Text = percentage >= 100 ? string.Empty : promptText;
            });
        }

        public void DoneLoading()
        {
            // Hides the bar and clears the status text.
            SetProgress(100, string.Empty);
        }

        public bool StartMinimized { get; set; }

        /// <summary>
        /// Off the UI thread, once the handle exists, the action is queued with BeginInvoke and
        /// this call returns at once. Before the handle exists, the action runs on the calling
        /// thread, because BeginInvoke would throw.
        /// </summary>
        private void RunOnWindow(Action action)
        {
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }
        #endregion

        #region Recent documents
        /// <summary>
        /// Adds the file to recentfiles.json and rebuilds the list.
        /// </summary>
        public void AddRecentDocumentButton(string fileName)
        {
            // Null, empty or missing paths are ignored. The file name and its full directory are
            // stored apart; RecentItem_Click joins them again, so "run1.msdb" under the folder
            // "logs" reopens as logs joined with run1.msdb.
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return;
            RunOnWindow(() =>
            {
                mru.AddFile(Path.GetFileName(fileName), Path.GetDirectoryName(Path.GetFullPath(fileName)), null, null);
                FillRecentMenu();
            });
        }

        private void FillRecentMenu()
        {
            // A null list from the controller disables the menu. Otherwise each entry becomes an
            // item whose click goes through PerformClick back to RecentItem_Click, and whose check
            // mark shows whether it is pinned.
            recentMenu.DropDownItems.Clear();
            var items = mru.GetMRUListAsPinItems(RecentItem_Click, RecentItem_PinChanged);
            if (items == null)
            {
                recentMenu.Enabled = false;
                return;
            }
            recentMenu.Enabled = true;
            foreach (var item in items)
            {
                var pin = item;
                recentMenu.DropDownItems.Add(new ToolStripMenuItem(pin.Caption, pin.Glyph, (s, e) => pin.PerformClick()) { ToolTipText = pin.Description, Checked = pin.PinButtonChecked });
            }
        }

        private void RecentItem_Click(object sender, RecentItemEventArgs e)
        {
            if (e.Item is RecentPinItem pin)
            {
                // Rebuilds the path from the entry's directory (Description) and file name
                // (Caption).
                OpenDocumentClicked?.Invoke(this, new OpenDocumentEventArgs(Path.Combine(pin.Description, pin.Caption)));
            }
        }

        private void RecentItem_PinChanged(object sender, RecentItemEventArgs e)
        {
            if (e.Item is RecentPinItem pin)
            {
                // The pin state is saved through the MRU controller, keyed by file name and
                // directory.
                if (pin.PinButtonChecked)
                    mru.PinFile(pin.Caption, pin.Description);
                else
                    mru.UnpinFile(pin.Caption, pin.Description);
            }
        }
        #endregion

        protected override void WndProc(ref Message m)
        {
            // WM_DEVICECHANGE reaches the add-ins that watch for instruments being plugged in.
            if (m.Msg == 0x0219)
            {
                // The raw message fields are passed on unchanged, and the base handler still
                // processes the message afterwards.
                DeviceChangeEvent?.Invoke(this, new DeviceChangeEventArgs { hWnd = m.HWnd, valueLParam = m.LParam, msg = m.Msg, valueWParam = m.WParam });
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// A child window showing one WinForms control of a viewer.
        /// </summary>
        private class ControlHostForm : Form, ISupportPluggingIntoMainForm
        {
            public ControlHostForm(string name, Control control, Guid controlID, Guid documentID)
            {
                Text = name;
                ControlID = controlID;
                DocumentID = documentID;
                Size = new Size(700, 450);
                if (control != null)
                {
                    // The control is docked to fill the whole child window.
                    control.Dock = DockStyle.Fill;
                    Controls.Add(control);
                }
            }

            public Guid ControlID { get; }

            public Guid DocumentID { get; }
        }
    }
}
