/*
 * Gives the PC's UTC offset right now, so it follows daylight-saving changes.
 */
using System;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
	public static class TimeZoneHelper
	{
		public static TimeSpan Current
		{
			get { return DateTimeOffset.Now.Offset; }
		}
	}
}
