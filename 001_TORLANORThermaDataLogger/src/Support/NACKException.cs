using System;

namespace TORLANOR.ThermaDataLogger.Support
{
	/////<summary>
	/////  The instrument answered a command or its data with NAK (21).
	/////</summary>
	public class NACKException : Exception
	{
		public NACKException() : base("NAK") { }
	}
}
