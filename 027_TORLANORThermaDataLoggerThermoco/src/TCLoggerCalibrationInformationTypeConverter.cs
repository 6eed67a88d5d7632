using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	/// <summary>
	/// Lets property grids expand the calibration block into its mV points and CJC.
	/// </summary>
	public class TCLoggerCalibrationInformationTypeConverter : ExpandableObjectConverter
	{
	}
}
