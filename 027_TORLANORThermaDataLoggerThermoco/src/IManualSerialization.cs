/*
 * Contract for copying an object to and from bytes at an offset.
 */
namespace TORLANOR.ThermaDataLogger.Thermocouple
{
	public interface IManualSerialization
	{
		void FromBytes(byte[] values, int offset);
		void ToBytes(ref byte[] values, int offset);
		int GetByteLength();
	}
}
