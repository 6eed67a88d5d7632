/*
 * Runs TORLANOR4ChannelLogger over a mock HID device, found by its path and switched to connected.
 * The tests check opening, a reply after a long idle spell, and the status and configuration
 * replies that follow stop and factory reset requests. Replies come back through events, so the
 * tests poll for them with Wait.
 */
using System;
using System.Threading;
using HidLibrary;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P039
{
    public class WrapperTests
    {
        internal static IHidDevice Logger()
        {
            // The device is looked up by this fixed path; IMockInstrument is the interface used to
            // set and read its state.
            var device = HidDevices.GetDevice(@"\\?\hid#vid_0483&pid_a35d#sim4ch0001#{4d1e55b2-f16f-11cf-88cb-001111000030}");
            ((IMockInstrument)device).SetState("Connected=True");
            return device;
        }

        /// <summary>
        /// Polls every 5 ms for up to 5 seconds and returns whatever get yields last, which is null
        /// if nothing arrived.
        /// </summary>
        private static T Wait<T>(Func<T> get) where T : class
        {
            var until = DateTime.Now.AddSeconds(5);
            while (get() == null && DateTime.Now < until) Thread.Sleep(5);
            return get();
        }

        [Fact]
        public void OpenReadsStringsAndFirmwareThroughTheMockSeam()
        {
            using (var logger = new TORLANOR4ChannelLogger(Logger()))
            {
                Assert.True(logger.TryOpenDevice());
                Assert.True(logger.IsMock());
                Assert.Equal("D21045678", logger.SerialNumber);
                Assert.Equal(new Version(1, 2, 0, 0), logger.FirmwareVersion);
            }
        }

        [Fact]
        public void RepliesStillArriveAfterAQuietSpellLongerThanTheReadTimeout()
        {
            InstrumentStatusPacket status = null;
            using (var logger = new TORLANOR4ChannelLogger(Logger()))
            {
                logger.InstrumentStatusPacketReceived += (s, e) => status = e;
                Assert.True(logger.TryOpenDevice());
                // Waits 3.5 seconds idle before the request; the reply must still be delivered
                // after that.
                Thread.Sleep(3500);
                logger.RequestStatus();
                Assert.NotNull(Wait(() => status));
            }
        }

        [Fact]
        public void StatusRepliesAreDispatchedByPacketNumberAndFollowActions()
        {
            var device = Logger();
            // Saves the state before the stop and factory reset change the mock; the finally block
            // restores it so later tests start from the same state.
            var state = ((IMockInstrument)device).GetState();
            try
            {
                InstrumentStatusPacket status = null;
                using (var logger = new TORLANOR4ChannelLogger(device))
                {
                    logger.InstrumentStatusPacketReceived += (s, e) => status = e;
                    Assert.True(logger.TryOpenDevice());
                    logger.RequestStop();
                    logger.RequestStatus();
                    Assert.Equal(LoggerStatusEnum.StoppedManually, Wait(() => status).InstrumentStatus);

                    // Cleared so that Wait sees only the reply to the next request.
                    status = null;
                    // A factory reset in °F leaves no log readings and sets the °F display flag in
                    // the configuration read below.
                    logger.RequestFactoryReset(TemperatureReadingType.DegreesF);
                    logger.RequestStatus();
                    Assert.Equal(0u, Wait(() => status).TotalLogReadings);

                    InstrumentConfigurationPacket config = null;
                    logger.InstrumentConfigurationPacketReceived += (s, e) => config = e;
                    logger.RequestNewConfigurationFromInstrument();
                    Assert.True(Wait(() => config).InstrumentConfiguration.HasFlag(InstrumentConfigEnums.TemperatureDisplayedInF));
                }
            }
            finally
            {
                ((IMockInstrument)device).SetState(state);
            }
        }
    }
}
