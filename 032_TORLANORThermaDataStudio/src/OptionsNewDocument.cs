using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Extensions.Configuration;

namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// Choose the folder into which we should store new log files. 
    /// </summary>
    /// <remarks>
    /// Allow the system to choose the folder in the absence of a selection.
    /// </remarks>
    internal partial class OptionsNewDocument : UserControl
    {
        private const string newDocumentSavePath = "Application:NewDocumentSavePath";
        private readonly IConfiguration configRoot;
        /// <summary>
        /// Where new files are saved
        /// </summary>
        private string newDocumentDirectory = string.Empty;

        internal OptionsNewDocument(IConfiguration configRoot)
        {
            InitializeComponent();

            // Personal documents folder is the default; the saved setting replaces it only if the
            // setting is non-empty and the folder still exists.
            newDocumentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            //Retrieve the new document directory entry so we know where to save future logs generated in memory.
            var directoryName = configRoot.GetValue<string>(newDocumentSavePath);
            // A saved folder that was deleted or renamed falls back to the default rather than
            // showing a dead path.
            if (!string.IsNullOrEmpty(directoryName) && Directory.Exists(directoryName))
            {
                newDocumentDirectory = directoryName;
            }

            directoryBox.Text = newDocumentDirectory;
            this.configRoot = configRoot;
        }

        /// <summary>
        /// Handles the Load event of the Options_Units control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Options___Units_Load(object sender, EventArgs e)
        {
            banner.Text = "Choose Destination Directory";
        }

        /// <summary>
        /// Globals the ok button pressed.
        /// </summary>
        public void GlobalOKButtonPressed()
        {
            var directoryName = directoryBox.Text;
            if (!string.IsNullOrEmpty(directoryName) && Directory.Exists(directoryName))
            {
                // An empty or no longer existing path is not written, so the previously saved
                // setting stays in place.
                configRoot.SetValue<string>(newDocumentSavePath, directoryName);
            }
        }

        private void directoryBox_Click(object sender, EventArgs e)
        {
            // The box is read-only, so clicking it opens this input box as the only way to type a
            // path. Cancel or empty input leaves the box unchanged.
            var path = XtraInputBox.Show("Enter directory path here", "Enter directory path", directoryBox.Text.Trim());

            if (!string.IsNullOrEmpty(path))
            {
                // A path that does not exist is rejected and the box keeps its previous value.
                if (!Directory.Exists(path.Trim()))
                {
                    XtraMessageBox.Show("The directory path entered does not exist!", "Invalid directory path");
                    return;
                }

                directoryBox.Text = path.Trim();
            }
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // Starts as the current text, so cancelling the dialog leaves the box as it was.
            string result = directoryBox.Text;
            var t = new Thread(delegate (object obj) {
                using (var f = new FolderBrowserDialog())
                {
                    f.RootFolder = Environment.SpecialFolder.Desktop;
                    f.Description = "Select the directory into which newly downloaded logs should be stored";
                    // The dialog opens at the saved setting, not at the box's unsaved text.
                    string directoryName = configRoot.GetValue<string>(newDocumentSavePath);
                    if (!string.IsNullOrEmpty(directoryName) && Directory.Exists(directoryName))
                    {
                        f.SelectedPath = directoryName;
                    }
                    if (f.ShowDialog() == DialogResult.OK && Directory.Exists(f.SelectedPath))
                    {
                        result = f.SelectedPath;
                    }
                }
            });

            // FolderBrowserDialog needs a single-threaded apartment thread.
            t.SetApartmentState(ApartmentState.STA); //Set the thread to STA
            t.Start();
            // The result is read only after the dialog thread has ended and written it.
            while (t.IsAlive)
            {
                Thread.Sleep(100);
            }

            directoryBox.Text = result;
        }
    }
}
