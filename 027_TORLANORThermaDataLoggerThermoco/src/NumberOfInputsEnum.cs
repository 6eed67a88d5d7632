/*
 * Byte-sized count of logger inputs, with One and Two as aliases.
 */
namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	public enum NumberOfInputsEnum : byte
	{
		Unknown = 0,
		OneInput = 1,
		TwoInputs = 2,
		One = OneInput,
		Two = TwoInputs
	}
}
