/*
 * Holds one logger date and converts it to and from a 4-byte unsigned count of seconds after the
 * fixed epoch written in the code. FromBytes and ToBytes are inverses at whole-second resolution,
 * and each assignment to Value raises PropertyChanged.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    public class TCLoggerDate : IManualSerialization,INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region FIELD

        private DateTime value;

        #endregion

        #region PROPERTIES
        /// <summary>
        /// The Calibration Date of the Thermocouple Logger
        /// </summary>
        public DateTime Value
        {
            get { return value; }
            set { this.value = value; OnPropertyChanged("Value"); }
        }
        #endregion

        #region ANNONYMOUS FUNCTIONS
        protected virtual void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;

            /// Are there any subscribers
            if (handler != null)
            {
                /// Fire off the event
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region ManualSerialization Members

        public void FromBytes(byte[] values, int offset)
        {
            UInt32 rawCalDate = BitConverter.ToUInt32(values, offset);
            // For example, a raw value of 86400 gives midnight one day after the epoch; the UInt32
            // range reaches about 136 years past it.
            this.Value = new DateTime(2005,1,1,0,0,0).AddSeconds(rawCalDate);
            
        }

        public void ToBytes(ref byte[] values, int offset)
        {
            TimeSpan span = this.Value - new DateTime(2005, 1, 1, 0, 0, 0);
            // The cast drops any fractional part, so a Value 90.7 seconds after the epoch is
            // stored as 90 and comes back without the 0.7.
            uint rawCalDateInSeconds =(uint)span.TotalSeconds;//Is now seconds since jan 1st, 2005

            byte[] dateBytes= BitConverter.GetBytes(rawCalDateInSeconds);

            // Exactly four bytes are written, matching GetByteLength, so values must hold at least
            // offset + 4 bytes.
            Array.Copy(dateBytes, 0, values, offset, 4);

        }

        #endregion



        #region ManualSerialization Members


        public int GetByteLength()
        {
            return 4;
        }

        #endregion
    }
}
