using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using HidLibrary;
using System;
using System.ComponentModel;
using System.Linq;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
	/// <summary>
	/// Encapsulates sending an Start command to a USB instrument.
	/// </summary>
	class StartLoggingOperation : MustInitialize<IHidDevice>, ICommsStateMachine<StopLoggingOperation.OperationStatus>
	{
		/// <summary>
		/// Creates a new instance.
		/// </summary>
		/// <param name="instrument">The instrument used to create the commands.</param>
		public StartLoggingOperation(IHidDevice instrument)
			: base(instrument)
		{
			this.Device = instrument;
		}

		/// <summary>
		/// USB Device on which the command operation will be sent
		/// </summary>
		public IHidDevice Device { get; set; }

		/// <summary>
		/// The type of the result produced by the operation.
		/// </summary>
		public Type returnType =>  typeof(StopLoggingOperation.OperationStatus);

		/// <summary>
		/// Whether the cancel button is shown on the progress dialog that appears.
		/// </summary>
		public bool ShowCancelButton => false;

		public string OverrideTitleAs => "Starting instrument";

		/// <summary>
		/// Nothing is held between runs, because DoWork disposes its wrapper itself.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Sends a start command to the Instrument and reports the result.
		/// </summary>
		/// <param name="sender">The parent BackgroundWorker.</param>
		/// <param name="e">DoWorkEventArgs </param>
		public void DoWork(object sender, DoWorkEventArgs e)
		{
			// retryEndTime is set but never read below, so the single RequestStart call is not
			// retried.
			DateTime retryEndTime = DateTime.Now.Add(TimeSpan.FromSeconds(5)); //sets the retry time out 5 seconds from now
			// The wrapper exists only for this one request and is disposed afterwards, so every
			// run opens its own wrapper around Device.
			using (TORLANOR4ChannelLogger stopLoggerOperation = new TORLANOR4ChannelLogger(Device))
			{
				stopLoggerOperation.RequestStart();
				// This is reached only if RequestStart returns, so the status is always true. A
				// failure ends DoWork with an exception and sets no Result. The type is shared
				// with StopLoggingOperation, so callers read start and stop results the same way.
				e.Result = new StopLoggingOperation.OperationStatus(true);
				(sender as BackgroundWorker)?.ReportProgress(100);
			}
		}
	}
}
