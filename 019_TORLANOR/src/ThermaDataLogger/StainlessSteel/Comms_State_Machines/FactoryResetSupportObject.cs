using TORLANOR.StainlessSteelPro;
using System;
using System.ComponentModel;
using System.IO;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Comms_State_Machines
{
    class FactoryResetSupportObject : ICommsStateMachine, IDisposable
    {
        #region Properties
        #region Override Right hand Buttons
        public bool ShowCancelButton
        {
            get { return true; }
        }
        #endregion
        #endregion

        private BackgroundWorker bw;

        private readonly ConnectedStainlessSteelProLogger cl;

        public FactoryResetSupportObject(ConnectedStainlessSteelProLogger cl)
        {
            this.cl = cl;
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread. The sender must be a BackgroundWorker with progress
        /// reporting enabled, or ReportProgress throws. If the reset throws, the exception escapes
        /// before the PDF cleanup and the final progress report.
        /// </summary>
        public void DoWork(object sender, DoWorkEventArgs e)
        {
            bw = sender as BackgroundWorker;

            try
            {
                cl.Open();
                cl.RequestFactoryReset();
            }
            finally
            {
                // The logger connection is released whether or not the reset request succeeds.
                cl.Dispose();
            }

            // try again to delete PDF file that may have been created when the logger was booted into USB device mode
            TryDeletePDF();

            e.Result = true;
            bw.ReportProgress(100);
        }

        public string OverrideTitleAs
        {
            get { return "Factory resetting " + cl.DisplayName; }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only records that disposal happened. The logger connection is disposed in DoWork
        /// instead.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Logger PDF file is placed on a FAT volume to which we have no write access.
        /// Try to find this volume and delete any PDF files stored on it.
        /// </summary>
        void TryDeletePDF()
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // IsReady is tested first because DriveFormat, TotalSize and VolumeLabel throw on
                // a drive that is not ready. Only a removable FAT volume of exactly 81408 bytes
                // whose label contains this logger's serial number is touched.
                if (drive.IsReady
                    && drive.DriveFormat.Contains("FAT")
                    && drive.DriveType == DriveType.Removable
                    && drive.TotalSize == 81408
                    && drive.VolumeLabel.Contains(cl.SerialNumber))
                {
                    // Identify and delete all PDF files on this volume
                    string[] files = Directory.GetFiles(drive.Name, "*.pdf");
                    foreach (string f in files)
                    {
                        // Failures are ignored per file, so one undeletable PDF neither stops the
                        // remaining deletions nor fails the reset.
                        try { File.Delete(f); }
                        catch { }
                    }
                }
            }
        }
    }
}
