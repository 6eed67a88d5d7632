/*
 * Letter codes stored as bytes starting at 1; zero has no name.
 */
namespace TORLANOR.ThermaDataStudio.Extension
{
	public enum SerialLetter : byte
	{
		A = 1,
		S = 2,
		B = 3,
		D = 4,
	}
}
