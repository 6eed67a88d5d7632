using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Extension;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// Builds the help from the add-ins in the background, then opens the file it made.
    /// </summary>
    internal class ShowingHelp : Form
    {
        /// <summary>
        /// RunWorkerCompleted is raised on the thread that called RunWorkerAsync. Here that is the
        /// UI thread, from OnShown, so Close may be called from that handler.
        /// </summary>
        private readonly BackgroundWorker worker = new BackgroundWorker();
        private readonly List<IStudioExtension> addins;

        public ShowingHelp(DoWorkEventHandler work, List<IStudioExtension> addins)
        {
            this.addins = addins;
            Text = "Building help";
            Size = new Size(360, 100);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(new ProgressBar { Dock = DockStyle.Fill, Style = ProgressBarStyle.Marquee });
            worker.DoWork += work;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }

        /// <summary>The help file the work made, once it has finished.</summary>
        public string HelpFile { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting in OnShown instead of the constructor means the form is already on screen
            // when the work ends and closes it. The add-in list becomes e.Argument for the work.
            worker.RunWorkerAsync(addins);
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failed build is logged and no file is opened.
            if (e.Error != null)
            {
                ErrorHandler.LogException(e.Error, true, nameof(ShowingHelp));
            }
            else if (e.Result is string file)
            {
                HelpFile = file;
                try
                {
                    // Opening a document with its associated program needs UseShellExecute; on
                    // .NET Core it defaults to false.
                    Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    ErrorHandler.LogException(ex, false, nameof(ShowingHelp));
                }
            }
            // Reached on every outcome, so the form never stays open once the work has finished.
            Close();
        }
    }
}
