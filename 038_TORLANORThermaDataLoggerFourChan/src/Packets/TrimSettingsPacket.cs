/*
 * Holds per-input temperature trim offsets in both °C and °F, the time they were set and a 32-byte
 * password, and converts them to and from a fixed packet layout. Each trim is stored as its
 * one-byte wire code via Encode and Decode, so getters return the value rounded to the byte's 0.1
 * step. Setters range-check the decimal, while the parsing constructor maps out-of-range bytes to
 * zero instead of throwing. GetBytes copies the stored codes directly.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
  using System;
  using System.Collections.Generic;

  public class TrimSettingsPacket : PacketBase
  {
    /// <summary>
    /// Layout: °C trims at bytes 1 to 4, °F trims at 5 to 8, the set-at time from 9 (six bytes,
    /// through 14), then the password at 15 through 46.
    /// </summary>
    private static int _Trim1_InC_Offset = 1;
    private static int _Trim2_InC_Offset = 2;
    private static int _Trim3_InC_Offset = 3;
    private static int _Trim4_InC_Offset = 4;

    private static int _Trim1_InF_Offset = 5;
    private static int _Trim2_InF_Offset = 6;
    private static int _Trim3_InF_Offset = 7;
    private static int _Trim4_InF_Offset = 8;

    private static int _TrimPasswordOffset = 0x0F;
    private static int _TrimSetAtOffset = 9;

    public static List<PacketMemberMetaInformation> PacketInformation = new List<PacketMemberMetaInformation>();

    static TrimSettingsPacket()
    {
      PacketBase.AddMetaInformation(TrimSettingsPacket.PacketInformation, _Trim1_InC_Offset, "Trim Sensor 1 (°C)", 1);
      PacketBase.AddMetaInformation(TrimSettingsPacket.PacketInformation, _Trim2_InC_Offset, "Trim Sensor 2 (°C)", 1);
      PacketBase.AddMetaInformation(TrimSettingsPacket.PacketInformation, _Trim3_InC_Offset, "Trim Sensor 3 (°C)", 1);
      PacketBase.AddMetaInformation(TrimSettingsPacket.PacketInformation, _Trim4_InC_Offset, "Trim Sensor 4 (°C)", 1);
      
      PacketBase.AddMetaInformation(TrimSettingsPacket.PacketInformation, _Trim1_InF_Offset, "Trim Sensor 1 (°F)", 1);
      PacketBase.AddMetaInformation(TrimSettingsPacket.PacketInformation, _Trim2_InF_Offset, "Trim Sensor 2 (°F)", 1);
      PacketBase.AddMetaInformation(TrimSettingsPacket.PacketInformation, _Trim3_InF_Offset, "Trim Sensor 3 (°F)", 1);
      PacketBase.AddMetaInformation(TrimSettingsPacket.PacketInformation, _Trim4_InF_Offset, "Trim Sensor 4 (°F)", 1);
  
      PacketBase.AddMetaInformation(TrimSettingsPacket.PacketInformation, _TrimSetAtOffset, "Trim Set At", 6);
      PacketBase.AddMetaInformation(TrimSettingsPacket.PacketInformation, _TrimPasswordOffset, "Trim Passowrd", 32);
    }

    /// <summary>
    /// Zero trims encode to byte 60, and the empty default password leaves its 32 bytes zero in
    /// GetBytes.
    /// </summary>
    public TrimSettingsPacket()
    {
      this.TrimSensorOneInC = 0.0M;
      this.TrimSensorTwoInC = 0.0M;
      this.TrimSensorThreeInC = 0.0M;
      this.TrimSensorFourInC = 0.0M;
      
      this.TrimSensorOneInF = 0.0M;
      this.TrimSensorTwoInF = 0.0M;
      this.TrimSensorThreeInF = 0.0M;
      this.TrimSensorFourInF = 0.0M;

      this.TrimPassword = string.Empty;
    }

    /// <summary>
    /// Each trim byte passes through a range filter before reaching the validating setters, so a
    /// corrupt byte yields 0 rather than an exception.
    /// </summary>
    public TrimSettingsPacket(byte[] value, int offset)
      : base(value, offset)
    {
      this.TrimSensorOneInC = TrimSettingsPacket.DecodeOrReturn0C(value[offset + _Trim1_InC_Offset]);
      this.TrimSensorTwoInC = TrimSettingsPacket.DecodeOrReturn0C(value[offset + _Trim2_InC_Offset]);
      this.TrimSensorThreeInC = TrimSettingsPacket.DecodeOrReturn0C(value[offset + _Trim3_InC_Offset]);
      this.TrimSensorFourInC = TrimSettingsPacket.DecodeOrReturn0C(value[offset + _Trim4_InC_Offset]);
      
      this.TrimSensorOneInF = TrimSettingsPacket.DecodeOrReturn0F(value[offset + _Trim1_InF_Offset]);
      this.TrimSensorTwoInF = TrimSettingsPacket.DecodeOrReturn0F(value[offset + _Trim2_InF_Offset]);
      this.TrimSensorThreeInF = TrimSettingsPacket.DecodeOrReturn0F(value[offset + _Trim3_InF_Offset]);
      this.TrimSensorFourInF = TrimSettingsPacket.DecodeOrReturn0F(value[offset + _Trim4_InF_Offset]);
      
      this.TrimSetAt = value.GetDateTimeFromArray(offset + _TrimSetAtOffset);

      try
      {
        // Reads exactly 32 bytes as UTF-8 and strips trailing NUL padding; a buffer too short for
        // them falls back to an empty password.
        this.TrimPassword = System.Text.Encoding.UTF8.GetString(value, offset + _TrimPasswordOffset, 32).TrimEnd('\0');
      }
      catch (ArgumentNullException)
      {
        this.TrimPassword = string.Empty;
      }
      catch (ArgumentOutOfRangeException)
      {
        this.TrimPassword = string.Empty;
      }
      catch (System.Text.DecoderFallbackException)
      {
        this.TrimPassword = string.Empty;
      }
      catch (ArgumentException)
      {
        this.TrimPassword = string.Empty;
      }
    }

    /// <summary>
    /// Decodes the same way as Decode, then rejects results outside ±3.0. Byte 95 gives 9.5 - 6 =
    /// 3.5 and returns 0, while byte 45 gives -1.5.
    /// </summary>
    private static decimal DecodeOrReturn0C(byte value)
    {
      var rv = (decimal)value;
      rv /= 10;
      rv -= 6;
      if (rv > 3.0M || rv < -3.0M)
        return 0.0M;
      return rv;
    }

    /// <summary>
    /// Fahrenheit counterpart that accepts ±5.4, i.e. bytes 6 to 114.
    /// </summary>
    private static decimal DecodeOrReturn0F(byte value)
    {
      var rv = (decimal)value;
      rv /= 10;
      rv -= 6;
      if (rv > 5.4M || rv < -5.4M)
        return 0.0M;
      return rv;
    }

    public override uint PacketSize
    {
      get
      {
        return PacketSizes.TrimSettingsPacket;
      }
    }

    public override byte PacketNo
    {
      get
      {
        return PacketNumbers.TrimSettingsPacket;
      }
    }

    public string TrimPassword { get; set; }

    private byte trimSensorOneInC;
    /// <summary>
    /// The setter validates and then stores the one-byte code, and the getter decodes it, so an
    /// assigned 1.25 reads back as 1.2.
    /// </summary>
    public decimal TrimSensorOneInC
    {
      get
      {
        return Decode(this.trimSensorOneInC);
      }
      set
      {
        ValidateValueC(value);
        this.trimSensorOneInC = Encode(value);
      }
    }


    private byte trimSensorTwoInC;
    public decimal TrimSensorTwoInC
    {
      get
      {
        return Decode(this.trimSensorTwoInC);
      }
      set
      {
        ValidateValueC(value);
        this.trimSensorTwoInC = Encode(value);
      }
    }


    private byte trimSensorThreeInC;
    public decimal TrimSensorThreeInC
    {
      get
      {
        return Decode(this.trimSensorThreeInC);
      }
      set
      {
        ValidateValueC(value);
        this.trimSensorThreeInC = Encode(value);
      }
    }

    private byte trimSensorFourInC;
    public decimal TrimSensorFourInC
    {
      get
      {
        return Decode(this.trimSensorFourInC);
      }
      set
      {
        ValidateValueC(value);
        this.trimSensorFourInC = Encode(value);
      }
    }

    /// <summary>
    /// Rejects Celsius trims outside -3.0 to 3.0 inclusive, which corresponds to encoded bytes 30
    /// to 90.
    /// </summary>
    private static void ValidateValueC(decimal value)
    {
      if (value < -3.0M || value > 3.0M)
      {
        throw new ArgumentOutOfRangeException("value");
      }
    }

    /// <summary>
    /// Fahrenheit trims use ValidateValueF but the same Encode, so their wire bytes share the +6.0
    /// shift.
    /// </summary>
    private byte trimSensorOneInF;
    public decimal TrimSensorOneInF
    {
      get
      {
        return Decode(this.trimSensorOneInF);
      }
      set
      {
        ValidateValueF(value);
        this.trimSensorOneInF = Encode(value);
      }
    }


    private byte trimSensorTwoInF;
    public decimal TrimSensorTwoInF
    {
      get
      {
        return Decode(this.trimSensorTwoInF);
      }
      set
      {
        ValidateValueF(value);
        this.trimSensorTwoInF = Encode(value);
      }
    }


    private byte trimSensorThreeInF;
    public decimal TrimSensorThreeInF
    {
      get
      {
        return Decode(this.trimSensorThreeInF);
      }
      set
      {
        ValidateValueF(value);
        this.trimSensorThreeInF = Encode(value);
      }
    }

    /// <summary>
    /// Shifts by 6 and scales by 10 so one byte holds tenths from -6.0 upward. The decimal-to-byte
    /// cast drops fractions, e.g. 1.25 → 72.5 → 72 and -0.05 → 59.5 → 59.
    /// </summary>
    internal static byte Encode(decimal value)
    {
      return (byte)((value + 6.0M) * 10.0M);
    }

    /// <summary>
    /// Inverse of Encode: 72 gives 7.2 - 6 = 1.2.
    /// </summary>
    internal static decimal Decode(byte value)
    {
      return ((decimal)value / 10.0M) - 6.0M;
    }

    private byte trimSensorFourInF;
    public decimal TrimSensorFourInF
    {
      get
      {
        return Decode(this.trimSensorFourInF);
      }
      set
      {
        ValidateValueF(value);
        this.trimSensorFourInF = Encode(value);
      }
    }

    /// <summary>
    /// Fahrenheit range is -5.4 to 5.4, which is bytes 6 to 114 once encoded.
    /// </summary>
    private static void ValidateValueF(decimal value)
    {
      if (value < -5.4M || value > 5.4M)
      {
        throw new ArgumentOutOfRangeException("value");
      }
    }

    public DateTime? TrimSetAt { get; set; }

    /// <summary>
    /// Writes the stored codes unchanged, then the time and up to 32 UTF-8 password bytes. Longer
    /// passwords are cut, and shorter ones leave the rest zero.
    /// </summary>
    public override byte[] GetBytes()
    {
      var output = new byte[this.PacketSize];
      output[PacketBase._PacketNumberOffset] = this.PacketNo;
      output[_Trim1_InC_Offset] = this.trimSensorOneInC;
      output[_Trim2_InC_Offset] = this.trimSensorTwoInC;
      output[_Trim3_InC_Offset] = this.trimSensorThreeInC;
      output[_Trim4_InC_Offset] = this.trimSensorFourInC;
      
      output[_Trim1_InF_Offset] = this.trimSensorOneInF;
      output[_Trim2_InF_Offset] = this.trimSensorTwoInF;
      output[_Trim3_InF_Offset] = this.trimSensorThreeInF;
      output[_Trim4_InF_Offset] = this.trimSensorFourInF;

      output.SetDateTimeToArray(_TrimSetAtOffset, this.TrimSetAt);
      if (!string.IsNullOrEmpty(this.TrimPassword))
      {
        var bytes = System.Text.Encoding.UTF8.GetBytes(this.TrimPassword);
        Array.Copy(bytes, 0, output, _TrimPasswordOffset, bytes.Length > 32 ? 32 : bytes.Length);
      }

      return output;
    }
  }
}
