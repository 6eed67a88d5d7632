/*
 * Event data with no members, used as the argument of SetLoggerSettings.
 */
using System;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
	public class LoggerSettingsToSetEventArgs : EventArgs
	{
	}
}
