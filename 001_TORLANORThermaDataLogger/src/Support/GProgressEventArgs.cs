using System;

namespace TORLANOR.ThermaDataLogger.Support
{
	/////<summary>
	/////  Progress of a "G" (download) command: bytes received so far out of the total.
	/////</summary>
	public class GProgressEventArgs : EventArgs
	{
		public int maximum;
		public int position;
		public object appData;
	}
}
