/*
 * Reads and writes the production packet at fixed offsets: a ready flag, clock, manufacturer,
 * sensor type, six-byte product code, serial key, test-routine flag and three verification bytes.
 * The byte-array constructor reads relative to an offset. If the product code or serial bytes fail
 * to parse, it leaves those properties null instead of failing. GetBytes writes at offset zero,
 * skips null members and stamps the current time into the clock field.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;

  public enum ManufacturerEnum
  {
    Unknown = 0x00, 
    TORLANOR = 0x01, 
    Alrivia = 0x02,
  }
  public class ProductionPacket : PacketBase
  {

    /// <summary>
    /// The clock spans bytes 2 to 7 and the product code 10 to 15, matching the six-byte copy limit
    /// in GetBytes. The serial key starts at 16 and the test flag sits at 20.
    /// </summary>
    private const int _ProductionReadyOffset = 1;
    private const int _RealTimeClockOffset = 2;
    private const int _ManufacturerOffset = 8;
    private const int _SensorTypeOffset = 9;
    private const int _ProductCodeOffset = 10;
    private const int _SerialNumberOffset = 16;
    private const int _USB_CommsOffset = 20;

    private const int _E_VerifyOffset = 21;
    private const int _T_VerifyOffset = 22;
    private const int _I_VerifyOffset = 23;

    public ProductionPacket()
      : base()
    { }

    internal ProductionPacket(byte[] source, int offset)
      : base(source, offset)
    {
      // Any nonzero byte counts as ready; GetBytes writes 0xFF for true.
      this.ProductionReady = source[offset + _ProductionReadyOffset] > 0;
      this.RealTimeClock = source.GetDateTimeFromArray(offset + _RealTimeClockOffset);
      this.Manufacturer = (ManufacturerEnum)source[offset + _ManufacturerOffset];
      this.TypeOfSensor = (SensorTypeEnum)source[offset + _SensorTypeOffset];
	  
	  // Exceptions from the product code constructor are swallowed, leaving ProductCode null so
	  // the rest of the packet still loads.
	  try 
		{
      this.ProductCode = new TORLANORProductCode(source, offset + _ProductCodeOffset);
		} 
	catch (ArgumentOutOfRangeException) { } 
	catch (ArgumentNullException) { } 
	catch (ArgumentException) { }
	
	
	try
      {
      this.SerialNumber = new ThermaDataStudio.Extension.SerialKey(source, offset + _SerialNumberOffset, ThermaDataStudio.Extension.SerialLetter.D, ThermaDataStudio.Extension.SensorNumber.S0);
	}
	catch (System.FormatException) {} 
	catch (ArgumentOutOfRangeException) { } 
	catch (ArgumentNullException) { }
	
	
      // Only 0x00 and 0x01 are recognised; any other byte leaves TestRoutine at its default,
      // false.
      var testRoutineSource = source[offset + _USB_CommsOffset];
      if (testRoutineSource == 0x00)
      {
        this.TestRoutine = false;
      }
      if (testRoutineSource == 0x01)
      {
        this.TestRoutine = true;
      }

      this.EVerification = source[offset + _E_VerifyOffset];
      this.TVerification = source[offset + _T_VerifyOffset];
      this.IVerification = source[offset + _I_VerifyOffset];
      }

    public byte EVerification { get; set; }

    public byte TVerification { get; set; }

    public byte IVerification { get; set; }

    public bool ProductionReady { get; set; }

    public DateTime? RealTimeClock { get; set; }

    public SensorTypeEnum TypeOfSensor { get; set; }

    public TORLANORProductCode ProductCode { get; set; }

    public bool TestRoutine { get; set; }

    public ManufacturerEnum Manufacturer { get; set; }

    public ThermaDataStudio.Extension.SerialKey SerialNumber { get; set; }

    public override uint PacketSize
    {
      get
      {
        return PacketSizes.ProductionPacket;
      }
    }

    public override byte PacketNo
    {
      get
      {
        return PacketNumbers.ProductionPacket;
      }
    }

    public override byte[] GetBytes()
    {
      byte[] rv = new byte[this.PacketSize];
      rv[PacketBase._PacketNumberOffset] = this.PacketNo;
      rv[_ProductionReadyOffset] = (byte)(this.ProductionReady ? 0xFF : 0x00);
      rv[_ManufacturerOffset] = (byte)this.Manufacturer;
      rv[_SensorTypeOffset] = (byte)this.TypeOfSensor;
      // Writes the current local time; the RealTimeClock property is not written.
      rv.SetDateTimeToArray(_RealTimeClockOffset, DateTime.Now);

      if (this.ProductCode != null)
      {
        // Hyphens are removed and at most six bytes are copied. For example, a code rendered as
        // "AB-1234" becomes "AB1234", filling bytes 10 to 15; shorter codes leave the remaining
        // bytes zero.
        var output = this.ProductCode.ToString();
        output = output.Replace("-", "");

        int numberOfBytesToCopy = output.Length;
        if (numberOfBytesToCopy > 6)
          numberOfBytesToCopy = 6;
        Array.Copy(Encoding.UTF8.GetBytes(output), 0, rv, _ProductCodeOffset,numberOfBytesToCopy);
      }

      if (this.SerialNumber != null)
      {
        this.SerialNumber.CopyToByteArray(rv, _SerialNumberOffset);
      }

      rv[_SensorTypeOffset] = (byte)this.TypeOfSensor;
      rv[_USB_CommsOffset] = this.TestRoutine ? (byte)0x01 : (byte)0x00;

      rv[_E_VerifyOffset] = this.EVerification;
      rv[_T_VerifyOffset] = this.TVerification;
      rv[_I_VerifyOffset] = this.IVerification;
      return rv;
    }

    public static List<PacketMemberMetaInformation> PacketInformation = new List<PacketMemberMetaInformation>();
  }
}
