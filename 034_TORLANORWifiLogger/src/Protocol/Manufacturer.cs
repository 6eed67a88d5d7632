/*
 * Numeric manufacturer codes, with zero kept for an unknown value.
 */
namespace TORLANOR.WifiLogger.Protocol
{
	public enum Manufacturer
	{
		Unknown = 0,
		TORLANOR = 1,
		AlriVia = 2
	}
}
