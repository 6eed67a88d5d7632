/*
 * Decodes a 34-byte thermocouple logger calibration record into two pairs of millivolt calibration
 * points (high and low for each input) and a 16-bit CJC value, exposing each as a read-only
 * property that raises PropertyChanged when FromBytes stores it. FromBytes first flags a record
 * made wholly of 0xFF bytes in allFF, then decodes every field and keeps the previous value of any
 * millivolt field whose double is NaN, infinite or outside decimal range. GetByteLength reports
 * the record size for callers laying out a larger buffer, and the TypeConverter attribute ties the
 * class to its converter.
 */
using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    [TypeConverter(typeof(TCLoggerCalibrationInformationTypeConverter))]
    public class TCLoggerCalibrationInformation : IManualSerialization, INotifyPropertyChanged
    {
        #region Fields... Private
        private decimal Input1LowCalInMV;
        private decimal Input1HighCalInMV;

        private decimal Input2LowCalInMW;
        private decimal Input2HighCalInMV;

        private UInt16 _cjc;

        /// <summary>
        /// Set by each FromBytes call and left false otherwise, so it only describes the last
        /// record decoded; being internal, other code in the assembly can read it.
        /// </summary>
        internal Boolean allFF = false;
        #endregion

        #region Constructors
        public TCLoggerCalibrationInformation(TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {

        }
        #endregion

        #region Properties... Public
        /// <summary>
        /// All five setters are private, so FromBytes is the only code that changes these values,
        /// and each assignment raises PropertyChanged with the matching property name.
        /// </summary>
        public Decimal Input1LowCalInMv
        {
            get { return Input1LowCalInMV; }
            private set 
            {
                Input1LowCalInMV = value;
                OnPropertyChanged("Input1LowCalInMv");
            }
        }
        public Decimal Input1HighCalInMv
        {
            get { return Input1HighCalInMV; }
            private set { 
                Input1HighCalInMV = value;

                OnPropertyChanged("Input1HighCalInMv");
            }
        }

        public Decimal Input2LowCalInMv
        {
            get { return Input2LowCalInMW; }
            private set
            {
                Input2LowCalInMW = value;

                OnPropertyChanged("Input2LowCalInMv");
            }

        }
        public Decimal Input2HighCalInMv
        {
            get { return Input2HighCalInMV; }
            private set
            {
                Input2HighCalInMV = value;

                OnPropertyChanged("Input2HighCalInMv");
            }
        }

        public UInt16 CJC
        {
            get { return _cjc; }
            private set {
                _cjc = value;

                OnPropertyChanged("CJC");
            }
        }
        #endregion

        #region ManualSerialization Methods
        /// <summary>
        /// Any exception from BitConverter gives 0.0, so a buffer too short for eight bytes at
        /// offset yields a zero reading rather than an error.
        /// </summary>
        public double SafeCastToDouble(byte[] values, int offset)
        {
            try
            {
                return BitConverter.ToDouble(values, offset);
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        public void FromBytes(byte[] values, int offset)
        {
            ///Check if this is a FFFFFFFFF value
            allFF = true;
            // The scan covers the whole 34-byte record and stops at the first byte that is not
            // 0xFF, so values must hold at least offset + 34 bytes or the indexer throws before
            // any field is decoded.
            for (int i = 0; i < 34; i++)
            {
                if (values[offset + i] != 255) { allFF = false; break; }
            }


            // These locals shadow the fields of the same name, so the assignments below go through
            // the Mv properties and raise events. Layout from offset: 0–7 input 1 high, 8–15 input
            // 1 low, 16–17 CJC, 18–25 input 2 high, 26–33 input 2 low, read in the platform's byte
            // order.
            var Input1HighCalInMV = SafeCastToDouble(values, offset);
            var Input1LowCalInMV = SafeCastToDouble(values, offset+8);
            // Unlike the doubles, this read is not wrapped in SafeCastToDouble.
            var CJC = BitConverter.ToUInt16(values, offset + 16);
            var Input2HighCalInMV = SafeCastToDouble(values, offset + 18);
            var Input2LowCalInMW = SafeCastToDouble(values, offset + 26);

            // A NaN, infinite or out-of-decimal-range reading is skipped and the previous value kept. Eight 0xFF bytes
            // decode as NaN, so blank memory leaves the mV points unchanged.
            if (!double.IsNaN(Input1HighCalInMV) &&
                    Math.Abs(Input1HighCalInMV) < (double)decimal.MaxValue &&
                    !double.IsInfinity(Input1HighCalInMV) &&
                    !double.IsNegativeInfinity(Input1HighCalInMV) &&
                    !double.IsPositiveInfinity(Input1HighCalInMV))
            {

                // A finite double beyond decimal range (about 7.9e28) is excluded above, so this
                // cast does not throw OverflowException.
                Input1HighCalInMv = (decimal)Input1HighCalInMV;

            }
            if (!double.IsNaN(Input1LowCalInMV) &&
                    Math.Abs(Input1LowCalInMV) < (double)decimal.MaxValue &&
                    !double.IsInfinity(Input1LowCalInMV) &&
                    !double.IsNegativeInfinity(Input1LowCalInMV) &&
                    !double.IsPositiveInfinity(Input1LowCalInMV))
            {
                Input1LowCalInMv = (decimal)Input1LowCalInMV;
            }

            if (!double.IsNaN(Input2HighCalInMV) &&
                    Math.Abs(Input2HighCalInMV) < (double)decimal.MaxValue &&
                    !double.IsInfinity(Input2HighCalInMV) &&
                    !double.IsNegativeInfinity(Input2HighCalInMV) &&
                    !double.IsPositiveInfinity(Input2HighCalInMV))
            {

                Input2HighCalInMv = (decimal)Input2HighCalInMV; 

            }

            if (!double.IsNaN(Input2LowCalInMW) &&
                    Math.Abs(Input2LowCalInMW) < (double)decimal.MaxValue &&
                    !double.IsInfinity(Input2LowCalInMW) &&
                    !double.IsNegativeInfinity(Input2LowCalInMW) &&
                    !double.IsPositiveInfinity(Input2LowCalInMW))
            {
                Input2LowCalInMv = (decimal)Input2LowCalInMW;
            }


            // A UInt16 widened to double is always a finite whole number from 0 to 65535, so this
            // branch is always taken and CJC is replaced even for blank memory, where 0xFFFF reads
            // as 65535.
            if (!double.IsNaN(CJC) &&
                    !double.IsInfinity(CJC) &&
                    !double.IsNegativeInfinity(CJC) &&
                    !double.IsPositiveInfinity(CJC))
            {
                this.CJC = CJC;
            }


        }

        public void ToBytes(ref byte[] values, int offset)
        {
        }


        /// <summary>
        /// 0x22 is 34, the sum of four 8-byte doubles and one 2-byte CJC, matching the span
        /// FromBytes reads.
        /// </summary>
        public int GetByteLength()
        {
			return 0x22;
        }
        #endregion

        #region IPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

    

        private void OnPropertyChanged(string value)
        {
            // Copying the delegate first means a subscriber removed after the null check cannot
            // leave a null to be invoked.
            PropertyChangedEventHandler handler = this.PropertyChanged;

            /// Are there any subscribers
            if (handler != null)
            {
                /// Fire off the event
                handler(this, new PropertyChangedEventArgs(value));
            }
        }

        
        #endregion
    }
}
