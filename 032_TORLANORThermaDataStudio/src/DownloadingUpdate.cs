/*
 * Downloads a URL to a temporary file while a progress bar shows how far it has got, and closes
 * itself when the download ends. The download starts only when the form is first shown. The
 * WebClient's events then move the bar and, on completion, set the DialogResult and close the
 * form. The caller reads that result: OK only when the download neither failed nor was cancelled.
 * The Cancel button asks the client to stop, and its own DialogResult also ends a modal
 * ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// Downloads an update to a temporary file, showing progress; closes when done or cancelled.
    /// </summary>
    internal class DownloadingUpdate : Form
    {
        private readonly WebClient client = new WebClient();
        private readonly string url;
        private readonly string temporaryFileName;
        private readonly ProgressBar progress = new ProgressBar { Dock = DockStyle.Top, Height = 24, Name = "progress" };

        public DownloadingUpdate(string url, string temporaryFileName)
        {
            this.url = url;
            this.temporaryFileName = temporaryFileName;
            Text = "Downloading update";
            Size = new Size(420, 120);
            StartPosition = FormStartPosition.CenterParent;
            var cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            cancel.Click += (s, e) => client.CancelAsync();
            Controls.Add(progress);
            Controls.Add(cancel);
            // WebClient raises this event on the thread that started the download, here the UI
            // thread, so the bar can be set directly. ProgressPercentage runs from 0 to 100, which
            // matches the bar's default range.
            client.DownloadProgressChanged += (s, e) => progress.Value = e.ProgressPercentage;
            client.DownloadFileCompleted += Client_DownloadFileCompleted;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting here rather than in the constructor means the window and its handle exist
            // before any progress or completion event arrives.
            client.DownloadFileAsync(new Uri(url), temporaryFileName);
        }

        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A failed download and a cancelled one both end as Cancel; only the failure is
            // logged.
            DialogResult = e.Cancelled || e.Error != null ? DialogResult.Cancel : DialogResult.OK;
            if (e.Error != null)
                ErrorHandler.LogException(e.Error, true, nameof(DownloadingUpdate));
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // The WebClient is owned by this form and is disposed along with it.
            if (disposing)
                client.Dispose();
            base.Dispose(disposing);
        }
    }
}
