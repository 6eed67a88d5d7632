/*
 * Fetches only the instrument status packet over USB HID. DoWork opens the device through the
 * logger wrapper, sends one status request and polls a field that the status event handler fills,
 * with a five-second deadline. Success places the packet in e.Result. Open failure or a timeout
 * returns without setting it, so the caller gets no packet.
 */
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Packets;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using HidLibrary;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
    internal class LightweightGetStatusOperation
        : MustInitialize<IHidDevice>,
          ICommsStateMachine<InstrumentStatusPacket>
    {
        private InstrumentStatusPacket statusPacket;

        public LightweightGetStatusOperation(IHidDevice instrument)
            : base(instrument)
        {
            Device = instrument;
        }

        public IHidDevice Device { get; set; }

        public bool ShowCancelButton => true;

        public string OverrideTitleAs => @"Getting instrument status";

        public Type returnType => typeof(InstrumentStatusPacket);

        public void Dispose()
        {
        }

        public void DoWork(object sender, DoWorkEventArgs e)
        {
            // The deadline is counted from the start of DoWork, so time spent opening the device
            // comes out of the five seconds.
            var timeoutTime = (DateTime.Now) + TimeSpan.FromSeconds(5);
            using(var logger = new TORLANOR4ChannelLogger(Device))
            {
                logger.InstrumentStatusPacketReceived += Logger_InstrumentStatusPacketReceived;

                try
                {
                    // Returns without a result or any progress report, leaving e.Result unset.
                    if(!logger.TryOpenDevice())
                    {
                        return;
                    }

                    logger.RequestStatus();
                    while(statusPacket == null)
                    {
                        Thread.Sleep(1);
                        // Processes pending window messages on each 1 ms pass, so a UI thread
                        // running this wait keeps handling messages.
                        Application.DoEvents();
                        if(DateTime.Now > timeoutTime)
                        {
                            return;
                        }
                    }

                    (sender as BackgroundWorker)?.ReportProgress(100);
                    e.Result = statusPacket;
                }
                finally
                {
                    // There is no catch here. An exception leaves DoWork only after the handler
                    // has been detached, and then the wrapper is disposed.
                    logger.InstrumentStatusPacketReceived -= Logger_InstrumentStatusPacketReceived;
                }
            }
        }

        private void Logger_InstrumentStatusPacketReceived(object sender, InstrumentStatusPacket e)
        {
            statusPacket = e;
        }
    }
}
