/*
 * Holds the state of a two-sensor temperature probe and converts it to and from packets of
 * packetSize bytes, each ending in a CRC-16 over all bytes before it. The outgoing builders each
 * start from a zeroed array and set a command byte and a version byte. They OR request or update
 * bits into bytes 2 and 3, write the flagged fields at their PacketOffsets positions, put the
 * caller's sequence number at UserDefined, and append the checksum last.
 * SetRetrieveInformationStructure works the other way, filling the properties from a received
 * packet and recording whether its checksum matched. Temperatures and calibration values share one
 * fixed-point encoding, and dates are whole seconds counted from the fixed epoch in MakeDateTime
 * and MakePcDateTime.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TORLANOR.SimpleTherma.Common.Information;

namespace BluetoothProbe
{
	internal class BluetoothProbeObject : IBluetoothProbeObject, INotifyPropertyChanged
	{
		#region Delegates, Events and Enumerations
		/// <summary>
		/// Byte positions within a packet, used directly as array indices by CopyArray and the
		/// readers. Gaps between entries are bytes no code here writes; for example, the serial
		/// number fills 4 to 12 and byte 13 stays zero.
		/// </summary>
		internal enum PacketOffsets
		{
			Command = 0,               // Command: 1, 2 -> Information Structure or Set Information Structure
			Version = 1,               // Just a version number that matches the application 
			CommandBits = 2,
			SerialNumber = 4,          // 8 Hexadecimal Characters
			Sensor1ProbeName = 14,     // ASCII Characters
			Sensor2ProbeName = 34,     // ASCII Characters
			Sensor1Reading = 54,       // 4 bytes - ufix17_15
			Sensor1HighLimit = 58,     // 4 bytes - ufix17_15
			Sensor1LowLimit = 62,      // 4 bytes - ufix17_15
			Sensor1Trim = 66,          // 4 bytes - ufix17_15
			Sensor1TrimDate = 70,      // 4 bytes - ufix32_0 - seconds since 1st January 2005
			Sensor2Reading = 74,       // 4 bytes - ufix17_15
			Sensor2HighLimit = 78,     // 4 bytes - ufix17_15
			Sensor2LowLimit = 82,      // 4 bytes - ufix17_15
			Sensor2Trim = 86,          // 4 bytes - ufix17_15
			Sensor2TrimDate = 90,      // 4 bytes - ufix32_0 - seconds since 1st January 2005
			BatteryVolts = 94,         // 2 bytes - ufix13_3
			BatteryTemp = 96,          // 4 bytes - ufix17_15
			Cal1 = 100,                 // 4 bytes - ufix32_8
			Cal2 = 104,
			Cal3 = 108,
			ProbeCalDate = 112,         // 4 bytes - ufix32_0
			FirmwareVersion = 116,      // 4 bytes(!) - major.minor._.revision
			Sensor1TypeUnits = 120,     // 1 byte, First Nibble - Type, Second nibble - Units
			Sensor2TypeUnits = 121,
			UserDefined = 122,          // User Reference
			Checksum = 126              // CRC-16
		};

		/// <summary>
		/// Bits of packet byte 2. In a retrieve request they ask for fields, and in a set packet
		/// they mark which fields carry new values. Byte3Values continues the list in byte 3.
		/// </summary>
		[Flags]
		internal enum Byte2Values : byte
		{
			None = 0,
			SerialNumber = 1,
			ProbeName = 2,
			Sensor1Temperature = 4,
			Sensor1HighLimit = 8,
			Sensor1LowLimit = 16,
			Sensor1Trim = 32,
			Sensor2Temperature = 64,
			Sensor2HighLimit = 128
		}

		[Flags]
		internal enum Byte3Values : byte
		{
			None = 0,
			Sensor2LowLimit=1,
			Sensor2Trim=2,
			BatteryCondition=4,
			Cal1=8,
			Cal2=16,
			Cal3=32,
			FirmwareVersion=64,
			TypesAndUnits=128
		}

		/// <summary>
		/// Each value occupies only the top three bits of a byte, so each is a multiple of 0x20 and
		/// the masked byte can be cast straight to this enum.
		/// </summary>
		internal enum ChargingState
		{
			NotCharging=0x00,
			PreCharge=0x20,
			FastCharge=0x40,
			TopOff=0x60,
			Trickle=0x80,
			ErrorBattTempReachedAbsoluteMaximum=0xA0,
			ErrorBattVoltageExceededMaximum=0xC0,
			ErrorPrechargeTimeout=0xE0
		}
		
		#endregion Privates

		#region Properties and Indexers
		#region IBluetoothProbe Members

		[Category("Sensor 1"), Description("The reading for sensor 1")]
		public Calibration_Software.DecimalReading Sensor1Reading { get; internal set; }

		private decimal batteryTemperature;
		/// <summary>
		/// Like the Cal and name properties, this raises PropertyChanged on every set, even when
		/// the value is unchanged; auto-properties such as the limits and trims raise nothing.
		/// </summary>
		public decimal BatteryTemperature
		{
			get { return batteryTemperature; }
			set
			{
				batteryTemperature = value;
				OnPropertyChanged( "BatteryTemperature" );
			}
		}

		private decimal batteryVoltage;
		public decimal BatteryVoltage
		{
			get { return batteryVoltage; }
			set
			{
				batteryVoltage = value;
				OnPropertyChanged( "BatteryVoltage" );
			}
		}

		private decimal cal1;
		public decimal Cal1
		{
			get { return cal1; }
			set
			{
				cal1 = value;
				OnPropertyChanged( "Cal1" );
			}
		}

		private decimal cal2;
		public decimal Cal2
		{
			get { return cal2; }
			set
			{
				cal2 = value;
				OnPropertyChanged( "Cal2" );
			}
		}

		private decimal cal3;
		public decimal Cal3
		{
			get { return cal3; }
			set
			{
				cal3 = value;
				OnPropertyChanged( "Cal3" );
			}
		}

		private DateTime calibratedAt;
		[Category( "Probe Configuration" ), Description( "The date and time that the probe was calibrated" )]
		public DateTime CalibratedAt
		{
			get { return calibratedAt; }
			// Only a different value updates calibrationBytes and raises PropertyChanged, so
			// assigning the same date does nothing.
			set 
			{
				if ( calibratedAt != value )
				{
					calibratedAt = value;

					// calibrationBytes is created with the field and is refilled here only when
					// the value changes. Until then CalibratedAtAsBytes shows zero bytes.
					if ( calibrationBytes == null )
						calibrationBytes = new byte[4];

					// PacketOffsets.Command is used here only for its value 0, so the four date
					// bytes fill calibrationBytes from its start. MakeDateTime reads the field
					// assigned just above.
					CopyArray( BitConverter.GetBytes( MakeDateTime( CalibratedAt ) ), 0, calibrationBytes, PacketOffsets.Command, 4 );

					OnPropertyChanged( "CalibratedAt" );
				}
			}
		}

		[Category( "Probe Configuration" ), Description( "The date and time that the probe was calibrated - as bytes" )]
		public string CalibratedAtAsBytes
		{
			// Each byte becomes 0x plus uppercase hex with no zero padding, followed by a space;
			// bytes 80 51 01 00 give "0x80 0x51 0x1 0x0 ".
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();

				sb.Append( "0x" );
				sb.Append( calibrationBytes[0].ToString( "X" ) );
				sb.Append( " " );
				sb.Append( "0x" );
				sb.Append( calibrationBytes[1].ToString( "X" ) );
				sb.Append( " " );
				sb.Append( "0x" );
				sb.Append( calibrationBytes[2].ToString( "X" ) );
				sb.Append( " " );
				sb.Append( "0x" );
				sb.Append( calibrationBytes[3].ToString( "X" ) );
				sb.Append( " " );

				return sb.ToString();
			}
		}

		/// <summary>
		/// Written by SetRetrieveInformationStructure. False means the stored CRC differed, yet the
		/// properties have still been overwritten from that packet.
		/// </summary>
		[Category("Probe Configuration"), Description("Whether the configuration packet was valid")]
		public bool ChecksumValid { get; set; }

		[Category("Probe Configuration"), Description("The version of the firmware in the probe")]
		public Version FirmwareVersion { get; private set; }

		[Category("Probe Configuration"), Description("The AtoD reading at -40°C")]
		public ushort MinusFortyCal { get; set; }

		[Category("Probe Configuration"), Description("The AtoD reading at 150°C")]
		public ushort OneFiftyCal { get; set; }

		[Category("Sensor 1"), Description("The high limit for sensor 1")]
		public decimal Sensor1HighLimit { get; set; }

		[Category("Sensor 1"), Description("The low limit for sensor 1")]
		public decimal Sensor1LowLimit { get; set; }

		private string probeName;
		public string Sensor1Name
		{
			get { return probeName; }
			set 
			{
				probeName = value;
				OnPropertyChanged( "Sensor1Name" );
			}
		}

		[Category("Sensor 2"), Description("The high limit for sensor 2")]
		public decimal Sensor2HighLimit { get; set; }

		[Category("Sensor 2"), Description("The low limit for sensor 2")]
		public decimal Sensor2LowLimit { get; set; }

		private string sensor2Name;
		public string Sensor2Name
		{
			get { return sensor2Name; }
			set
			{
				sensor2Name = value;
				OnPropertyChanged( "Sensor2Name" );
			}
		}

		[Category("Sensor 1"), Description("The trim for sensor 1")]
		public decimal Sensor1Trim { get; set; }

		private DateTime sensor1TrimDate;
		/// <summary>
		/// Sent only when the Sensor1Trim flag is set, and read back from every received packet.
		/// </summary>
		internal DateTime Sensor1TrimDate
		{
			get { return sensor1TrimDate; }
			set
			{
				sensor1TrimDate = value;
				OnPropertyChanged( "Sensor1TrimDate" );
			}
		} 

		[Category("Sensor 2"), Description("The reading for sensor 2")]
		public Calibration_Software.DecimalReading Sensor2Reading { get; internal set; }

		[Category("Sensor 2"), Description("The trim for sensor 2")]
		public decimal Sensor2Trim { get; set; }

		private DateTime sensor2TrimDate;
		internal DateTime Sensor2TrimDate
		{
			get
			{
				return sensor2TrimDate;
			}
			set
			{
				sensor2TrimDate = value;
				OnPropertyChanged( "Sensor2TrimDate" );
			}
		}

		private ChargingState stateOfCharger;
		public ChargingState StateOfCharger
		{
			get { return stateOfCharger; }
			set
			{
				stateOfCharger = value;
				OnPropertyChanged( "StateOfCharger" );
			}
		}

		/// <summary>
		/// Encoded copy of CalibratedAt that CalibratedAtAsBytes displays.
		/// </summary>
		private byte[] calibrationBytes = new byte[4];

		public event PropertyChangedEventHandler PropertyChanged;

		#region Sensor Methods
		/// <summary>
		/// Gives the high nibble of packet byte 121 for sensor 2. PresentButSwitchedOff gives 0xE0,
		/// NotPresent gives 0, and every other type gives 0xF0; the units code is then added in the
		/// low nibble.
		/// </summary>
		private int GetSensor2Value(SensorTypes sensorTypes)
		{
			switch(sensorTypes)
			{
				case SensorTypes.NotPresent:
					return 0x00;
				case SensorTypes.TemperatureThermocouple:
					return 0xF0;
				case SensorTypes.PresentButSwitchedOff:
					return 0xE0;
				case SensorTypes.RequestSwitchOnInput:
					return 0xF0;
				default:
					return 0xF0;			// Shouldn't ever be the case
			}
		}
		#endregion

		[Category("Probe Configuration"), Description("The serial Number of the probe")]
		public string SerialNumber { get; set; }

		[Category("Sensor 1"), Description("The type of sensor 1")]
		public SensorTypes Sensor1Type { get; internal set;}

		[Category("Sensor 1"), Description("The units for sensor 1")]
		public Units Sensor1Units { get; set; }

		[Category("Sensor 2"), Description("The type of sensor 2")]
		public SensorTypes Sensor2Type { get; internal set; }

		[Category("Sensor 2"), Description("The units for sensor 2")]
		public Units Sensor2Units { get; set; }

		/// <summary>
		/// Filled from the same four UserDefined bytes where the outgoing builders place
		/// sequenceNo.
		/// </summary>
		public int SequenceNumber { get; set; }

		#endregion Properties
		#endregion

		/// <summary>
		/// CRC computed over the last packet passed to SetRetrieveInformationStructure.
		/// </summary>
		internal ushort _checksum;

		/// <summary>
		/// Every packet built or accepted here has this length; GetChecksum covers all but its last
		/// two bytes.
		/// </summary>
		public static readonly int packetSize = 128;

		#region Member Functions - Public
		
		#region IBluetoothProbe Members

		/// <summary>
		/// Returns a zeroed packet with byte 0 set to 0x04, version 1 and a valid checksum, with no
		/// flags or fields set.
		/// </summary>
		public static byte[] GetCorrectlyConfiguredBytes()
		{
			byte[] returnValue = new byte[packetSize];
			returnValue[0] = 0x04;
			returnValue[1] = 0x01;

			CopyArray(BitConverter.GetBytes(GetChecksum(returnValue)), 0, returnValue, PacketOffsets.Checksum, 2);
			return returnValue;
		}

		/// <summary>
		/// Builds a set packet that includes current readings, then turns it into command 1 and
		/// always writes both type/unit bytes with MakeTypeAndUnits. The checksum must be
		/// recomputed because those overwrites change bytes it covers.
		/// </summary>
		public byte[] GetServerGetResponse(DetailsToUpdate value, int sequenceNo)
		{
			byte[] returnValue = GetSetInformationStructure(value, sequenceNo, true);
			returnValue[0] = 0x01;
			returnValue[120] = MakeTypeAndUnits(this.Sensor1Type, this.Sensor1Units);
			returnValue[121] = MakeTypeAndUnits(this.Sensor2Type, this.Sensor2Units);
			CopyArray(BitConverter.GetBytes(GetChecksum(returnValue)), 0, returnValue, PacketOffsets.Checksum, 2);
			return returnValue;
		}

		/// <summary>
		/// Builds a command-1 request. Only the flag bytes, sequence number and checksum are
		/// filled; every data field stays zero.
		/// </summary>
		[Browsable(false)]
		public byte[] GetRetrieveInformationStructure(DetailsToUpdate value, int sequenceNo)
		{
			byte[] returnValue = new byte[packetSize];
			
			returnValue[0] = 0x01;
			returnValue[1] = 0x01;

			returnValue[2] = 0;
			returnValue[3] = 0;

			// Each DetailsToUpdate flag maps to one bit, and a nonzero AND means it was requested.
			// For example, SerialNumber plus Cal1 gives byte 2 = 0x01 and byte 3 = 0x08.
			if (((value & DetailsToUpdate.SerialNumber) > 0))			returnValue[2] |= (byte)Byte2Values.SerialNumber;
			if (((value & DetailsToUpdate.Sensor1Name) > 0))			returnValue[2] |= (byte)Byte2Values.ProbeName;
			if (((value & DetailsToUpdate.Sensor1HighLimit) > 0))		returnValue[2] |= (byte)Byte2Values.Sensor1HighLimit;
			if (((value & DetailsToUpdate.Sensor1LowLimit) > 0))		returnValue[2] |= (byte)Byte2Values.Sensor1LowLimit;
			if (((value & DetailsToUpdate.Sensor1Trim) > 0))			returnValue[2] |= (byte)Byte2Values.Sensor1Trim;
			if (((value & DetailsToUpdate.Sensor2HighLimit) > 0))		returnValue[2] |= (byte)Byte2Values.Sensor2HighLimit;

			if (((value & DetailsToUpdate.Sensor2LowLimit) > 0))		returnValue[3] |= (byte)Byte3Values.Sensor2LowLimit;
			if (((value & DetailsToUpdate.Sensor2Trim) > 0))			returnValue[3] |= (byte)Byte3Values.Sensor2Trim;
			if (((value & DetailsToUpdate.BatteryCondition) > 0))		returnValue[3] |= (byte)Byte3Values.BatteryCondition;
			if (((value & DetailsToUpdate.Cal1) > 0))					returnValue[3] |= (byte)Byte3Values.Cal1;
			if (((value & DetailsToUpdate.Cal2) > 0))					returnValue[3] |= (byte)Byte3Values.Cal2;
			if (((value & DetailsToUpdate.Cal3) > 0))					returnValue[3] |= (byte)Byte3Values.Cal3;
			if (((value & DetailsToUpdate.TypesAndUnits) > 0))			returnValue[3] |= (byte)Byte3Values.TypesAndUnits;
			if (((value & DetailsToUpdate.FirmwareVersion) > 0))		returnValue[3] |= (byte)Byte3Values.FirmwareVersion;

			// A Sensor2Name request sets both temperature bits of byte 2, 0x04 | 0x40 = 0x44.
			if (((value & DetailsToUpdate.Sensor2Name) > 0))			returnValue[2] |= (byte)Byte2Values.Sensor1Temperature | (byte)Byte2Values.Sensor2Temperature;

			// The int goes in four bytes using the machine's byte order, which is little-endian on
			// common platforms.
			CopyArray(BitConverter.GetBytes(sequenceNo), 0, returnValue, PacketOffsets.UserDefined, 4);
			// The checksum must be the last write, since any later change to bytes 0 to 125 makes
			// it stale.
			CopyArray(BitConverter.GetBytes(GetChecksum(returnValue)), 0, returnValue, PacketOffsets.Checksum, 2);

			return returnValue;
		}

		/// <summary>
		/// Same as the three-argument overload, but leaves both reading fields zero.
		/// </summary>
		[Browsable(false)]
		public byte[] GetSetInformationStructure(DetailsToUpdate value, int sequenceNo)
		{
			return GetSetInformationStructure(value, sequenceNo, false);
		}

		/// <summary>
		/// Builds a command-2 packet carrying only the fields flagged in value, with each field's
		/// bit set in byte 2 or 3.
		/// </summary>
		[Browsable(false)]
		public byte[] GetSetInformationStructure(DetailsToUpdate value, int sequenceNo, bool setCurrentReadings)
		{
			byte[] returnValue = new byte[packetSize];

			returnValue[0] = 0x02;
			returnValue[1] = 0x01;

			// One flag carries both names. Each is ASCII-encoded, so non-ASCII characters become
			// '?', and cut to 20 bytes. Shorter names leave the rest of their slot zero, which the
			// reader trims.
			if ((value & DetailsToUpdate.Sensor1Name) > 0)
			{
				returnValue[2] |= (byte) Byte2Values.ProbeName;

				const int MaxLength = 20;
				if (Sensor1Name != null)
				{
					byte[] probenameasbytes = Encoding.ASCII.GetBytes(Sensor1Name);
					byte temp = (byte) probenameasbytes.GetLength(0);
					if (temp > MaxLength)
						temp = MaxLength;

					CopyArray( probenameasbytes, 0, returnValue, PacketOffsets.Sensor1ProbeName, temp );
				}

				if (Sensor2Name != null)
				{
					byte[] sensor2NameAsBytes = Encoding.ASCII.GetBytes(Sensor2Name);
					byte temp = (byte) sensor2NameAsBytes.GetLength(0);
					if (temp > MaxLength)
						temp = MaxLength;

					CopyArray( sensor2NameAsBytes, 0, returnValue, PacketOffsets.Sensor2ProbeName, temp );
				}
			}

			// SerialNumber must not be null here, or Encoding.ASCII.GetBytes throws. At most 9
			// bytes are written from offset 4.
			if ((value & DetailsToUpdate.SerialNumber) > 0)
			{
				returnValue[2] |= (byte) Byte2Values.SerialNumber;

				byte[] serialnumberasbytes = Encoding.ASCII.GetBytes( SerialNumber );
				int temp = serialnumberasbytes.Length;
				const int SerialNumberOffset = 4;
				if (temp > 9)
					temp = 9;
				for ( int i = 0; i < 9; i++ )
				{
					returnValue[SerialNumberOffset + i] = 0;
				}

				CopyArray( serialnumberasbytes, 0, returnValue, PacketOffsets.SerialNumber, temp );
			}

			if ((value & DetailsToUpdate.Sensor1HighLimit) > 0)
			{
				returnValue[2] |= (byte) Byte2Values.Sensor1HighLimit;

				// MakeTemperatureArray returns eight bytes, but only the first four are copied
				// into the packet.
				CopyArray( MakeTemperatureArray( Sensor1HighLimit ), 0, returnValue,
				           PacketOffsets.Sensor1HighLimit, 4 );
			}

			if ((value & DetailsToUpdate.Sensor1LowLimit) > 0)
			{
				returnValue[2] |= (byte) Byte2Values.Sensor1LowLimit;

				CopyArray( MakeTemperatureArray( Sensor1LowLimit ), 0, returnValue,
				           PacketOffsets.Sensor1LowLimit, 4 );
			}

			if ((value & DetailsToUpdate.Sensor1Trim) > 0)
			{
				returnValue[2] |= (byte) Byte2Values.Sensor1Trim;

				CopyArray( MakeTemperatureArray( Sensor1Trim ), 0, returnValue, PacketOffsets.Sensor1Trim, 4 );
				// A trim always travels with its date, encoded by MakeDateTime.
				CopyArray( BitConverter.GetBytes( MakeDateTime( Sensor1TrimDate ) ), 0, returnValue,
				           PacketOffsets.Sensor1TrimDate, 4 );
			}

			if ((value & DetailsToUpdate.Sensor2HighLimit) > 0)
			{
				returnValue[2] |= (byte) Byte2Values.Sensor2HighLimit;

				CopyArray( MakeTemperatureArray( Sensor2HighLimit ), 0, returnValue,
				           PacketOffsets.Sensor2HighLimit, 4 );
			}

			if ((value & DetailsToUpdate.Sensor2LowLimit) > 0)
			{
				returnValue[3] |= (byte) Byte3Values.Sensor2LowLimit;

				CopyArray( MakeTemperatureArray( Sensor2LowLimit ), 0, returnValue,
				           PacketOffsets.Sensor2LowLimit, 4 );
			}

			if ((value & DetailsToUpdate.Sensor2Trim) > 0)
			{
				returnValue[3] |= (byte) Byte3Values.Sensor2Trim;

				CopyArray( MakeTemperatureArray( Sensor2Trim ), 0, returnValue, PacketOffsets.Sensor2Trim, 4 );
				CopyArray( BitConverter.GetBytes( MakeDateTime( Sensor2TrimDate ) ), 0, returnValue,
				           PacketOffsets.Sensor2TrimDate, 4 );
			}

			// Each Cal flag also writes CalibratedAt to ProbeCalDate; all three write the same
			// bytes, so any combination is consistent.
			if ((value & DetailsToUpdate.Cal1) > 0)
			{
				returnValue[3] |= (byte) Byte3Values.Cal1;

				CopyArray( MakeCalValue( Cal1 ), 0, returnValue, PacketOffsets.Cal1, 4 );
				CopyArray( BitConverter.GetBytes( MakeDateTime( CalibratedAt ) ), 0, returnValue,
				           PacketOffsets.ProbeCalDate, 4 );
			}

			if ((value & DetailsToUpdate.Cal2) > 0)
			{
				returnValue[3] |= (byte) Byte3Values.Cal2;

				CopyArray( MakeCalValue( Cal2 ), 0, returnValue, PacketOffsets.Cal2, 4 );
				CopyArray( BitConverter.GetBytes( MakeDateTime( CalibratedAt ) ), 0, returnValue,
				           PacketOffsets.ProbeCalDate, 4 );
			}

			if ((value & DetailsToUpdate.Cal3) > 0)
			{
				returnValue[3] |= (byte) Byte3Values.Cal3;

				CopyArray( MakeCalValue( Cal3 ), 0, returnValue, PacketOffsets.Cal3, 4 );
				CopyArray( BitConverter.GetBytes( MakeDateTime( CalibratedAt ) ), 0, returnValue,
				           PacketOffsets.ProbeCalDate, 4 );
			}

			if ((value & DetailsToUpdate.TypesAndUnits) > 0)
			{
				returnValue[3] |= (byte) Byte3Values.TypesAndUnits;
				// Sensor 1's type nibble is always F; units are 2 for DegreesF and 1 otherwise, so
				// Celsius gives 0xF1.
				returnValue[120] = (byte) (0xF0 + ((Sensor1Units == Units.DegreesF) ? 0x02 : 0x01));
				// For example, a NotPresent sensor in DegreesF gives 0x00 + 0x02 = 0x02.
				returnValue[121] = (byte) (GetSensor2Value(Sensor2Type) + ((Sensor2Units == Units.DegreesF) ? 0x02 : 0x01));
			}

			// These rely on DecimalReading's conversion to decimal; no flag bit marks the
			// readings.
			if ( setCurrentReadings )
			{
				CopyArray( MakeTemperatureArray( (decimal)Sensor1Reading ), 0, returnValue, PacketOffsets.Sensor1Reading, 4 );
				CopyArray( MakeTemperatureArray( (decimal)Sensor2Reading ), 0, returnValue, PacketOffsets.Sensor2Reading, 4 );
			}

			CopyArray( BitConverter.GetBytes( sequenceNo ), 0, returnValue, PacketOffsets.UserDefined, 4 );

			CopyArray( BitConverter.GetBytes( GetChecksum( returnValue ) ), 0, returnValue, PacketOffsets.Checksum, 2 );

			return returnValue;
		}

		[Browsable(false)]
		public void SetRetrieveInformationStructure(byte[] value)
		{
			// Only null or wrong-length arrays throw; a bad checksum just sets ChecksumValid to
			// false.
			if ((value == null))			throw new ArgumentNullException("value");
			if (value.Length != packetSize) throw new ArgumentException("the array must be " + packetSize + " bytes in length", "value");

			// Nine bytes are read, trailing NULs are trimmed, and only ASCII letters and digits
			// are kept. An empty result becomes "NO SERIAL".
			this.SerialNumber =		EnsureSerialNoCharsOnly( Encoding.ASCII.GetString( value, (int)PacketOffsets.SerialNumber, 9 ).Trim( '\0' ) );
			if ( string.IsNullOrEmpty( SerialNumber ) )
				SerialNumber = "NO SERIAL";
			
			// A name that fills all 20 bytes has no terminating zero, and all 20 characters are
			// kept.
			this.Sensor1Name =		Encoding.ASCII.GetString(value, (int)PacketOffsets.Sensor1ProbeName, 20).Trim( '\0' );
			this.Sensor2Name =		Encoding.ASCII.GetString(value, (int)PacketOffsets.Sensor2ProbeName, 20).Trim( '\0' );

			this.Sensor1Reading =	ConvertToTemperature(value, PacketOffsets.Sensor1Reading);
			this.Sensor1HighLimit = (decimal)ConvertToTemperature(value, PacketOffsets.Sensor1HighLimit);
			this.Sensor1LowLimit =	(decimal)ConvertToTemperature(value, PacketOffsets.Sensor1LowLimit);
			this.Sensor1Trim =		(decimal)ConvertToTemperature(value, PacketOffsets.Sensor1Trim);
			this.Sensor1TrimDate =	MakePcDateTime( BitConverter.ToUInt32( value, (int) PacketOffsets.Sensor1TrimDate ) );

			this.Sensor2Reading =	ConvertToTemperature(value, PacketOffsets.Sensor2Reading);
			this.Sensor2HighLimit = (decimal)ConvertToTemperature(value, PacketOffsets.Sensor2HighLimit);
			this.Sensor2LowLimit =	(decimal)ConvertToTemperature(value, PacketOffsets.Sensor2LowLimit);
			this.Sensor2Trim =		(decimal)ConvertToTemperature(value, PacketOffsets.Sensor2Trim);
			this.Sensor2TrimDate =	MakePcDateTime( BitConverter.ToUInt32( value, (int) PacketOffsets.Sensor2TrimDate ) );

			// Bytes 0x20 0x4E read as 0x4E20; masking with 0x1FFF leaves 0x0E20 = 3616, so the
			// voltage is 3.616. The top three bits, 0x40, give FastCharge.
			BatteryVoltage = (decimal) ( BitConverter.ToUInt16(value, (int) PacketOffsets.BatteryVolts) & 0x1FFF ) / 1000;
			BatteryTemperature = (decimal) ConvertToTemperature(value, PacketOffsets.BatteryTemp);
			StateOfCharger = ConvertToChargingState( value, PacketOffsets.BatteryVolts );
			Cal1 = ConvertToCal(value, PacketOffsets.Cal1);
			Cal2 = ConvertToCal( value, PacketOffsets.Cal2 );
			Cal3 = ConvertToCal( value, PacketOffsets.Cal3 );
			// Assigned through the property, so calibrationBytes is refreshed only when the date
			// differs from the current one.
			CalibratedAt = MakePcDateTime(BitConverter.ToUInt32(value, (int) PacketOffsets.ProbeCalDate));

			// The four bytes become major, minor, build and revision in that order.
			this.FirmwareVersion = new Version(
				value[(int)PacketOffsets.FirmwareVersion],
				value[(int)PacketOffsets.FirmwareVersion + 1],
				value[(int)PacketOffsets.FirmwareVersion + 2],
				value[(int)PacketOffsets.FirmwareVersion + 3] );

			// High nibble is the type and low nibble the units; byte 0xF2 gives type 15 and units
			// 2.
			this.Sensor1Type =	(SensorTypes) ( ( value[(int)PacketOffsets.Sensor1TypeUnits] & 0xF0 ) >> 4 );
			this.Sensor1Units = (Units) ( value[ (int)PacketOffsets.Sensor1TypeUnits] & 0x0F );
			
			this.Sensor2Type =	(SensorTypes) ( ( value[(int)PacketOffsets.Sensor2TypeUnits] & 0xF0 ) >> 4 );
			this.Sensor2Units = (Units) ( value[(int)PacketOffsets.Sensor2TypeUnits] & 0x0F );
			
			this.SequenceNumber = BitConverter.ToInt32(value, (int)PacketOffsets.UserDefined);

			// Recomputed over bytes 0 to 125 and compared with the little-endian value stored at
			// offset 126.
			_checksum = GetChecksum(value);
			ChecksumValid = BitConverter.ToUInt16(value, (int) PacketOffsets.Checksum) == _checksum;

		}


		#endregion IBluetoothProbe Members

		#endregion

		#region Member Functions - Static

		#region Crc16 Class

		internal static class Crc16
		// CRC-16 with reflected polynomial 0xA001 and inverted output
		{
			/// <summary>
			/// Processes the first numberOfBytesToCheckSum bytes in order, starting from zero, and
			/// complements the result.
			/// </summary>
			public static ushort ComputeChecksum (byte[] bytes, int numberOfBytesToCheckSum)
			{
				ushort crc = 0x0000;
				for (int i = 0; i < numberOfBytesToCheckSum; ++i)
				{
					CalculateCRC(bytes[i], ref crc);
				}
				return (ushort) ~crc;
			}

			/// <summary>
			/// Low byte first, matching how BitConverter lays out the checksum on little-endian
			/// machines.
			/// </summary>
			public static byte[] ComputeChecksumBytes(byte[] bytes, int numberOfBytesToCheckSum)
			{
				ushort crc = ComputeChecksum(bytes, numberOfBytesToCheckSum);
				return new byte[] { (byte)(crc & 0xFF), (byte)(crc >> 8) };
			}

			/// <summary>
			/// Shifts the byte in least significant bit first. At each of the eight steps, the CRC
			/// is XORed with 0xA001 when the low bits of CRC and data differ.
			/// </summary>
			static void CalculateCRC(byte p, ref ushort crc)
			{
				const ushort flipflopcheckbyte = 0xA001;
				uint updatecrc = crc;
				int j;

				{
					uint cu = p;
					for (j = 0; j < 8; j++)
					{
						// Nonzero exactly when the low bits differ; the shift by 15 does not
						// change that test.
						uint carry = ((updatecrc ^ cu) & 0x0001) << 15;
						cu >>= 1;
						updatecrc >>= 1;
						if (carry != 0)
							updatecrc ^= flipflopcheckbyte;
					}
				}
				crc = (ushort)updatecrc;
			}
		}

		#endregion

		#region Member Functions - Internal

		/// <summary>
		/// Thin wrapper over Array.Copy that takes a PacketOffsets as the destination index. It
		/// throws if source or destination is too short for length.
		/// </summary>
		internal static void CopyArray(byte[] value, int offset, byte[] destination, PacketOffsets location, int length)
		{
			Array.Copy(value, offset, destination, (int)location, length);
		}

		/// <summary>
		/// Always covers packetSize - 2 bytes, so the checksum slot itself is excluded.
		/// </summary>
		internal static ushort GetChecksum(byte[] store)
		{
			return Crc16.ComputeChecksum(store, packetSize - 2);
		}

		#endregion

		#region Member Functions - Private
		/// <summary>
		/// Same fixed-point rule as temperatures: raw / 100000 - 300. A raw value of 30,000,000
		/// gives 0.
		/// </summary>
		private static decimal ConvertToCal(byte[] value, PacketOffsets position)
		{
			long cal = BitConverter.ToUInt32(value, (int) position);
			decimal returnValue = (decimal) cal / 100000 - 300;
			return returnValue;
		}

		/// <summary>
		/// Reads the byte after p; with BatteryVolts that is the high byte of the 16-bit voltage
		/// word.
		/// </summary>
		private static ChargingState ConvertToChargingState(byte[] value, PacketOffsets p)
		{
			return (ChargingState)(value[(int)p + 1] & 0xE0);
		}

		/// <summary>
		/// The reading is always computed from the raw bytes, including when a sentinel pattern
		/// marks an error.
		/// </summary>
		private static Calibration_Software.DecimalReading ConvertToTemperature(byte[] value, PacketOffsets position)
		{
			int offset = (int)position;
			bool isError = false;

			Calibration_Software.DecimalReading.ErrorType errorType = Calibration_Software.DecimalReading.ErrorType.None;

			// All four bytes 0xFF mark an open circuit. That is also what MakeTemperatureArray
			// writes for out-of-range values.
			if ( ( value[offset] ) == 0xFF && value[offset + 1] == 0xFF && value[offset + 2] == 0xFF && value[offset + 3] == 0xFF )
			{
				errorType = Calibration_Software.DecimalReading.ErrorType.OpenCircuit;
				isError = true;
			}

			if ( ( value[offset] ) == 0xFF && value[offset + 1] == 0xFF && value[offset + 2] == 0xFF && value[offset + 3] == 0xFE )
			{
				isError = true;
				errorType = Calibration_Software.DecimalReading.ErrorType.CJCError;
			}

			// For example, raw 32,500,000 gives 325 - 300 = 25.
			decimal returnValue = (decimal)BitConverter.ToUInt32(value, offset) / 100000 - 300;
			return new Calibration_Software.DecimalReading( returnValue, isError, errorType );
		}

		/// <summary>
		/// Keeps only ASCII letters and digits; spaces, punctuation and trimmed NULs are dropped.
		/// </summary>
		private static string EnsureSerialNoCharsOnly( string p )
		{
			StringBuilder sb = new StringBuilder();
			foreach ( char c in p)
			{
				if ( (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
				{
					sb.Append( c );
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Inverse of ConvertToCal: 0 becomes 30,000,000. Only the low four of the eight returned
		/// bytes are copied by callers.
		/// </summary>
		private static byte[] MakeCalValue(decimal value)
		{
			decimal v = (value + 300) * 100000;
			return BitConverter.GetBytes((ulong)v);
		}

		/// <summary>
		/// Whole seconds since the epoch, with fractions dropped; one day after the epoch gives
		/// 86400.
		/// </summary>
		private static uint MakeDateTime(DateTime value)
		{
			// Epoch of 1st January 2005 is used
			DateTime epoch = new DateTime(2005, 1, 1);
			TimeSpan ts = value - epoch;
			return (uint)ts.TotalSeconds;
		}

		/// <summary>
		/// Inverse of MakeDateTime. A zero field, as in a blank packet, yields the epoch itself.
		/// </summary>
		private static DateTime MakePcDateTime( uint value )
		{
			DateTime epoch = new DateTime(2005, 1, 1);
			TimeSpan ts = new TimeSpan(0, 0, (int)value);
			return epoch + ts;
		}

		/// <summary>
		/// Encodes value as (value + 300) * 100000, so 25 becomes 32,500,000. Values below -300
		/// return the all-0xFF pattern.
		/// </summary>
		private static byte[] MakeTemperatureArray(decimal value)
		{
			decimal v = (value + 300) * 100000;

			if ( v > ulong.MaxValue || v < 0 )
				return new byte[4] {0xFF, 0xFF, 0xFF, 0xFF };
			
			return BitConverter.GetBytes((ulong)v);
		}

		/// <summary>
		/// Type goes in the high nibble and units in the low one, so type 3 with units 1 gives
		/// 0x31.
		/// </summary>
		private static byte MakeTypeAndUnits(SensorTypes sensorTypes, Units units)
		{
			byte returnValue = 0;
			returnValue += (byte) ( (int)sensorTypes << 4 );
			returnValue += (byte) units;
			return returnValue;
		}

		/// <summary>
		/// Copies the delegate first so an unsubscribe between the null check and the call cannot
		/// leave a null handler.
		/// </summary>
		private void OnPropertyChanged(string value)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(value));
		}

		#endregion
		#endregion

	}
}
