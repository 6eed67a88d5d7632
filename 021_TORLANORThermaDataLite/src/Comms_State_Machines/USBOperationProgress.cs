namespace TORLANOR.ThermaDataLite.Comms_State_Machines
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;

    /// <summary>
    /// Modal progress window for one exchange with a logger. Showing it starts the exchange's
    /// DoWork on a BackgroundWorker; the window closes when DoWork ends, with DialogResult OK and
    /// Result set to DoWork's e.Result, or Abort and Result false when DoWork threw. Cancel asks
    /// the exchange to stop and closes with Cancel once it has.
    /// </summary>
    internal class USBOperationProgress : XtraForm
    {
        private readonly ICommsStateMachine _machine;
        private readonly BackgroundWorker _worker;
        private readonly ProgressBar _progress;
        private readonly Button _cancel;

        public USBOperationProgress(ICommsStateMachine machine)
        {
            _machine = machine;
            Text = machine.OverrideTitleAs;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 80);

            _progress = new ProgressBar { Location = new Point(12, 12), Size = new Size(336, 23), Minimum = 0, Maximum = 100 };
            _cancel = new Button { Text = "Cancel", Location = new Point(273, 45), Size = new Size(75, 23) };
            _cancel.Click += (s, e) =>
            {
                _cancel.Enabled = false;
                _worker.CancelAsync();
            };
            Controls.Add(_progress);
            Controls.Add(_cancel);

            _worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            _worker.DoWork += _machine.DoWork;
            _worker.ProgressChanged += (s, e) => _progress.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Shown += (s, e) => _worker.RunWorkerAsync();
        }

        /// <summary>The exchange's outcome, as DoWork left it in e.Result.</summary>
        public object Result { get; private set; }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                System.Diagnostics.Trace.WriteLine(e.Error.ToString());
                Result = false;
                DialogResult = DialogResult.Abort;
            }
            else
            {
                Result = e.Result;
                DialogResult = _cancel.Enabled ? DialogResult.OK : DialogResult.Cancel;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The window stays until the exchange has finished.
            if (_worker.IsBusy)
            {
                e.Cancel = true;
                _worker.CancelAsync();
                return;
            }
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _worker.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
