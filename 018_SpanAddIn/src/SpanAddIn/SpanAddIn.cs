/*
 * Adds one toolbar button that opens and closes a floating span window for a writable document.
 * The host must call InitializeDataViewer2 first: it creates _primaryButton, which DocumentAdded,
 * DocumentRemoved and the activation handler all dereference. DocumentAdded and DocumentRemoved
 * keep a map of open documents keyed by GUID. The CurrentDocument property tracks one
 * non-read-only document and moves the reading subscription with it. Clicking the button creates
 * or closes the window, and FormClosed clears _form so that the next click builds a fresh one.
 */
namespace SpanAddIn
{
    using TORLANOR.ThermaDataStudio.Help;
    using MSDataViewer;
    using MSDataViewer.AddInViews;
    using System;
    using System.AddIn;
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Forms;

    [AddIn("Span Window Extension for ThermaData Studio", Description = "Span Window Extension for ThermaData Studio", Publisher = "Northwind Probe Company", Version = "1.4.9.0")]
    public class SpanAddIn : AddInBase<ButtonRequestObject>, IDisposable, IProvideHelp
    {
        /// <summary>
        /// The open span window, or null when none is open; every close path sets it back to null.
        /// </summary>
        private SpanWindowHost _form;
        private IMSDataViewersHost _host;
        private ButtonRequestObject _primaryButton;
        /// <summary>
        /// PNG tooltip image, kept in a field so DocumentAdded can put it back after
        /// DocumentRemoved swaps in an empty stream; disposed in Dispose.
        /// </summary>
        private MemoryStream PrimaryButtonToolTipMemoryStream;
        /// <summary>
        /// The writable document the window reports on; the CurrentDocument setter keeps its
        /// reading subscription in step.
        /// </summary>
        private IMSDocument currentDocument;
        /// <summary>
        /// Every document the host has announced and not yet removed, keyed by its GUID; TryAdd
        /// keeps the first entry when a GUID repeats.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IMSDocument> activeDocuments;

        public SpanAddIn() : base()
        {
            this.activeDocuments = new ConcurrentDictionary<Guid, IMSDocument>();
            // Detached again in Dispose.
            this.ButtonStateChanged += this.SpanAddIn_ButtonStateChanged;
        }

        private void SpanAddIn_ButtonStateChanged(object sender, ButtonStateChangedEventArgs e)
        {
            // Only a state change for this one fixed GUID, arriving while a window exists, closes
            // the window and drops the reference.
            if (e.ButtonId == new Guid("{F56CBEA2-9298-4840-9B74-245402741573}") && this._form != null)
            {
                this._form.Close();
                this._form = null;
            }
        }

        public IMSDataViewersHost Host
        {
            get
            {
                return this._host;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException on a null host, before any button or subscription is
        /// created.
        /// </summary>
        public override void InitializeDataViewer2(IMSDataViewersHost host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }

            _host = host;
            _host.DocumentActivated += host_DocumentActivated;

            // GetButton stores the new button in _primaryButton rather than returning it, so the
            // tooltip lines below depend on this call coming first.
            GetButton(Properties.Resources.DifferenceAddIn_Difference, new Guid("{C8E07C49-8FBC-4bb9-9A6F-8EDC758847BC}"), Properties.Resources.Window, Properties.Resources.HomeViews, true);

            PrimaryButtonToolTipMemoryStream = new MemoryStream();
            Properties.Resources.difference_summary1.Save(PrimaryButtonToolTipMemoryStream, System.Drawing.Imaging.ImageFormat.Png);

            _primaryButton.ToolTipBodyImage = PrimaryButtonToolTipMemoryStream;
            _primaryButton.ToolTipBodyText = "Shows the span across all readings taken this second.";
            _primaryButton.ToolTipHeaderText = "Span Window";
            _primaryButton.ToolTipHeaderVisible = true;

            // The click handler is attached before AddButton hands the button to the host.
            _primaryButton.Click += PrimaryButtonClick;
            AddButton(_primaryButton);
        }

        /// <summary>
        /// Copies the requested state into IsChecked. A true state opens a window only when none
        /// exists, so repeated true clicks reuse the open one. A false state closes and disposes
        /// the window.
        /// </summary>
        private void PrimaryButtonClick(object sender, ButtonStateChangedEventArgs e)
        {
            _primaryButton.IsChecked = e.NewState;

            if (e.NewState == true)
            {
                if (_form == null)
                {
                    // CurrentDocument can still be null here if no writable document has been
                    // added yet.
                    _form = new SpanWindowHost(CurrentDocument);
                    _form.FormClosed += new FormClosedEventHandler(FormClosed);
                    _form.Show();
                    _primaryButton.Enabled = true;
                    _primaryButton.Visible = true;
                    _primaryButton.IsChecked = true;
                }
            }
            else // new state false
            {
                if (_form != null)
                {
                    _form.Close();
                    // Close raises FormClosed, and its handler can already have disposed the
                    // window and set _form to null; the null-conditional call covers that case.
                    _form?.Dispose();
                    _form = null;
                }
            }
        }

        private void _form_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_form != null)
            {
                _form.Dispose();
                _form = null;
            }

