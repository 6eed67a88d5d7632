/*
 * Reads and writes the instrument's factory data packet: sensor type, serial number, a CJC
 * calibration value, a high and a low calibration float for each of the four inputs, calibration
 * date, manufacturer, product code and a calibration flag. The parsing constructor reads every
 * field from a fixed offset relative to the packet start. If the serial number or product code
 * will not parse, it leaves that property null. GetBytes rebuilds a packet without the calibration
 * values or flag, while GetBytesForMock also writes the CJC and input calibration values. Both
 * writers dereference SerialNumber and ProductCode, so those must be set first.
 */
namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Types;
    using TORLANOR.ThermaDataStudio.Extension;
    using TORLANOR.ThermaDataLogger.FourChannel.Protocol;
    using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;

    /// <summary>
    /// Factory information packet.
    /// </summary>
    public class InstrumentFactoryConfiguration : PacketBase
    {
        /// <summary>An array containing the byte offset of each field in the packet</summary>
        public static List<PacketMemberMetaInformation> PacketInformation =
            new List<PacketMemberMetaInformation>();

        /// <summary>
        /// Field map relative to the packet start: sensor type at 1, serial number at 2 to 5, CJC
        /// value at 6 to 7, eight 4-byte floats from 8 to 39, calibration date at 40 to 42,
        /// manufacturer at 43, product code at 44 to 49 and calibration flag at 50.
        /// </summary>
        private const int _SensorTypeOffset = 1;

        private const int _SerialNumberOffset = 2;

        private const int _CJCCalValueOffset = 6;

        private const int _Input1HighCalValueOffset = 8;

        private const int _Input1LowCalValueOffset = 12;

        private const int _Input2HighCalValueOffset = 16;

        private const int _Input2LowCalValueOffset = 20;

        private const int _Input3HighCalValueOffset = 24;

        private const int _Input3LowCalValueOffset = 28;

        private const int _Input4HighCalValueOffset = 32;

        private const int _Input4LowCalValueOffset = 36;

        private const int _CalDateOffset = 40;

        private const int _ManufactureOffset = 43;

        private const int _ProductCodeOffset = 44;

        private const int _CalFlagOffset = 50;

        /// <summary>
        /// Records each field's offset, label and length in the static PacketInformation list in
        /// the order shown; the list is shared by all instances.
        /// </summary>
        static InstrumentFactoryConfiguration()
        {
            AddMetaInformation(
                PacketInformation, _PacketNumberOffset, "Packet Number",
                1);
            AddMetaInformation(
                PacketInformation, _SensorTypeOffset, "Sensor Type",
                1);
            AddMetaInformation(
                PacketInformation, _SerialNumberOffset, "Serial Number",
                4);
            AddMetaInformation(
                PacketInformation, _CJCCalValueOffset, "CJC Cal Value",
                2);
            AddMetaInformation(
                PacketInformation, _Input1HighCalValueOffset,
                "Input 1 High Cal Value", 4);
            AddMetaInformation(
                PacketInformation, _Input1LowCalValueOffset,
                "Input 1 Low Cal Value", 4);
            AddMetaInformation(
                PacketInformation, _Input2HighCalValueOffset,
                "Input 2 High Cal Value", 4);
            AddMetaInformation(
                PacketInformation, _Input2LowCalValueOffset,
                "Input 2 Low Cal Value", 4);
            AddMetaInformation(
                PacketInformation, _Input3HighCalValueOffset,
                "Input 3 High Cal Value", 4);
            AddMetaInformation(
                PacketInformation, _Input3LowCalValueOffset,
                "Input 3 Low Cal Value", 4);
            AddMetaInformation(
                PacketInformation, _Input4HighCalValueOffset,
                "Input 4 High Cal Value", 4);
            AddMetaInformation(
                PacketInformation, _Input4LowCalValueOffset,
                "Input 4 Low Cal Value", 4);
            AddMetaInformation(
                PacketInformation, _SensorTypeOffset,
                "Sensor Type", 1);
            AddMetaInformation(
                PacketInformation, _CalDateOffset, "Cal Date",
                3);
            AddMetaInformation(
                PacketInformation, _ManufactureOffset, "Manufacturer",
                1);
            AddMetaInformation(
                PacketInformation, _ProductCodeOffset, "Product Code",
                6);
            AddMetaInformation(
                PacketInformation, _CalFlagOffset, "Cal Flag",
                1);
        }

        /// <summary>Initializes a new instance of the <see cref="InstrumentFactoryConfiguration" /> class.</summary>
        /// <remarks>This is only used for testing.</remarks>
        internal InstrumentFactoryConfiguration()
        {
            // Sets fixed test values so that both writers have a serial number and product code to
            // dereference; every other field keeps its default.
            SerialNumber = new SerialKey("D18526478", SensorNumber.S0);
            ProductCode = new TORLANORProductCode("298-811");
            Manufacturer = ManufacturerEnum.TORLANOR;
        }

        /// <summary>Initializes a new instance of the <see cref="InstrumentFactoryConfiguration" /> class.</summary>
        /// <param name="source">The source.</param>
        /// <param name="offset">The offset.</param>
        public InstrumentFactoryConfiguration(
            byte[] source,
            int offset)
            : base(source, offset)
        {
            // Reads the serial number at offset + 2 with letter D and sensor S0. If parsing fails,
            // SerialNumber stays null and the remaining fields are still read.
            if (SerialKey.TryParse(source, offset + _SerialNumberOffset, SerialLetter.D, SensorNumber.S0, out var serKey) == true)
            {
                SerialNumber = serKey;
            }

            // BitConverter uses the machine's byte order, so bytes 6 and 7 are read as that
            // platform's ushort.
            CjCCalValue = BitConverter.ToUInt16(source, offset + _CJCCalValueOffset);
            // The eight calibration floats sit back to back, 4 bytes each, from input 1 high at 8
            // to input 4 low at 36. They end at 8 + 8 × 4 = 40, where the date field starts.
            Input1HighCalValue = BitConverter.ToSingle(source, offset + _Input1HighCalValueOffset);
            Input1LowCalValue = BitConverter.ToSingle(source, offset + _Input1LowCalValueOffset);
            Input2HighCalValue = BitConverter.ToSingle(source, offset + _Input2HighCalValueOffset);
            Input2LowCalValue = BitConverter.ToSingle(source, offset + _Input2LowCalValueOffset);
            Input3HighCalValue = BitConverter.ToSingle(source, offset + _Input3HighCalValueOffset);
            Input3LowCalValue = BitConverter.ToSingle(source, offset + _Input3LowCalValueOffset);
            Input4HighCalValue = BitConverter.ToSingle(source, offset + _Input4HighCalValueOffset);
            Input4LowCalValue = BitConverter.ToSingle(source, offset + _Input4LowCalValueOffset);
            // Reads the three-byte calibration date field through the array extension.
            CalDate = source.GetDateFromArray(offset + _CalDateOffset);

            // A product code rejected with either exception is ignored, which leaves ProductCode
            // null instead of failing the whole packet.
            try
            {
                ProductCode = new TORLANORProductCode(source, offset + _ProductCodeOffset);
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (ArgumentException)
            {
            }

            // Casting a byte to an enum does not fail in C#, so an unlisted manufacturer or sensor
            // type value is kept as its raw number.
            Manufacturer = (ManufacturerEnum)source[offset + _ManufactureOffset];
            TypeOfSensor = (SensorTypeEnum)source[offset + _SensorTypeOffset];
            CalFlag = source[offset + _CalFlagOffset];
        }

        /// <summary>Gets and sets the calibration flag.</summary>
        /// <value>The calibration flag.</value>
        public byte CalFlag { get; private set; }

        /// <summary>Gets and sets the serial number.</summary>
        /// <value>The serial number.</value>
        public SerialKey SerialNumber { get; set; }

        /// <summary>Gets and sets the CJC cal value.</summary>
        /// <value>The CJC cal value.</value>
        public ushort CjCCalValue { get; private set; }

        /// <summary>Gets the input1 high cal value.</summary>
        /// <value>The input1 high cal value.</value>
        public float Input1HighCalValue { get; private set; }

        /// <summary>Gets the input1 low cal value.</summary>
        /// <value>The input1 low cal value.</value>
        public float Input1LowCalValue { get; private set; }

        /// <summary>Gets the input2 high cal value.</summary>
        /// <value>The input2 high cal value.</value>
        public float Input2HighCalValue { get; private set; }

        /// <summary>Gets the input2 low cal value.</summary>
        /// <value>The input2 low cal value.</value>
        public float Input2LowCalValue { get; private set; }

        /// <summary>Gets the input3 high cal value.</summary>
        /// <value>The input3 high cal value.</value>
        public float Input3HighCalValue { get; private set; }

        /// <summary>Gets the input3 low cal value.</summary>
        /// <value>The input3 low cal value.</value>
        public float Input3LowCalValue { get; private set; }

        /// <summary>Gets the input4 high cal value.</summary>
        /// <value>The input4 high cal value.</value>
        public float Input4HighCalValue { get; private set; }

        /// <summary>Gets the input4 low cal value.</summary>
        /// <value>The input4 low cal value.</value>
        public float Input4LowCalValue { get; private set; }

        /// <summary>Gets and sets the type of sensor.</summary>
        /// <value>The type of sensor.</value>
        public SensorTypeEnum TypeOfSensor { get; internal set; }

        /// <summary>Gets and sets the cal date.</summary>
        /// <value>The cal date.</value>
        public DateTime CalDate { get; set; }

        /// <summary>Gets and sets the product code.</summary>
        /// <value>The product code.</value>
        public TORLANORProductCode ProductCode { get; set; }

        /// <summary>Gets and sets the manufacturer.</summary>
        /// <value>The manufacturer.</value>
        public ManufacturerEnum Manufacturer { get; set; }

        /// <inheritdoc />
        public override uint PacketSize =>
            PacketSizes.InstrumentFactoryConfiguration;

        /// <inheritdoc />
        public override byte PacketNo => PacketNumbers.InstrumentFactoryConfiguration;

        /// <inheritdoc />
        public override byte[] GetBytes()
        {
            // Starts from a zeroed array, so the CJC value, the eight calibration floats and
            // CalFlag, which this method does not write, go out as zeros.
            var rv = new byte[PacketSize];

            rv[_PacketNumberOffset] = PacketNo;
            // Needs SerialNumber set; a packet parsed from a serial that failed TryParse leaves it
            // null.
            SerialNumber.CopyToByteArray(rv, _SerialNumberOffset);
            rv[_SensorTypeOffset] = (byte)TypeOfSensor;
            rv.SetDateToArray(_CalDateOffset, CalDate);
            // Copies the product code's UTF-8 bytes from offset 44, cut to at most 8 bytes: a
            // 7-character ASCII code copies 7 bytes and a 10-character one copies 8.
            var bytes = Encoding.UTF8.GetBytes(ProductCode.Code);
            var length = bytes.Length;
            if (length > 8)
            {
                length = 8;
            }

            Array.Copy(bytes, 0, rv, _ProductCodeOffset, length);
            rv[_ManufactureOffset] = (byte)Manufacturer;

            return rv;
        }

        /// <summary>
        /// Writes the same fields as GetBytes and also the CJC value and all eight calibration
        /// floats, at the offsets the parsing constructor reads them from. CalFlag is still left
        /// zero.
        /// </summary>
        internal byte[] GetBytesForMock()
        {
            var rv = new byte[PacketSize];

            rv[_PacketNumberOffset] = PacketNo;
            rv[_SensorTypeOffset] = (byte)TypeOfSensor;
            SerialNumber.CopyToByteArray(rv, _SerialNumberOffset);
            // The literal offsets 6 and 8 equal _CJCCalValueOffset and _Input1HighCalValueOffset.
            // The lengths 2 and 4 match the ushort and float sizes that BitConverter returns.
            Array.Copy(BitConverter.GetBytes(CjCCalValue), 0, rv, 6, 2);
            Array.Copy(BitConverter.GetBytes(Input1HighCalValue), 0, rv, 8, 4);
            Array.Copy(
                BitConverter.GetBytes(Input1LowCalValue), 0, rv, _Input1LowCalValueOffset, 4);
            Array.Copy(
                BitConverter.GetBytes(Input2HighCalValue), 0, rv, _Input2HighCalValueOffset, 4);
            Array.Copy(
                BitConverter.GetBytes(Input2LowCalValue), 0, rv, _Input2LowCalValueOffset, 4);
            Array.Copy(
                BitConverter.GetBytes(Input3HighCalValue), 0, rv, _Input3HighCalValueOffset, 4);
            Array.Copy(
                BitConverter.GetBytes(Input3LowCalValue), 0, rv, _Input3LowCalValueOffset, 4);
            Array.Copy(
                BitConverter.GetBytes(Input4HighCalValue), 0, rv, _Input4HighCalValueOffset, 4);
            Array.Copy(
                BitConverter.GetBytes(Input4LowCalValue), 0, rv, _Input4LowCalValueOffset, 4);
            // Writes the date, product code and manufacturer as GetBytes does, with the same
            // 8-byte cap on the code.
            rv.SetDateToArray(_CalDateOffset, CalDate);
            var bytes = Encoding.UTF8.GetBytes(ProductCode.Code);
            var length = bytes.Length;
            if (length > 8)
            {
                length = 8;
            }

            Array.Copy(bytes, 0, rv, _ProductCodeOffset, length);
            rv[_ManufactureOffset] = (byte)Manufacturer;

            return rv;
        }
    }
}
