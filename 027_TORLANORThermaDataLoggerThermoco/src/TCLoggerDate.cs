/*
 * Wraps a logger timestamp stored as a 4-byte unsigned count of seconds after a fixed epoch,
 * converting it both ways and raising PropertyChanged whenever Value is set.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    public class TCLoggerDate : IManualSerialization, INotifyPropertyChanged
    {
        private DateTime value;

        public DateTime Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        public void FromBytes(byte[] values, int offset)
        {
            // Read in BitConverter's byte order; 90061 seconds gives one day, one hour, one minute
            // and one second after the epoch.
            uint seconds = BitConverter.ToUInt32(values, offset);

            Value = new DateTime(2005, 1, 1, 0, 0, 0).AddSeconds(seconds);
        }

        public void ToBytes(ref byte[] values, int offset)
        {
            // The uint cast truncates TotalSeconds, so fractional seconds are lost; the
            // destination needs 4 free bytes at offset.
            Array.Copy(BitConverter.GetBytes((uint)(Value - new DateTime(2005, 1, 1, 0, 0, 0)).TotalSeconds), 0, values, offset, 4);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IManualSerialization Members

        public int GetByteLength()
        {
            return 4;
        }

        #endregion
    }
}
