/*
 * Event data for a lateness change: a probe id, its document id, and whether the probe is late.
 */
using System;

namespace TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces
{
	public class ProbeLatenessChangeEventArgs : EventArgs
	{
		public int ProbeID { get; set; }
		public Guid DocumentID { get; set; }
		public bool LateState { get; set; }
	}
}
