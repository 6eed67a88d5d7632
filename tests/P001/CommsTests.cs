/*
 * Each test runs the logger communication classes against a simulated logger made under a fresh
 * serial. It opens a port on the logger's PortName and checks the replies together with the
 * logger's own counters. The simulator's switches NakNextCommands and CorruptNextReplies refuse or
 * damage the next replies, so the counters show how often a command really reached the logger. The
 * nested using blocks dispose the port first, then the logger.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using SimulatedThermaDataLogger;
using TORLANOR.ThermaDataLogger;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P001
{
    /// <summary>001's public calls (job 10) on a simulated logger in its USB cradle.</summary>
    public class CommsTests
    {
        /// <summary>
        /// This gives "P" plus the first eight hex digits of a new GUID in upper case, nine
        /// characters in all, for example P1A2B3C4D.
        /// </summary>
        private static string NewSerial()
        {
            return "P" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
        }

        [Fact]
        public void Crc16IsReflectedA001InvertedAndSentLowByteFirst()
        {
            var bytes = Encoding.ASCII.GetBytes("123456789");
            // The byte form puts the low byte 0xC2 ahead of the high byte 0x44.
            Assert.Equal(0x44C2, new Crc16().ComputeChecksum(bytes, bytes.Length));
            Assert.Equal(new byte[] { 0xC2, 0x44 }, new Crc16().ComputeChecksumBytes(bytes, bytes.Length));
        }

        [Fact]
        public void CustomPortListsOpensAndTalksToTheCradle()
        {
            using (var logger = new SimulatedLoggerMk1(NewSerial()))
            using (var port = new CustomPort(logger.PortName, 9600))
            {
                // The simulated logger's port must be listed before it is opened.
                Assert.Contains(logger.PortName, CustomPort.GetPortNames());
                port.Open();
                Assert.True(port.IsOpen);
                port.Write(new byte[] { 0x33, 0x00, 0x40 }, 0, 3);
                var page = new byte[34];
                // This polls at most 50 times at 10 ms, about half a second, for the full 34-byte
                // reply before reading.
                for (int i = 0; i < 50 && port.BytesToRead < 34; i++)
                {
                    Thread.Sleep(10);
                }
                // The reply is 32 bytes starting with the text SIM MK1, then the two-byte checksum
                // of those 32 bytes, low byte first.
                Assert.Equal(34, port.Read(page, 0, 34));
                Assert.Equal("SIM MK1", Encoding.ASCII.GetString(page, 0, 7));
                Assert.Equal(new Crc16().ComputeChecksumBytes(page, 32), page.Skip(32).ToArray());
                port.Close();
                Assert.False(port.IsOpen);
            }
        }

        [Fact]
        public void SendCommandExReturnsTheCheckedReply()
        {
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12))
            using (var port = new MKIICommsSupport(logger.PortName))
            {
                port.Open();
                // The second constructor argument, 0x12, is what the logger answers to Q, one byte
                // long.
                Assert.Equal(new byte[] { 0x12 }, port.SendCommandEx("Q", new byte[0], 1));
                var status = port.SendCommandEx("M", new byte[0], 118);
                Assert.Equal(118, status.Length);
                // In the 118-byte reply the serial sits at offsets 12 to 20, nine bytes, the
                // length NewSerial produces.
                Assert.Equal(logger.SerialNumber, Encoding.ASCII.GetString(status, 12, 9));
            }
        }

        [Fact]
        public void ANakedCommandIsRetriedAndAllRetriesNakedGiveAnEmptyReply()
        {
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12) { NakNextCommands = 1 })
            using (var port = new MKIICommsSupport(logger.PortName))
            {
                int retried = 0;
                port.Retried += (s, e) => retried++;
                port.Open();
                // One NAK leads to one retry, so the Retried handler counts 1 and the logger saw
                // the command twice.
                Assert.Equal(new byte[] { 0x12 }, port.SendCommandEx("Q", new byte[0], 1));
                Assert.Equal(1, retried);
                Assert.Equal(2, logger.CommandsReceived);

                logger.NakNextCommands = 2;
                // With the fourth argument 2, the command goes out twice (the received count goes
                // from 2 to 4). Both are naked, and the call gives an empty array rather than
                // throwing.
                Assert.Empty(port.SendCommandEx("Q", new byte[0], 1, 2));
                Assert.Equal(4, logger.CommandsReceived);
            }
        }

        [Fact]
        public void AReplyWithABadChecksumIsAskedForAgain()
        {
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12) { CorruptNextReplies = 1 })
            using (var port = new MKIICommsSupport(logger.PortName))
            {
                port.Open();
                // One corrupted reply makes the port ask again, so the logger counts two commands
                // for one call.
                Assert.Equal(118, port.SendCommandEx("M", new byte[0], 118).Length);
                Assert.Equal(2, logger.CommandsReceived);
            }
        }

        [Fact]
        public void APayloadGoesOutWithTheChecksumTheHandshakeChose()
        {
            foreach (bool crc16 in new[] { true, false })
            {
                using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12) { UseCrc16 = crc16 })
                using (var port = new MKIICommsSupport(logger.PortName))
                {
                    port.Open();
                    var clock = new DateTime(2020, 6, 1, 12, 0, 0);
                    // These are the seconds between the two DateTime values as a 32-bit int.
                    // BitConverter gives host byte order, so on a little-endian host the reversal
                    // puts the most significant byte first.
                    var seconds = BitConverter.GetBytes((int)(clock - new DateTime(2005, 1, 1)).TotalSeconds);
                    Array.Reverse(seconds);
                    Assert.Empty(port.SendCommandEx("E", seconds, 0));
                    // The range allows the logger's clock to have run on by a few seconds since it
                    // was set.
                    Assert.InRange((logger.Clock - clock).TotalSeconds, 0, 5);
                    // One command received shows that the payload's checksum was accepted first
                    // time in either checksum mode.
                    Assert.Equal(1, logger.CommandsReceived);
                }
            }
        }

        [Fact]
        public void ADownloadPacketWithABadCrcIsNakedAndSentAgain()
        {
            using (var logger = new SimulatedLoggerMk2(NewSerial(), 0x12))
            using (var port = new MKIICommsSupport(logger.PortName))
            {
                // 600 readings from 0 to 599, two bytes each, make the 1200-byte download.
                for (short i = 0; i < 600; i++)
                {
                    logger.Readings(1).Add(i);
                }
                logger.CorruptNextReplies = 1;
                int lastPosition = 0;
                port.GProgress += (s, e) => lastPosition = e.position;
                port.Open();
                var data = port.SendCommandEx("G", new byte[] { 1 }, 1);
                Assert.Equal(1200, data.Length);
                // The last reading, 599, arrives most significant byte first in the final two
                // bytes.
                Assert.Equal(599, (data[1198] << 8) | data[1199]);
                // The one corrupted packet was sent again exactly once, and the GProgress position
                // ends at the full 1200 bytes.
                Assert.Equal(1, logger.PacketsResent);
                Assert.Equal(1200, lastPosition);
            }
        }
    }
}
