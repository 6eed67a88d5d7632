using LibUsbDotNet.Main;
using System;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
    internal class TORLANORThermaDataLite_USBIF_Simulation : TORLANOR_ThermaDataLite_USBIF
    {
        private string _devicePath;

        /// <summary>
        /// Always succeeds and keeps the path as given, so choosing this transport never fails at
        /// open.
        /// </summary>
        public static new bool Open(string devicePath, out TORLANOR_ThermaDataLite_USBIF device)
        {
            var x=new TORLANORThermaDataLite_USBIF_Simulation();
            x._devicePath = devicePath;
            device = (TORLANOR_ThermaDataLite_USBIF)x;
            return true;
        }

        public override void GetLangIDs(out short[] langIDs)
        {
            throw new NotImplementedException();
        }

        public override bool GetString(out string destination, short langID, byte stringNumber)
        {
            throw new NotImplementedException();
        }

        public override void OpenEndpoints()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// These hide the base methods rather than override them, so calls made through a
        /// TORLANOR_ThermaDataLite_USBIF reference, as the logger class makes, run the base
        /// versions.
        /// </summary>
        protected new void Dispose(bool disposing)
        {
        }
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
        /// Reports failure with nothing transferred, so SendPacket returns false for every packet.
        /// </summary>
        public override ErrorCode Write(byte[] source, int i, out int transferLength)
        {
            transferLength = 0;
            return ErrorCode.GeneralFailure;
        }

        public  int MaxPacketSize0
        {
            get;
        }
    }
}
