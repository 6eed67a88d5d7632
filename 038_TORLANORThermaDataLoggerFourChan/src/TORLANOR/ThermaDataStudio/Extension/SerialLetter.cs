/*
 * Letter codes starting at 1; ProductionPacket parses serials with D.
 */
namespace TORLANOR.ThermaDataStudio.Extension
{
  public enum SerialLetter
  {
    A = 0x01,
    S = 0x02,
    B = 0x03,
    D = 0x04,
	}
}
