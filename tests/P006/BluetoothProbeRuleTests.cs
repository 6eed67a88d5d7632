/*
 * Rule tests for BluetoothProbeObject's 128-byte packets. They check the checksum, which is stored
 * little-endian at offset 126 over the bytes before it. They also check how limits and trims are
 * encoded and which raw reading patterns decode as errors.
 */
using System;
using System.Text;
using BluetoothProbe;
using Calibration_Software;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P006
{
    public class BluetoothProbeRuleTests
    {
        [Fact]
        public void PacketCrcIsCrc16ArcInvertedOverBytes0To125LittleEndianAt126()
        {
            // 0x44C2 is the bitwise inverse of 0xBB3D, the CRC-16/ARC check value for the ASCII
            // digits 1 to 9.
            Assert.Equal(0x44C2, BluetoothProbeObject.Crc16.ComputeChecksum(Encoding.ASCII.GetBytes("123456789"), 9));

            byte[] packet = new BluetoothProbeObject().GetRetrieveInformationStructure(DetailsToUpdate.AllBarCal, 1000);
            Assert.Equal(BluetoothProbeObject.GetChecksum(packet), BitConverter.ToUInt16(packet, 126));
            var decoded = new BluetoothProbeObject();
            decoded.SetRetrieveInformationStructure(packet);
            Assert.True(decoded.ChecksumValid);
            // Flipping one bit of byte 60 must make the decoded checksum invalid.
            packet[60] ^= 1;
            decoded.SetRetrieveInformationStructure(packet);
            Assert.False(decoded.ChecksumValid);
        }

        [Fact]
        public void ValuesTravelAsPlus300Times100000AndErrorPatternsAreFlagged()
        {
            var probe = new BluetoothProbeObject { Sensor1HighLimit = 25.0m, Sensor1Trim = -4.2m, Sensor1TrimDate = new DateTime(2005, 1, 2) };
            byte[] packet = probe.GetSetInformationStructure(DetailsToUpdate.HighLimit1 | DetailsToUpdate.Trim1, 0);
            Assert.Equal(2, packet[0]);
            Assert.Equal(8 | 32, packet[2]);
            // A value travels as (value + 300) × 100000. The high limit 25.0 becomes 325 × 100000
            // = 32500000.
            Assert.Equal(32500000u, BitConverter.ToUInt32(packet, 58));
            // The trim -4.2 becomes (−4.2 + 300) × 100000 = 295.8 × 100000 = 29580000.
            Assert.Equal(29580000u, BitConverter.ToUInt32(packet, 66));
            Assert.Equal(86400u, BitConverter.ToUInt32(packet, 70));

            // Bytes 54 to 57 are decoded as sensor 1's reading; all 0xFF there is expected to mean
            // open circuit.
            Array.Copy(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, 0, packet, 54, 4);
            // Bytes 74 to 77 are decoded as sensor 2's reading, where a last byte of 0xFE is
            // expected to mean a CJC error.
            Array.Copy(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }, 0, packet, 74, 4);
            var decoded = new BluetoothProbeObject();
            decoded.SetRetrieveInformationStructure(packet);
            Assert.Equal(25.0m, decoded.Sensor1HighLimit);
            Assert.Equal(-4.2m, decoded.Sensor1Trim);
            Assert.Equal(DecimalReading.ErrorType.OpenCircuit, decoded.Sensor1Reading.TypeOfError);
            Assert.Equal(DecimalReading.ErrorType.CJCError, decoded.Sensor2Reading.TypeOfError);
        }
    }
}
