/*
 * Encodes and decodes the alarm-limit packet of a four-channel logger: one configuration byte,
 * then a high and a low limit for each of four sensors, stored twice, first in Celsius and then in
 * Fahrenheit. The byte-array constructor reads each two-byte limit into a TemperatureStorage and
 * quietly swaps any reading in the wrong unit for TemperatureStorage.Error, while the public
 * setters throw on the same input. GetBytes writes the fields back at the same offsets. The static
 * constructor records that layout in PacketInformation for display. Both instance constructors
 * assign through the setters, so every limit field is non-null once construction succeeds, which
 * GetBytes depends on.
 */
using System;
using System.Collections.Generic;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;

namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
    public class AlarmSettingsPacket : PacketBase
    {
        /// <summary>
        /// Byte offsets from the start of the packet. Byte 1 holds the configuration byte, and the
        /// Celsius limits follow as four high/low pairs of two bytes each. Sensor n's high limit is
        /// at 2 + 4(n-1) and its low limit two bytes later; for sensor 3 that gives 10 and 12.
        /// </summary>
        private static int _AlarmEnabledOffset = 1;
        private static int _HighLimit1OffsetInC = 2;
        private static int _LowLimit1OffsetInC = 4;
        private static int _HighLimit2OffsetInC = 6;
        private static int _LowLimit2OffsetInC = 8;
        private static int _HighLimit3OffsetInC = 10;
        private static int _LowLimit3OffsetInC = 12;
        private static int _HighLimit4OffsetInC = 14;
        private static int _LowLimit4OffsetInC = 16;

        /// <summary>
        /// The Fahrenheit block repeats the Celsius layout 16 bytes further on, starting at 18.
        /// Sensor n's high limit is at 18 + 4(n-1), so sensor 4's is at 30 and its low limit at 32,
        /// which makes the last field end at byte 33.
        /// </summary>
        private static int _HighLimit1OffsetInF = 18;
        private static int _LowLimit1OffsetInF = 20;
        private static int _HighLimit2OffsetInF = 22;
        private static int _LowLimit2OffsetInF = 24;
        private static int _HighLimit3OffsetInF = 26;
        private static int _LowLimit3OffsetInF = 28;
        private static int _HighLimit4OffsetInF = 30;
        private static int _LowLimit4OffsetInF = 32;

        /// <summary>
        /// Field descriptions (offset, name, byte size) shared by every instance. The static
        /// constructor fills this list once; encoding and decoding do not read it.
        /// </summary>
        public static List<PacketMemberMetaInformation> PacketInformation = new List<PacketMemberMetaInformation>();
        /// <summary>
        /// Backing fields for the limit properties. Because the setters check units, the C fields
        /// only hold Celsius or error readings and the F fields only Fahrenheit or error readings.
        /// </summary>
        private TemperatureStorage highLimitSensorOneInC;


        private TemperatureStorage lowLimitSensorOneInC;
        private TemperatureStorage highLimitSensorTwoInC;
        private TemperatureStorage lowLimitSensorTwoInC;
        private TemperatureStorage highLimitSensorThreeInC;
        private TemperatureStorage lowLimitSensorThreeInC;
        private TemperatureStorage highLimitSensorFourInC;
        private TemperatureStorage lowLimitSensorFourInC;

        private TemperatureStorage highLimitSensorOneInF;
        private TemperatureStorage lowLimitSensorOneInF;
        private TemperatureStorage highLimitSensorTwoInF;
        private TemperatureStorage lowLimitSensorTwoInF;
        private TemperatureStorage highLimitSensorThreeInF;
        private TemperatureStorage lowLimitSensorThreeInF;
        private TemperatureStorage highLimitSensorFourInF;
        private TemperatureStorage lowLimitSensorFourInF;

        /// <summary>
        /// Registers one entry per field in byte order, packet number first. The sizes given here
        /// (one byte for each of the two header fields, two bytes per limit) match the two-byte
        /// copies in GetBytes.
        /// </summary>
        static AlarmSettingsPacket()
        {
            AddMetaInformation(PacketInformation, _PacketNumberOffset, "Packet Number", sizeof (byte));
            AddMetaInformation(PacketInformation, _AlarmEnabledOffset, "Alarm Enabled Configuration", sizeof (byte));
            AddMetaInformation(PacketInformation, _HighLimit1OffsetInC, "High Limit Sensor 1 In C", sizeof (short));
            AddMetaInformation(PacketInformation, _LowLimit1OffsetInC, "Low Limit Sensor 1 in C", sizeof (short));
            AddMetaInformation(PacketInformation, _HighLimit2OffsetInC, "High Limit Sensor 2 in C", sizeof (short));
            AddMetaInformation(PacketInformation, _LowLimit2OffsetInC, "Low Limit Sensor 2 in C", sizeof (short));
            AddMetaInformation(PacketInformation, _HighLimit3OffsetInC, "High Limit Sensor 3 in C", sizeof (short));
            AddMetaInformation(PacketInformation, _LowLimit3OffsetInC, "Low Limit Sensor 3 in C", sizeof (short));
            AddMetaInformation(PacketInformation, _HighLimit4OffsetInC, "High Limit Sensor 4 in C", sizeof (short));
            AddMetaInformation(PacketInformation, _LowLimit4OffsetInC, "Low Limit Sensor 4 in C", sizeof (short));
            AddMetaInformation(PacketInformation, _HighLimit1OffsetInF, "High Limit Sensor 1 In F", sizeof (short));
            AddMetaInformation(PacketInformation, _LowLimit1OffsetInF, "Low Limit Sensor 1 in F", sizeof (short));
            AddMetaInformation(PacketInformation, _HighLimit2OffsetInF, "High Limit Sensor 2 in F", sizeof (short));
            AddMetaInformation(PacketInformation, _LowLimit2OffsetInF, "Low Limit Sensor 2 in F", sizeof (short));
            AddMetaInformation(PacketInformation, _HighLimit3OffsetInF, "High Limit Sensor 3 in F", sizeof (short));
            AddMetaInformation(PacketInformation, _LowLimit3OffsetInF, "Low Limit Sensor 3 in F", sizeof (short));
            AddMetaInformation(PacketInformation, _HighLimit4OffsetInF, "High Limit Sensor 4 in F", sizeof (short));
            AddMetaInformation(PacketInformation, _LowLimit4OffsetInF, "Low Limit Sensor 4 in F", sizeof (short));
        }


        /// <summary>
        /// Builds an outgoing packet with every limit set to TemperatureStorage.Error, so GetBytes
        /// can run before any limit is assigned. SensorConfiguration keeps the enum's default zero
        /// value until it is set.
        /// </summary>
        public AlarmSettingsPacket()
        {
            HighLimitSensorOneInC = TemperatureStorage.Error;
            LowLimitSensorOneInC = TemperatureStorage.Error;
            HighLimitSensorTwoInC = TemperatureStorage.Error;
            LowLimitSensorTwoInC = TemperatureStorage.Error;
            HighLimitSensorThreeInC = TemperatureStorage.Error;
            LowLimitSensorThreeInC = TemperatureStorage.Error;
            HighLimitSensorFourInC = TemperatureStorage.Error;
            LowLimitSensorFourInC = TemperatureStorage.Error;

            HighLimitSensorOneInF = TemperatureStorage.Error;
            LowLimitSensorOneInF = TemperatureStorage.Error;
            HighLimitSensorTwoInF = TemperatureStorage.Error;
            LowLimitSensorTwoInF = TemperatureStorage.Error;
            HighLimitSensorThreeInF = TemperatureStorage.Error;
            LowLimitSensorThreeInF = TemperatureStorage.Error;
            HighLimitSensorFourInF = TemperatureStorage.Error;
            LowLimitSensorFourInF = TemperatureStorage.Error;
        }

        /// <summary>
        /// Parses a packet that starts at offset in value, after the base constructor has run on
        /// the same bytes. Unlike the setters, this path does not reject a wrong unit. Each limit
        /// first goes through ValidateAndErrorIsC or ValidateAndErrorIsF, which substitutes
        /// TemperatureStorage.Error, so a Fahrenheit reading found in a Celsius slot is stored as
        /// an error instead of throwing.
        /// </summary>
        public AlarmSettingsPacket(byte[] value, int offset) : base(value, offset)
        {
            // The raw byte is cast straight to the enum with no range check. A value with no named
            // member is kept as it is and written back unchanged by GetBytes.
            SensorConfiguration = (SensorConfigurationEnums) value[offset + _AlarmEnabledOffset];

            HighLimitSensorOneInC =
                ValidateAndErrorIsC(new TemperatureStorage(value,
                    offset + _HighLimit1OffsetInC));
            LowLimitSensorOneInC =
                ValidateAndErrorIsC(new TemperatureStorage(value,
                    offset + _LowLimit1OffsetInC));
            HighLimitSensorTwoInC =
                ValidateAndErrorIsC(new TemperatureStorage(value,
                    offset + _HighLimit2OffsetInC));
            LowLimitSensorTwoInC =
                ValidateAndErrorIsC(new TemperatureStorage(value,
                    offset + _LowLimit2OffsetInC));
            HighLimitSensorThreeInC =
                ValidateAndErrorIsC(new TemperatureStorage(value,
                    offset + _HighLimit3OffsetInC));
            LowLimitSensorThreeInC =
                ValidateAndErrorIsC(new TemperatureStorage(value,
                    offset + _LowLimit3OffsetInC));
            HighLimitSensorFourInC =
                ValidateAndErrorIsC(new TemperatureStorage(value,
                    offset + _HighLimit4OffsetInC));
            LowLimitSensorFourInC =
                ValidateAndErrorIsC(new TemperatureStorage(value,
                    offset + _LowLimit4OffsetInC));

            // The Fahrenheit block is parsed the same way but checked against DegreesF, so each
            // unit block is validated on its own.
            HighLimitSensorOneInF =
                ValidateAndErrorIsF(new TemperatureStorage(value,
                    offset + _HighLimit1OffsetInF));
            LowLimitSensorOneInF =
                ValidateAndErrorIsF(new TemperatureStorage(value,
                    offset + _LowLimit1OffsetInF));
            HighLimitSensorTwoInF =
                ValidateAndErrorIsF(new TemperatureStorage(value,
                    offset + _HighLimit2OffsetInF));
            LowLimitSensorTwoInF =
                ValidateAndErrorIsF(new TemperatureStorage(value,
                    offset + _LowLimit2OffsetInF));
            HighLimitSensorThreeInF =
                ValidateAndErrorIsF(new TemperatureStorage(value,
                    offset + _HighLimit3OffsetInF));
            LowLimitSensorThreeInF =
                ValidateAndErrorIsF(new TemperatureStorage(value,
                    offset + _LowLimit3OffsetInF));
            HighLimitSensorFourInF =
                ValidateAndErrorIsF(new TemperatureStorage(value,
                    offset + _HighLimit4OffsetInF));
            LowLimitSensorFourInF =
                ValidateAndErrorIsF(new TemperatureStorage(value,
                    offset + _LowLimit4OffsetInF));
        }
        
        public override uint PacketSize => PacketSizes.AlarmSettingsPacket;

        public override byte PacketNo => PacketNumbers.AlarmSettingsPacket;

        /// <summary>
        /// The (byte) cast in GetBytes keeps only the low eight bits of this value, which becomes
        /// byte 1 of the packet.
        /// </summary>
        public SensorConfigurationEnums SensorConfiguration { get; set; }

        /// <summary>
        /// Each Celsius setter rejects null and any non-error reading whose units are not CDegrees.
        /// It throws before the field changes, so a failed assignment leaves the previous limit in
        /// place.
        /// </summary>
        public TemperatureStorage HighLimitSensorOneInC
        {
            get { return highLimitSensorOneInC; }
            set
            {
                ValidateValueIsC(value);
                highLimitSensorOneInC = value;
            }
        }

        public TemperatureStorage LowLimitSensorOneInC
        {
            get { return lowLimitSensorOneInC; }
            set
            {
                ValidateValueIsC(value);
                lowLimitSensorOneInC = value;
            }
        }

        public TemperatureStorage HighLimitSensorTwoInC
        {
            get { return highLimitSensorTwoInC; }
            set
            {
                ValidateValueIsC(value);
                highLimitSensorTwoInC = value;
            }
        }

        public TemperatureStorage LowLimitSensorTwoInC
        {
            get { return lowLimitSensorTwoInC; }
            set
            {
                ValidateValueIsC(value);
                lowLimitSensorTwoInC = value;
            }
        }

        public TemperatureStorage HighLimitSensorThreeInC
        {
            get { return highLimitSensorThreeInC; }
            set
            {
                ValidateValueIsC(value);
                highLimitSensorThreeInC = value;
            }
        }

        public TemperatureStorage LowLimitSensorThreeInC
        {
            get { return lowLimitSensorThreeInC; }
            set
            {
                ValidateValueIsC(value);
                lowLimitSensorThreeInC = value;
            }
        }

        public TemperatureStorage HighLimitSensorFourInC
        {
            get { return highLimitSensorFourInC; }
            set
            {
                ValidateValueIsC(value);
                highLimitSensorFourInC = value;
            }
        }

        public TemperatureStorage LowLimitSensorFourInC
        {
            get { return lowLimitSensorFourInC; }
            set
            {
                ValidateValueIsC(value);
                lowLimitSensorFourInC = value;
            }
        }

        /// <summary>
        /// The Fahrenheit setters apply the same rule, with DegreesF in place of CDegrees.
        /// </summary>
        public TemperatureStorage HighLimitSensorOneInF
        {
            get { return highLimitSensorOneInF; }
            set
            {
                ValidateValueIsF(value);
                highLimitSensorOneInF = value;
            }
        }

        public TemperatureStorage LowLimitSensorOneInF
        {
            get { return lowLimitSensorOneInF; }
            set
            {
                ValidateValueIsF(value);
                lowLimitSensorOneInF = value;
            }
        }

        public TemperatureStorage HighLimitSensorTwoInF
        {
            get { return highLimitSensorTwoInF; }
            set
            {
                ValidateValueIsF(value);
                highLimitSensorTwoInF = value;
            }
        }

        public TemperatureStorage LowLimitSensorTwoInF
        {
            get { return lowLimitSensorTwoInF; }
            set
            {
                ValidateValueIsF(value);
                lowLimitSensorTwoInF = value;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for null and ArgumentOutOfRangeException for a non-error
        /// reading in any other unit. Error readings pass whatever their Units value is, because
        /// the unit check is skipped when IsError is true.
        /// </summary>
        private static void ValidateValueIsC(TemperatureStorage value)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (value.IsError == false && value.Units != TemperatureReadingType.CDegrees)
            {
                throw new ArgumentOutOfRangeException("value", "Units need to be C");
            }
        }

        /// <summary>
        /// Non-throwing counterpart to ValidateValueIsC, used while parsing. It returns the input
        /// when that input is an error reading or in CDegrees, and returns TemperatureStorage.Error
        /// for null or any other unit.
        /// </summary>
        private static TemperatureStorage ValidateAndErrorIsC(TemperatureStorage value)
        {
            if (value == null) return TemperatureStorage.Error;
            if (value.IsError == false && value.Units != TemperatureReadingType.CDegrees) return TemperatureStorage.Error;
            return value;
        }

        /// <summary>
        /// Same as ValidateAndErrorIsC but accepts DegreesF. For example, a parsed Celsius reading
        /// in a Fahrenheit slot comes back as TemperatureStorage.Error.
        /// </summary>
        private static TemperatureStorage ValidateAndErrorIsF(TemperatureStorage value)
        {
            if (value == null) return TemperatureStorage.Error;
            if (value.IsError == false && value.Units != TemperatureReadingType.DegreesF)
            {
                return TemperatureStorage.Error;
            }
            return value;
        }

        /// <summary>
        /// Throwing check used by the Fahrenheit setters; it mirrors ValidateValueIsC with
        /// DegreesF.
        /// </summary>
        private static void ValidateValueIsF(TemperatureStorage value)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (value.IsError == false && value.Units != TemperatureReadingType.DegreesF)
            {
                throw new ArgumentOutOfRangeException("value", "Units need to be F");
            }
        }

        /// <summary>
        /// The Fahrenheit limits for sensors three and four follow the same pattern: validate
        /// first, then store.
        /// </summary>
        public TemperatureStorage HighLimitSensorThreeInF
        {
            get { return highLimitSensorThreeInF; }
            set
            {
                ValidateValueIsF(value);
                highLimitSensorThreeInF = value;
            }
        }

        public TemperatureStorage LowLimitSensorThreeInF
        {
            get { return lowLimitSensorThreeInF; }
            set
            {
                ValidateValueIsF(value);
                lowLimitSensorThreeInF = value;
            }
        }

        public TemperatureStorage HighLimitSensorFourInF
        {
            get { return highLimitSensorFourInF; }
            set
            {
                ValidateValueIsF(value);
                highLimitSensorFourInF = value;
            }
        }

        public TemperatureStorage LowLimitSensorFourInF
        {
            get { return lowLimitSensorFourInF; }
            set
            {
                ValidateValueIsF(value);
                lowLimitSensorFourInF = value;
            }
        }

        /// <summary>
        /// Builds a zero-filled array of PacketSize bytes and copies the first two bytes of each
        /// limit's GetBytes output into that limit's slot. Any bytes between the last field and
        /// PacketSize stay zero. Calling GetBytes on every limit relies on the fields being
        /// non-null, which assigning through the setters ensures.
        /// </summary>
        public override byte[] GetBytes()
        {
            var returnValue = new byte[PacketSize];
            // The packet number is written from PacketNo rather than from any parsed input, so it
            // is always this packet type's number.
            returnValue[_PacketNumberOffset] = PacketNo;
            returnValue[_AlarmEnabledOffset] = (byte) SensorConfiguration;
            Array.Copy(HighLimitSensorOneInC.GetBytes(), 0, returnValue, _HighLimit1OffsetInC, 2);
            Array.Copy(LowLimitSensorOneInC.GetBytes(), 0, returnValue, _LowLimit1OffsetInC, 2);
            Array.Copy(HighLimitSensorTwoInC.GetBytes(), 0, returnValue, _HighLimit2OffsetInC, 2);
            Array.Copy(LowLimitSensorTwoInC.GetBytes(), 0, returnValue, _LowLimit2OffsetInC, 2);
            Array.Copy(HighLimitSensorThreeInC.GetBytes(), 0, returnValue, _HighLimit3OffsetInC, 2);
            Array.Copy(LowLimitSensorThreeInC.GetBytes(), 0, returnValue, _LowLimit3OffsetInC, 2);
            Array.Copy(HighLimitSensorFourInC.GetBytes(), 0, returnValue, _HighLimit4OffsetInC, 2);
            Array.Copy(LowLimitSensorFourInC.GetBytes(), 0, returnValue, _LowLimit4OffsetInC, 2);

            // The Fahrenheit limits fill the second half of the block, bytes 18 through 33.
            Array.Copy(HighLimitSensorOneInF.GetBytes(), 0, returnValue, _HighLimit1OffsetInF, 2);
            Array.Copy(LowLimitSensorOneInF.GetBytes(), 0, returnValue, _LowLimit1OffsetInF, 2);
            Array.Copy(HighLimitSensorTwoInF.GetBytes(), 0, returnValue, _HighLimit2OffsetInF, 2);
            Array.Copy(LowLimitSensorTwoInF.GetBytes(), 0, returnValue, _LowLimit2OffsetInF, 2);
            Array.Copy(HighLimitSensorThreeInF.GetBytes(), 0, returnValue, _HighLimit3OffsetInF, 2);
            Array.Copy(LowLimitSensorThreeInF.GetBytes(), 0, returnValue, _LowLimit3OffsetInF, 2);
            Array.Copy(HighLimitSensorFourInF.GetBytes(), 0, returnValue, _HighLimit4OffsetInF, 2);
            Array.Copy(LowLimitSensorFourInF.GetBytes(), 0, returnValue, _LowLimit4OffsetInF, 2);


            return returnValue;
        }
    }
}
