using HidLibrary;
using System;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using System.ComponentModel;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
	/// <summary>
	/// Encapsulates sending an Stop command to a USB instrument.
	/// </summary>
	class StopLoggingOperation : MustInitialize<IHidDevice>, ICommsStateMachine<StopLoggingOperation.OperationStatus>
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="instrument">The instrument used to create the commands.</param>
		public StopLoggingOperation(IHidDevice instrument)
			: base(instrument)
		{
			this.Device = instrument;
		}

		/// <summary>
		/// USB Device on which the command operation will be sent
		/// </summary>
		public IHidDevice Device { get; set; }

		/// <summary>
		/// Whether the cancel button is shown on the progress dialog that appears.
		/// </summary>
		public bool ShowCancelButton => true;

		public string OverrideTitleAs => "Stopping instrument";
		/// <summary>
		/// The type of the result produced by the operation.
		/// </summary>
		public Type returnType => typeof(OperationStatus);

		/// <summary>
		/// Nothing is held between runs, because DoWork disposes its wrapper itself.
		/// </summary>
		public void Dispose()
		{
		}
		/// <summary>
		/// Sends a stop command to the Instrument and reports the result.
		/// </summary>
		/// <param name="sender">The parent BackgroundWorker.</param>
		/// <param name="e">DoWorkEventArgs </param>
		public void DoWork(object sender, DoWorkEventArgs e)
		{
			DateTime retryEndTime = DateTime.Now.Add(TimeSpan.FromSeconds(5)); //sets the retry time out 5 seconds from now
			// The wrapper lives only for this request, so the device wrapper is released even if
			// RequestStop throws.
			using (TORLANOR4ChannelLogger stopLoggerOperation = new TORLANOR4ChannelLogger(Device))
			{
				// One request with no retry. A normal return is reported as success, and an
				// exception leaves e.Result unset.
				stopLoggerOperation.RequestStop();
				e.Result = new OperationStatus(true);
				(sender as BackgroundWorker)?.ReportProgress(100);
			}
		}

		/// <summary>
		/// Result type shared by StartLoggingOperation and StopLoggingOperation. State is fixed by
		/// the constructor and has no setter.
		/// </summary>
		internal class OperationStatus
		{
			bool state;

			public OperationStatus(bool state)
			{
				this.state = state;
			}

			public bool State { get => this.state; }
		}
	}
}
