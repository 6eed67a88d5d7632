/*
 * Builds and parses a request packet that names the packet to fetch, the first item number and how
 * many items are wanted. The item fields are stored as two-byte values. The properties are uint,
 * so values wider than the wire fields are cut when serialised.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
  using System;
  using System.Collections.Generic;

  public class RequestInformationPacket : PacketBase
  {
    private static int _PacketRequestedOffset = 1;
    private static int _NumberOfFirstItemOffset = 2;
    private static int _NumberOfItemsRequestedOffset = 4;

    public static List<PacketMemberMetaInformation> PacketInformation = new List<PacketMemberMetaInformation>();

    static RequestInformationPacket()
    {
      PacketBase.AddMetaInformation(RequestInformationPacket.PacketInformation, PacketBase._PacketNumberOffset, "Packet Number", 1);
      PacketBase.AddMetaInformation(RequestInformationPacket.PacketInformation, _PacketRequestedOffset, "Packet Requested", 1);
      PacketBase.AddMetaInformation(RequestInformationPacket.PacketInformation, _NumberOfFirstItemOffset, "Number of First Item", 2);
      PacketBase.AddMetaInformation(RequestInformationPacket.PacketInformation, _NumberOfItemsRequestedOffset, "Number of Items Requested", 2);
    }

    public RequestInformationPacket()
      : base()
    { }

    public RequestInformationPacket(byte[] source, int offset)
      : base(source, offset)
    {
      this.PacketRequested = source[offset + _PacketRequestedOffset];
      this.NumberOfFirstItem = BitConverter.ToUInt16(source, offset + _NumberOfFirstItemOffset);
      this.NumberOfItemsRequested = BitConverter.ToUInt16(source, offset + _NumberOfItemsRequestedOffset);
    }

    public uint NumberOfFirstItem { get; set; }

    public uint NumberOfItemsRequested { get; set; }

    public uint PacketRequested { get; set; }

    public override uint PacketSize
    {
      get
      {
        return PacketSizes.RequestInformationReport;
      }
    }

    public override byte PacketNo
    {
      get
      {
        return PacketNumbers.RequestInformationPacket;
      }
    }

    /// <summary>
    /// The array length is PacketSize plus one. Only low-order bytes survive: PacketRequested is
    /// cast to a byte, and on a little-endian host the first two bytes of a uint are its low 16
    /// bits. For example, 70000 (0x11170) is sent as 0x1170 and reads back as 4464.
    /// </summary>
    public override byte[] GetBytes()
    {
      byte[] rv = new byte[this.PacketSize + 1];
      rv[0] = this.PacketNo;
      rv[1] = (byte)this.PacketRequested;
      Array.Copy(BitConverter.GetBytes(this.NumberOfFirstItem), 0, rv, 2, 2);
      Array.Copy(BitConverter.GetBytes(this.NumberOfItemsRequested), 0, rv, 4, 2);
      return rv;
    }
  }
}
