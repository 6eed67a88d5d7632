/*
 * Read-only probe details that line up with the IMSDataSourceHost10 Signal methods. Every member
 * is nullable or a string, so a value can be absent.
 */
using System;
using System.Drawing;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces4
{
	public interface IProbeInformation4
	{
		TimeSpan? MeasurementInterval { get; }
		TimeSpan? TransmissionInterval { get; }
		string Access { get; }
		Color? AutoArchivingColour { get; }
		bool? IsAutoArchiving { get; }
		DateTime? NextUpdateDue { get; }
	    string InstrumentName { get; }
	}
}
