/*
 * Small fixed dialog with no control box, holding a progress bar sized to the number of packets
 * expected; callers push the count received through UpdateProgress.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TCLogger
{
    /// <summary>
    /// Shows how many of the expected readings packets have arrived.
    /// </summary>
    internal class DownloadProgress : XtraForm
    {
        private readonly ProgressBar progress = new ProgressBar { Dock = DockStyle.Fill };

        public DownloadProgress(long numberOfPackets)
        {
            Text = "Downloading...";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ClientSize = new System.Drawing.Size(300, 30);
            // Kept at 1 or more so that zero expected packets still gives a valid range. The long
            // count is cast to int.
            progress.Maximum = (int)Math.Max(numberOfPackets, 1);
            Controls.Add(progress);
        }

        public void UpdateProgress(int packetsReceived)
        {
            // Clamped to Maximum, because ProgressBar throws for a Value above it. Update repaints
            // at once, so the bar moves even while the UI thread is busy receiving.
            progress.Value = Math.Min(packetsReceived, progress.Maximum);
            progress.Update();
        }
    }
}
