using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
	/// <summary>
	/// Modal progress window for one exchange with the logger. Showing it runs the state machine's DoWork on a
	/// BackgroundWorker; the window closes when DoWork ends, with DialogResult OK and Result set to DoWork's
	/// e.Result as a T, or Abort when DoWork threw. Cancel (shown when the state machine asks for it) closes with
	/// Cancel once DoWork has ended.
	/// </summary>
	internal class USBOperationProgress<T> : XtraForm where T : class
	{
		private readonly ICommsStateMachine<T> stateMachine;
		private readonly BackgroundWorker worker;
		private readonly ProgressBar progress;
		private readonly Button cancel;

		public USBOperationProgress(ICommsStateMachine<T> StateMachine)
		{
			// As NonWindowsOperationInProgress: the state machine must declare exactly T as its result.
			if (StateMachine.returnType != typeof(T))
			{
				throw new InvalidOperationException("T");
			}

			stateMachine = StateMachine;
			Text = stateMachine.OverrideTitleAs;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(360, 80);

			progress = new ProgressBar { Location = new Point(12, 12), Size = new Size(336, 23), Minimum = 0, Maximum = 100 };
			cancel = new Button { Text = "Cancel", Location = new Point(273, 45), Size = new Size(75, 23), Visible = stateMachine.ShowCancelButton };
			cancel.Click += (s, e) => cancel.Enabled = false;
			Controls.Add(progress);
			Controls.Add(cancel);

			worker = new BackgroundWorker { WorkerReportsProgress = true };
			worker.DoWork += stateMachine.DoWork;
			worker.ProgressChanged += (s, e) => progress.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
			worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
			Shown += (s, e) => worker.RunWorkerAsync(this);
		}

		/// <summary>
		/// The exchange's outcome, as DoWork left it in e.Result; null when DoWork threw or set no T.
		/// </summary>
		public T Result { get; private set; }

		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				System.Diagnostics.Trace.WriteLine(e.Error.ToString());
				DialogResult = DialogResult.Abort;
				return;
			}

			Result = e.Result as T;
			DialogResult = cancel.Enabled ? DialogResult.OK : DialogResult.Cancel;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The window stays until the exchange has finished.
			if (worker.IsBusy)
			{
				e.Cancel = true;
				return;
			}
			base.OnFormClosing(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				worker.DoWork -= stateMachine.DoWork;
				worker.Dispose();
				stateMachine.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
