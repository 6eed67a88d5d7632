using LibUsbDotNet.Main;
using SimulatedUsbLoggers;
using System;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
    internal class TORLANORThermaDataLite_USBIF_Simulation : TORLANOR_ThermaDataLite_USBIF
    {
        private string _devicePath;
        private SimulatedUsbLogger _logger;

        /// <summary>
        /// Always succeeds and keeps the path as given, so choosing this transport never fails at
        /// open.
        /// </summary>
        public static new bool Open(string devicePath, out TORLANOR_ThermaDataLite_USBIF device)
        {
            var x=new TORLANORThermaDataLite_USBIF_Simulation();
            x._devicePath = devicePath;
            x._logger = SimulatedUsbLoggerRegistry.Find(devicePath);
            device = (TORLANOR_ThermaDataLite_USBIF)x;
            return true;
        }

        /// <summary>
        /// One language (US English) while a simulated logger is plugged in at the path, none
        /// otherwise.
        /// </summary>
        public override void GetLangIDs(out short[] langIDs)
        {
            langIDs = _logger == null ? new short[0] : new short[] { 0x0409 };
        }

        public override bool GetString(out string destination, short langID, byte stringNumber)
        {
            destination = string.Empty;
            return _logger != null && _logger.Strings.TryGetValue(stringNumber, out destination);
        }

        public override void OpenEndpoints()
        {
            if (_logger != null)
            {
                _logger.ReportReceived += Logger_ReportReceived;
            }
        }

        private void Logger_ReportReceived(byte[] report)
        {
            TriggerDataReceived(report, report.Length);
        }

        protected override void Dispose(bool disposing)
        {
            if (_logger != null)
            {
                _logger.ReportReceived -= Logger_ReportReceived;
                _logger = null;
            }
        }

        /// <summary>
        /// These hide the base methods; the base Dispose reaches the Dispose(bool) override above.
        /// </summary>
        public new void Dispose()
        {
        Dispose(true);
        GC.SuppressFinalize(this);
        }

        public new void Close()
        {
            Dispose();
        }
        
        /// <summary>
        /// Hands the frame to the simulated logger; with no logger plugged in at the path nothing
        /// is transferred.
        /// </summary>
        public override ErrorCode Write(byte[] source, int i, out int transferLength)
        {
            if (_logger != null && SimulatedUsbLoggerRegistry.Find(_devicePath) == _logger && _logger.Write(source))
            {
                transferLength = source.Length;
                return ErrorCode.Success;
            }
            transferLength = 0;
            return ErrorCode.GeneralFailure;
        }

        /// <summary>
        /// The logger's report size; 64, the Lite's, while none is plugged in, so packets are built
        /// and their sending fails.
        /// </summary>
        public override int MaxPacketSize0
        {
            get { return _logger == null ? 64 : _logger.MaxPacketSize; }
        }
    }
}
