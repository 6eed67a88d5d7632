using System;

namespace TORLANOR.ThermaDataLogger.Support
{
	/////<summary>
	/////  The payload received in answer to a command.
	/////</summary>
	public class RecvItemEventArgs : EventArgs
	{
		public byte[] value;
		public byte command;
		public byte[] SecondPayload;
	}
}
