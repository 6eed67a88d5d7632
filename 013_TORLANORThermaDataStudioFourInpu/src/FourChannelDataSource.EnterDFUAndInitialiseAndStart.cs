using System.IO;
using System.Windows.Forms;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
	public sealed partial class FourChannelDataSource
	{
		/// <summary>
		/// Puts the logger into firmware update mode and flashes dfuFile when it re-appears (DoDFUOperation), with
		/// progress on the host's status bar. Runs on its own thread, so the wait pumps no window of its own.
		/// </summary>
		private void EnterDFU(FourInputLoggerConnection connection, Stream dfuFile)
		{
			connection.IsDoingDFU = true;
			try
			{
				using (var operation = new DoDFUOperation(connection.Source, (busy, position, maximum, message) => theHost.UpdateProgress(busy, position, maximum), dfuFile, DeviceChange_AssemblyResolve))
				using (var progress = new NonWindowsOperationInProgress<DoDFUOperation.EnterDFUOperationReturnValue>(operation))
				{
					progress.ShowDialog();
					if (progress.Result == null || !progress.Result.Succeeded)
					{
						MessageBox.Show("Firmware update failed: " + progress.Result?.Message, "ThermaData® 4 Channel Logger");
					}
				}
			}
			finally
			{
				connection.IsDoingDFU = false;
			}
		}

		/// <summary>
		/// Writes the logger's own settings back to it (as InitialiseExisting) and then starts it.
		/// </summary>
		private static void InitialiseAndStartImplementation(FourInputLoggerConnection fourInputLoggerConnection)
		{
			ILoggerSettings2 res = null;

			var getOpp = new GetSettingsOperation(fourInputLoggerConnection.Source);

			using (var target = new USBOperationProgress<GetSettingsOperation.GetSettingsOperationReturnValue>(getOpp))
			{
				if (target.ShowDialog() == DialogResult.OK && target.Result != null && target.Result.Succeeded)
				{
					res = getOpp.SettingsRetrieved;
				}
			}

			if (res == null)
			{
				MessageBox.Show("Failed to retrieve settings from instrument.", "Operation failed");
				return;
			}

			using (var setter = new USBOperationProgress<InstrumentStatusPacket>(new SetSettingsOperation(res, fourInputLoggerConnection.Source)))
			{
				if (setter.ShowDialog() != DialogResult.OK || setter.Result == null)
				{
					MessageBox.Show("Failed to initialise instrument.", "Operation failed");
					return;
				}
			}

			StartLoggerImplementation(fourInputLoggerConnection);
		}
	}
}