            _primaryButton.Enabled = true;
            _primaryButton.Visible = true;
            _primaryButton.IsChecked = false;
        }

        /// <summary>
        /// If no document is current yet, the activated one is adopted when it is in the map and
        /// writable. The field is assigned directly, so the open window is not passed the document
        /// here. The button is then enabled only when the activated document is the current one.
        /// For example, with writable A current, activating read-only B disables the button and
        /// activating A again enables it. IsChecked follows whether the window has a live handle.
        /// </summary>
        private void host_DocumentActivated(object sender, CommonEventsEventArgs e)
        {
            bool documentOfInterestActive = false;

            if (currentDocument == null)
            {
                bool tryGetValueSuccessful = activeDocuments.TryGetValue(e.DocumentId, out IMSDocument collectionDocument);
                if (tryGetValueSuccessful && collectionDocument.IsReadOnly == false)
                {
                    currentDocument = collectionDocument;
                    currentDocument.NewReadingOccured += currentDocument_NewReadingOccured;
                }
            }

            if (currentDocument != null)
            {
                documentOfInterestActive = currentDocument.DocumentGuid == e.DocumentId;
            }

            bool windowOpen = false;

            if (_form != null)
            {
                windowOpen = _form.IsHandleCreated;
            }

            _primaryButton.IsChecked = windowOpen;
            _primaryButton.Visible = true;
            _primaryButton.Enabled = documentOfInterestActive;
        }

        /// <summary>
        /// The setter removes the reading handler from the old document and adds it to the new one,
        /// so the handler stays attached once even if the same document is assigned again. The new
        /// value, null included, is passed to any open window.
        /// </summary>
        private IMSDocument CurrentDocument
        {
            get { return currentDocument; }
            set
            {
                if (currentDocument != null)
                {
                    currentDocument.NewReadingOccured -= currentDocument_NewReadingOccured;
                }

                currentDocument = value;

                if (currentDocument != null)
                {
                    currentDocument.NewReadingOccured += currentDocument_NewReadingOccured;
                }

                if (_form != null)
                {
                    _form.SetDocument(value);
                }
            }
        }

        private void currentDocument_NewReadingOccured(object sender, NewReadingEventArgs e)
        {
        }

        /// <summary>
        /// Puts back the tooltip that DocumentRemoved replaces when the last document goes, even
        /// when theDocument is null. Each writable document becomes current as it is added, so the
        /// most recently added writable one wins.
        /// </summary>
        public override void DocumentAdded(IMSDocument theDocument)
        {
            _primaryButton.ToolTipBodyImage = PrimaryButtonToolTipMemoryStream;
            _primaryButton.ToolTipBodyText = "Shows the span across all readings taken this second.";
            _primaryButton.ToolTipHeaderText = "Span Window";
            _primaryButton.ToolTipHeaderVisible = true;

            if (theDocument != null)
            {
                theDocument.AlarmOccured += new EventHandler<AlarmOccurredEventArgs>(theDocument_AlarmOccured);
                activeDocuments.TryAdd(theDocument.DocumentGuid, theDocument);

                if (theDocument.IsReadOnly == false)
                {
                    CurrentDocument = theDocument;
                }
            }
        }

        private void theDocument_AlarmOccured(object sender, AlarmOccurredEventArgs e)
        {
        }

