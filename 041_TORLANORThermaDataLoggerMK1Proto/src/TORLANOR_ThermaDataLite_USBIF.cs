/*
 * Defines the abstract transport the device wrapper talks to: a static Open that yields no device,
 * string and endpoint calls that throw unless overridden, a Write that fails and a packet size of
 * zero by default. Derived transports pass incoming reports to TriggerDataReceived, which wraps
 * the bytes and length in event args and raises DataReceived.
 */
using LibUsbDotNet.Main;
using System;
using System.Diagnostics.CodeAnalysis;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol
{
    internal abstract class TORLANOR_ThermaDataLite_USBIF : IDisposable
    {
        public static bool Open(string devicePath, out TORLANOR_ThermaDataLite_USBIF device)
        {
            device = null;
            return false;
        }

        public virtual void GetLangIDs(out short[] langIDs)
        {
            throw new NotImplementedException();
        }

        public virtual bool GetString(out string destination, short langID, byte stringNumber)
        {
            throw new NotImplementedException();
        }

        public virtual void OpenEndpoints()
        {
            throw new NotImplementedException();
        }

        protected virtual void Dispose(bool disposing)
        {

        }
        /// <summary>
        /// Dispose and Close are not virtual; both reach the overridable Dispose(bool), so a
        /// derived transport releases its resources there.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Close()
        {
            Dispose();
        }

        public event EventHandler<USBIF_DataReceivedEventArgs> DataReceived;

        internal void TriggerDataReceived(byte[] value, int length)
        {
            USBIF_DataReceivedEventArgs  e = new USBIF_DataReceivedEventArgs();
            e.source = value;
            e.length = length;
            DataReceived?.Invoke(this, e);
        }

        public class USBIF_DataReceivedEventArgs : EventArgs
        {
            public byte[] source;
            public int length;
        }
        /// <summary>
        /// Default sends nothing: transferLength 0 and GeneralFailure.
        /// </summary>
        public virtual  ErrorCode Write(byte[] source, int i, out int transferLength)
        {
            transferLength = 0;
            return ErrorCode.GeneralFailure;
        }

        public virtual int MaxPacketSize0
        {
            get { return 0; }
        }
 
    }
}
