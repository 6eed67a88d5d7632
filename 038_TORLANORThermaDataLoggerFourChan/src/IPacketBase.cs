/*
 * Contract shared by packets: size, packet number and serialised bytes.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol
{
  public interface IPacketBase
  {
    uint PacketSize { get; }
    byte PacketNo { get; }
    byte[] GetBytes();
  }
}
