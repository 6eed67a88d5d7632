using DataViewerPipelineCommon;
using MSDataSource.AddInViews;
using System;
using System.Collections.Generic;

namespace ThermaDataLoggerAddIn
{
	/// <summary>
	/// The ILogger interface the logger classes to communicate with the
	/// the view controller class.
	/// </summary>
	public interface ILogger
	{
		/// <summary>
		/// Gets whether the port to communicate with the logger is open.
		/// </summary>
		bool IsPortOpen { get; }

		/// <summary>
		/// Gets the name of the port being used to communicate with the
		/// logger.
		/// </summary>
		string PortName { get; }

		/// <summary>
		/// Opens the port for communication.
		/// </summary>
		/// <returns>True, if the port was opened; otherwise false.</returns>
		bool OpenPort();

		/// <summary>
		/// Checks that the port is still set to read/write.  If it is not
		/// it trys to set it to the appropriate settings.
		/// </summary>
		/// <returns>True, if the port was set to the correct settings; otherwise
		/// a pop up error message box is displayed.</returns>
		bool CheckPort();

		/// <summary>
		/// Closes the port.
		/// </summary>
		/// <returns>True, if the port is closed; otherwise false.</returns>
		bool ClosePort();

		/// <summary>
		/// Updates the logger's information, which can be accessed using the
		/// Info property.
		/// </summary>
		/// <param name="hwnd">The windows handle to use for any 
		/// displayed message boxes.</param>
		/// <returns>True, if the status was got successfully; otherwise false.
		/// </returns>
		bool GetData( IntPtr hwnd );

		/// <summary>
		/// Updates the logger's information, which can be accessed using the
		/// Info property.
		/// </summary>
		/// <param name="hwnd">The windows handle to use for any status or message
		/// boxes.</param>
		/// <param name="settings">The settings used to get the status.</param>
		/// <param name="getCurrentReadings">True if the current readings from the
		/// last log should be got.</param>
		/// <param name="additionalDelay">True if an additional delay is required
		/// after opening the port of the instrument.</param>
		/// <param name="doingFactoryReset">True if a factory reset is being done.</param>
		/// <returns>True, if the status was got successfully; otherwise false.</returns>
		bool GetStatus( IntPtr hwnd, LoggerSettings settings, bool getCurrentReadings, bool additionalDelay, bool doingFactoryReset );

		/// <summary>
		/// Gets the settings from the logger.
		/// </summary>
		/// <param name="hwnd">The windows handle to use for any 
		/// displayed message boxes.</param>
		/// <returns>True, if the setting were got successfully; otherwise false.
		/// </returns>
		bool GetSettings( IntPtr hwnd );

		/// <summary>
		/// Sends the new settings to the logger.
		/// </summary>
		/// <param name="hwnd">The window handle to use for any displayed mesage
		/// boxes.</param>
		/// <param name="settingsToSend">The settings to send to the logger.</param>
		/// <returns>True, if the settings were sent; otherwise false.</returns>
		bool SendSettings( IntPtr hwnd, LoggerSettings settingsToSend );

		/// <summary>
		/// Sends the given logger information as settings to the logger.
		/// </summary>
		/// <param name="settingsToSend">The settings to send to the logger.</param>
		/// <returns>True, if the settings were sent; otherwise false.</returns>
		bool SendSettings( LoggerInformation settingsToSend );

		/// <summary>
		/// Sends the existing settings of the logger back to the logger.  This
		/// can be used to sync the logger's clock to the pc.
		/// </summary>
		/// <returns>True, if the settings were sent; otherwise false.</returns>
		bool SendExistingSettings();

		/// <summary>
		/// Starts the logger.
		/// </summary>
		/// <param name="hwnd">The window handle to use for any displayed message
		/// boxes.</param>
		/// <returns>True, if the logger was started; otherwise false.</returns>
		bool Start( IntPtr hwnd );

		/// <summary>
		/// Stops the logger.
		/// </summary>
		/// <param name="hwnd">The window handle to use for any displayed message
		/// boxes.</param>
		/// <returns>True, if the logger was stopped; otherwise false.</returns>
		bool Stop( IntPtr hwnd );

		/// <summary>
		/// Gets the logger's information, and is used to display the
		/// information on the view.
		/// </summary>
		LoggerInformation Info { get; }

		/// <summary>
		/// The format to use to display the reading values with.
		/// </summary>
		ReadingFormat ReadingFormat { get; }

		/// <summary>
		/// The event that is fired when data is recieved, normally after
		/// the Stop method is called.  The event caller will usually use
		/// FileType and LogData.
		/// </summary>
		event EventHandler DataReceived;

		/// <summary>
		/// Sends the factory settings to the logger.
		/// </summary>
		/// <param name="resetTrim">Resets the instrument's trim to zero.</param>
		/// <returns>True if the factory settings were sent; otherwise false.</returns>
		/// <remarks>
		/// This method should fail if the factory settings are not available.
		/// </remarks>
		bool SendFactorySettings( bool resetTrim );

		/// <summary>
		/// Sends user default setting to the logger.
		/// </summary>
		/// <param name="hwnd">The windows handle to use for any status boxes.</param>
		/// <returns>True, if the settings were sent; otherwise false.</returns>
		bool SendUserDefaults( IntPtr hwnd );

		/// <summary>
		/// The logger's readings that were logged.
		/// </summary>
		IList<IHistoricReading> Readings { get; }

		/// <summary>
		/// Resets the instrument
		/// </summary>
		/// <param name="serialNumber">The serial number of the instrument to reset.</param>
		/// <returns>True if the result was successful; otherwise false.</returns>
		bool Reset( string serialNumber );

		/// <summary>
		/// Additional special type of log information that a instrument
		/// makes provide, which the AddIn may want to store and later be
		/// able to display.  Some of the Additional information that can
		/// be specified is dependent on what DataViewer can support.
		/// However and optional additional there the AddIn can use which
		/// is to create derived classes for provide any additional
		/// information the AddIn needs, and DataViewer has not created 
		/// predefine for. 
		/// </summary>
		LogAdditionalInformation LogAdditionalInfo { get; set; }
		/// <summary>
		/// A plain int with a public setter, so any caller can change it through the interface, and
		/// this contract sets no range for it.
		/// </summary>
		int ProbeID { get; set; }
		/// <summary>
		/// Also a plain settable int; nothing here ties it to ProbeID.
		/// </summary>
		int ProbeTypeID { get; set; }
	}
}