        /// <summary>
        /// Detaches the alarm handler and drops the document from the map. If it was the current
        /// document, the first writable document that enumeration of the map yields takes its
        /// place, or null if there is none.
        /// </summary>
        public override void DocumentRemoved(Guid documentID)
        {
            if (activeDocuments.TryGetValue(documentID, out IMSDocument collectionDocument))
            {
                collectionDocument.AlarmOccured -= theDocument_AlarmOccured;

                activeDocuments.TryRemove(documentID, out _);
            }

            if (CurrentDocument != null && CurrentDocument.DocumentGuid == documentID)
            {
                foreach (var document in activeDocuments)
                {
                    if (document.Value.IsReadOnly == false)
                    {
                        CurrentDocument = document.Value;
                        // Returning early skips the empty check below; that is harmless because
                        // the map still holds the chosen document.
                        return;
                    }
                }

                CurrentDocument = null;
            }

            // With no documents left, the button is disabled and the tooltip switches to an
            // explanation with an empty image; DocumentAdded restores the normal tooltip.
            if (activeDocuments.Count < 1)
            {
                _primaryButton.Enabled = false;
                _primaryButton.ToolTipBodyImage = new MemoryStream();
                _primaryButton.ToolTipBodyText = $"This command is disabled because there are no documents to provide span information across.{Environment.NewLine}{Environment.NewLine}If you wish to create a new document, click the NEW button.";
                _primaryButton.ToolTipHeaderText = "Span Window";
                _primaryButton.ToolTipHeaderVisible = false;
            }
        }

        /// <summary>
        /// The two branches differ only in the visible argument: true for the Primary category,
        /// false otherwise. Both then have Visible overwritten by the visible parameter, so
        /// InitializeDataViewer2, which passes true, always ends with a visible button.
        /// </summary>
        private void GetButton(System.Drawing.Image buttonImage, Guid buttonGuid, string buttonText, string buttonCategory, bool visible)
        {
            if (buttonCategory == Properties.Resources.Primary)
            {
                _primaryButton = new ButtonRequestObject2(
                    buttonGuid, //button guid
                    buttonImage, //button icon (image)
                    false, //button is checked
                    true, //show string is active
                    true, //show icon is active
                    buttonText, //button text
                    buttonCategory, //type of button (Primary or Extended)
                    true); //visible
            }
            else
            {
                _primaryButton = new ButtonRequestObject2(
                    buttonGuid, //button guid
                    buttonImage, //button icon (image)
                    false, //button is checked
                    true, //show string is active
                    true, //show icon is active
                    buttonText, //button text
                    buttonCategory, //type of button (Primary or Extended)
                    false); //visible
            }

            _primaryButton.Visible = visible;
        }

        /// <summary>
        /// Runs however the window closes. It disposes the window and clears the reference so the
        /// next click creates a new one, then leaves the button enabled, visible and unchecked.
        /// </summary>
        private void FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_form != null)
            {
                _form.Dispose();
                _form = null;
            }

            _primaryButton.Enabled = true;
            _primaryButton.Visible = true;
            _primaryButton.IsChecked = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing a newly built delegate works because delegate equality compares the
                // target and method, not the instance.
                _primaryButton.Click -= new EventHandler<ButtonStateChangedEventArgs>(PrimaryButtonClick);
                _primaryButton.Dispose();

                PrimaryButtonToolTipMemoryStream.Dispose();

                this.ButtonStateChanged -= this.SpanAddIn_ButtonStateChanged;

                if (_form != null)
                {
                    _form.Dispose();
                    _form = null;
                }
            }

            // When disposing is true the block above has already set _form to null, so this line
            // only detaches the handler for disposing false with a window still referenced.
            if (_form != null)
            {
                _form.FormClosed -= new FormClosedEventHandler(FormClosed);
            }
        }

        public override string UpdateCheckUrl
        {
            get
            {
                return "http://www.updates.example/downloads/software/thermadatastudio/span.xml";
            }
        }

        public override void OptionsOkPressed()
        {
        }

        public string GetFAQHtmlSnippet(TargetAudience audience)
        {
            return string.Empty;
        }

        public int GetHelpWeighting(TargetAudience audience)
        {
            return 550;
        }

        public byte[] GetHelpPDF(TargetAudience audience)
        {
            // Only the User audience gets the embedded PDF bytes; Developer and any other value
            // get null.
            switch (audience)
            {
                case TargetAudience.Developer:
                    return null;
                case TargetAudience.User:
                    return Properties.Resources.TORSAVIO_Help;
                default:
                    return null;
            }
        }
    }
}
