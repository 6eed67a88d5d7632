/*
 * Parses a 34-byte calibration block into high and low millivolt values for two inputs plus a CJC
 * word, raising PropertyChanged for each property it sets. FromBytes first records in allFF
 * whether the block is entirely 0xFF, then reads doubles at offsets 0, 8, 18 and 26 and a UInt16
 * at 16. A double is stored only when it converts to decimal, so a bad slot leaves its property
 * unchanged. GetByteLength matches the block's end at 26 + 8 = 34.
 */
using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    [TypeConverter(typeof(TCLoggerCalibrationInformationTypeConverter))]
    public class TCLoggerCalibrationInformation : IManualSerialization, INotifyPropertyChanged
    {
        private decimal Input1LowCalInMV;
        private decimal Input1HighCalInMV;
        private decimal Input2LowCalInMW;
        private decimal Input2HighCalInMV;

        private UInt16 _cjc;

        /// <summary>
        /// True only when all 34 bytes of the last block passed to FromBytes were 0xFF.
        /// </summary>
        internal bool allFF;

        public TCLoggerCalibrationInformation(TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
             
        }

        public decimal Input1LowCalInMv
        {
            get { return Input1LowCalInMV; }
            private set
            {
                Input1LowCalInMV = value;
                OnPropertyChanged("Input1LowCalInMv");
            }
        }

        public decimal Input1HighCalInMv
        {
            get { return Input1HighCalInMV; }
            private set
            {
                Input1HighCalInMV = value;
                OnPropertyChanged("Input1HighCalInMv");  
            }
        }

        public decimal Input2LowCalInMv
        {
            get { return Input2LowCalInMW; }
            private set
            {
                Input2LowCalInMW = value;
                OnPropertyChanged("Input2LowCalInMv");
            }
        }

        public decimal Input2HighCalInMv
        {
            get {return Input2HighCalInMV; }
            private set
            {
                Input2HighCalInMV = value;
                OnPropertyChanged("Input2HighCalInMv");
            }
        }

        public UInt16 CJC
        {
            get { return _cjc; }
            private set
            {
                _cjc = value;
                OnPropertyChanged("CJC");
            }
        }

        /// <summary>
        /// Returns 0 instead of throwing, for example when fewer than 8 bytes remain after offset.
        /// </summary>
        public Double SafeCastToDouble(byte[] values, int offset)
        {
            try
            {
                return BitConverter.ToDouble(values, offset);
            }
            catch
            {
                return 0;
            }
        }

        public void FromBytes(byte[] values, int offset)
        {
            allFF = true;
            // This scan indexes the array directly, so the caller must supply 34 bytes from
            // offset; it stops at the first byte that is not 0xFF.
            for (int i = 0; i < 34; i++)
            {
                if(values[offset + i] != 0xFF)
                {
                    allFF = false;
                    break;
                }
            }

            // The first double of each pair is the high value and the second is the low one. An
            // all-0xFF block is NaN in every double slot, so the four decimals keep their old
            // values.
            Double d1 = SafeCastToDouble(values, offset);
            Double d2 = SafeCastToDouble(values, offset + 8);
            // Unlike the doubles, this read is unguarded and throws if fewer than 2 bytes remain
            // at offset + 16.
            UInt16 cjc = BitConverter.ToUInt16(values, offset + 16);
            Double d3 = SafeCastToDouble(values, offset + 18);
            Double d4 = SafeCastToDouble(values, offset + 26);

            // Only finite doubles within the decimal range are stored. Any other slot keeps the
            // previous value and raises no PropertyChanged.
            if (!Double.IsNaN(d1) && Math.Abs(d1) < (double)decimal.MaxValue && !Double.IsInfinity(d1) && !Double.IsNegativeInfinity(d1) && !Double.IsPositiveInfinity(d1))
                Input1HighCalInMv = (decimal)d1;
            if (!Double.IsNaN(d2) && Math.Abs(d2) < (double)decimal.MaxValue && !Double.IsInfinity(d2) && !Double.IsNegativeInfinity(d2) && !Double.IsPositiveInfinity(d2))
                Input1LowCalInMv = (decimal)d2;
            if (!Double.IsNaN(d3) && Math.Abs(d3) < (double)decimal.MaxValue && !Double.IsInfinity(d3) && !Double.IsNegativeInfinity(d3) && !Double.IsPositiveInfinity(d3))
                Input2HighCalInMv = (decimal)d3;
            if (!Double.IsNaN(d4) && Math.Abs(d4) < (double)decimal.MaxValue && !Double.IsInfinity(d4) && !Double.IsNegativeInfinity(d4) && !Double.IsPositiveInfinity(d4))
                Input2LowCalInMv = (decimal)d4;
            // A UInt16 widened to double is always finite, so CJC is set on every call; an
            // all-0xFF block gives 65535.
            if (!Double.IsNaN(cjc) && !Double.IsInfinity(cjc) && !Double.IsNegativeInfinity(cjc) && !Double.IsPositiveInfinity(cjc))
                CJC = cjc;
        }

        public void ToBytes(ref byte[] values, int offset)
        {
        }

        public int GetByteLength()
        {
            return 34;
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by every private setter, even when the new value equals the old one.
        /// </summary>
        void OnPropertyChanged(string value)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(value));
        }

        #endregion
    }
}
