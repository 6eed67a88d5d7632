/*
 * Parses a received buffer of at least 192 bytes into two sensor readings, a battery voltage, two
 * trim measurements with the dates they were set, and a nine-byte trim password. The packet is
 * receive-only: GetBytes throws, and only RequestID can change after construction.
 */
using System;
using TORLANOR.WifiLogger.Types;

namespace TORLANOR.WifiLogger.Packets
{
	public class USBGetCurrentTemperaturePacket : PacketBase
	{
		public USBGetCurrentTemperaturePacket(byte[] source)
		{
			if(source.Length<192)
			{
				throw new ArgumentOutOfRangeException("source");
			}
			if(source[0]!=0x3F)
				throw new ArgumentOutOfRangeException("source", "byte 0 is wrong");
			if(source[1]!=0xA2)
				throw new ArgumentOutOfRangeException("source", "byte 1 is wrong");
			// Each reading takes seven bytes. The first spans bytes 2 to 8 and the second bytes 9
			// to 15, so the voltage starts at 16.
			this.Sensor1 = new StoredLoggerReading(source.GetSubArray(2,7));
			this.Sensor2 = new StoredLoggerReading(source.GetSubArray(9,7));
			// The raw unsigned 16-bit value is divided by 1000 as a decimal, so a stored 3650
			// becomes 3.650.
			this.BatteryVoltage = System.BitConverter.ToUInt16(source, 16) / 1000M;
			Sensor1Trim = new UnpackedWithermMeasurement(source, 18);
			Sensor2Trim = new UnpackedWithermMeasurement(source, 23);
			Sensor1TrimSetAt = source.GetDateFromArray(28);
			Sensor2TrimSetAt = source.GetDateFromArray(30);
			// The nine bytes from 32 are decoded as UTF-8, so any trailing zero bytes stay in the
			// string as '\0' characters.
			TrimPassword = System.Text.Encoding.UTF8.GetString(source, 32, 9);
		}

		public string TrimPassword { get; private set; }
		public decimal BatteryVoltage { get; private set; }
		public DateTime Sensor1TrimSetAt { get; private set; }
		public DateTime Sensor2TrimSetAt { get; private set; }
		public UnpackedWithermMeasurement Sensor1Trim { get; private set; }
		public UnpackedWithermMeasurement Sensor2Trim { get; private set; }
		public StoredLoggerReading Sensor1 { get; private set; }
		public StoredLoggerReading Sensor2 { get; private set; }

		public override byte[] GetBytes()
		{
			throw new NotSupportedException();
		}

		private Guid _requestId;
		public override Guid RequestID {
			get {
				return this._requestId;
			}
			set {
				this._requestId = value;
			}
		}
	}
}
