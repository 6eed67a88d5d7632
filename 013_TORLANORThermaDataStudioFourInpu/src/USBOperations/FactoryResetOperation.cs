/*
 * Stops any logging on the instrument and then issues a factory reset with the chosen temperature
 * units. DoWork opens the logger, sends the stop request, waits 100 ms, then sends the reset. It
 * reports the outcome as a StopLoggingOperation.OperationStatus. There is no cancel path, and
 * Dispose has nothing to release.
 */
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Interfaces;
using TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types;
using TORLANOR.ThermaDataLogger.FourChannel.Wrapper;
using TORLANOR.ThermaDataStudio.FourInputLogger.Interfaces;
using HidLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations
{
    internal class FactoryResetOperation : MustInitialize<IHidDevice>, ICommsStateMachine<StopLoggingOperation.OperationStatus>, IDisposable
    {
        ILoggerSettings2 settings;
        public ILoggerSettings2 Settings { get => settings; set => settings = value; }
        public List<object> Readings { get; private set; }
        public new IHidDevice Device { get; set; }

        /// <summary>
        /// Units are passed unchanged to RequestFactoryReset.
        /// </summary>
        TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types.TemperatureReadingType _units;

        // If shown, user click would abort
        public bool ShowCancelButton => false;

        public string OverrideTitleAs => "Factory resetting instrument";

        public Type returnType => typeof(StopLoggingOperation.OperationStatus);

        public FactoryResetOperation(IHidDevice instrument, TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types.TemperatureReadingType units) : base(instrument)
        {
            Device = instrument;
            _units = units;

        }
        public void Dispose()
        {
        }

        public void DoWork(object sender, DoWorkEventArgs e)
        {
            using (var logger = new TORLANOR4ChannelLogger(Device))
            {
                if (!logger.TryOpenDevice())
                {
                    // A failed open reports false and sends neither the stop nor the reset.
                    e.Result = new StopLoggingOperation.OperationStatus(false);
                    return;
                }

                // The stop request always precedes the reset, with the pause below between them.
                logger.RequestStop();

                // Pause 1/10th a second. 
                System.Threading.Thread.Sleep(100);

                logger.RequestFactoryReset(_units);

                // True here only means both requests were sent without throwing. Exceptions are
                // not caught in this method and reach the BackgroundWorker.
                e.Result = new StopLoggingOperation.OperationStatus(true);
            }
        }
    }
}
