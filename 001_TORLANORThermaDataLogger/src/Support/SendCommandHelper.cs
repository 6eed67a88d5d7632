namespace TORLANOR.ThermaDataLogger.Support
{
	/////<summary>
	/////  Carries a command's arguments to the worker thread that sends it.
	/////</summary>
	public class SendCommandHelper
	{
		public string command;
		public byte[] payload;
		public int retries;
		public int bytesToReceive;
	}
}
