namespace TORLANOR.ThermaDataLogger.Thermocouple {
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Collections.Generic;

    using TORLANOR.ThermaDataStudio.Logging;

    /// <summary>
    /// TCLoggerTemperature (TR3) Class Description
    /// 
    /// Creation Date:      05/10/11
    /// Value Object
    /// </summary>
    [TypeConverter(typeof(TCLoggerTemperatureUnitsTypeConverter))]
    public class TCLoggerTemperature : IManualSerialization, INotifyPropertyChanged, IConvertible, IComparable<TCLoggerTemperature>, IComparer<TCLoggerTemperature> {

        #region private variables
        /// <summary>
        /// Set by the Error property and by FromBytes when it reads the 0xFFFF marker; it defaults
        /// to false.
        /// </summary>
        bool isError;
        decimal	_value;
		TCLoggerTemperatureUnits _units;
        ThermoCoupleInputType _inputType;
        #endregion

        #region Constructors
        /// <summary>
        /// Value starts at 0 and is not range-checked here. Units and input type are stored first
        /// so the Value setter can check against them later.
        /// </summary>
        public TCLoggerTemperature(TCLoggerTemperatureUnits units, ThermoCoupleInputType inputType) {

            _units = units;
            _inputType = inputType;
        }
		#endregion
		
        #region Public Methods
        /// <summary>
        /// This method creates an invalid object instance
        /// </summary>
        /// <returns></returns>
        protected static TCLoggerTemperature Error {
            // Builds a new instance on every access, with Unknown units and input type and Value
            // 0, so callers never share one error object.
            get {
                TCLoggerTemperature t = new TCLoggerTemperature(TCLoggerTemperatureUnits.Unknown, ThermoCoupleInputType.Unknown);
                t.IsError = true;
                return t;
            }
        }

        #region Operators
        /// <summary>
        /// An invalid trim returns the same source instance, not a copy. Otherwise the result keeps
        /// the source's units and input type and goes through Create, so a sum outside the type's
        /// range throws ArgumentOutOfRangeException.
        /// </summary>
        public static TCLoggerTemperature operator +(TCLoggerTemperature source, TCLoggerTrim offset) {
            if (offset.IsValid == false) {
                return source;
            }

            if (source.IsError || offset.IsValid == false) {
                return TCLoggerTemperature.Error;
            }

            if (source.Units == offset.Units) {
                return TCLoggerTemperature.Create(source.Value + offset.Value, source.Units, source._inputType);
            } else {
                // The trim is added as a difference, so only the 1.8 scale applies and the 32
                // offset does not. Example: a 1.8°F trim on a °C reading adds 1.0°C. Any units
                // other than DegreesC take the multiply branch.
                decimal newValue = source.Units == TCLoggerTemperatureUnits.DegreesC ? offset.Value / 1.8M : offset.Value * 1.8M;

                return TCLoggerTemperature.Create(source.Value + newValue, source.Units, source._inputType);
            }
        }

        /// <summary>
        /// An error on either side gives a fresh Error object. With mixed units, the right-hand
        /// value is scaled by 1.8 with no 32 offset, the same as a trim.
        /// </summary>
        public static TCLoggerTemperature operator +(TCLoggerTemperature source, TCLoggerTemperature value) {

            if (source.IsError || value.IsError) {
                return TCLoggerTemperature.Error;
            }

            if (source.Units == value.Units) {
                return TCLoggerTemperature.Create(source.Value + value.Value, source.Units, source._inputType);
            } else {
                decimal newValue = source.Units == TCLoggerTemperatureUnits.DegreesC ? value.Value / 1.8M : value.Value * 1.8M;

                return TCLoggerTemperature.Create(source.Value + newValue, source.Units, source._inputType);
            }
        }

        /// <summary>
        /// The difference is returned as a trim, so the trim's Value setter clamps it to ±3.0°C or
        /// ±5.4°F instead of throwing. Example: 30°C − 25°C gives a 3.0°C trim, not 5.0.
        /// </summary>
        public static TCLoggerTrim operator -(TCLoggerTemperature source, TCLoggerTemperature value) {
            if (source.IsError || value.IsError) {
                return TCLoggerTrim.Invalid;
            }

            if (source.Units == value.Units) {
                return TCLoggerTrim.Create(source.Value - value.Value, source.Units, source._inputType);
            } else {
                decimal newValue = source.Units == TCLoggerTemperatureUnits.DegreesC ? (value.Value - 32.0M) / 1.8M : value.Value * 1.8M + 32.0M;
                return TCLoggerTrim.Create(source.Value - newValue, source.Units, source._inputType);
            }
        }
        #endregion
		
        /// <summary>
        /// This method is used to determine if this class represents a valid temperature climate state
        /// </summary>
        public bool IsError {
            get { return isError; }
            set { isError = value; OnPropertyChanged("IsError"); }
        }

        /// <summary>
        /// This method is used to return the temperature value represented by the class
        /// </summary>
        public decimal Value {
            get {
                return _value;
            }
            // The range is checked against the current Units and input type, so set Units before
            // Value. A throw leaves the old value in place and raises no event.
            set {
                //TR3 type K and type T TC thermistor ranges
                switch (_inputType) {
                    case ThermoCoupleInputType.TypeT:
                        if (Units == TCLoggerTemperatureUnits.DegreesC) {
                            if (value > 400.0M || value < -270.0M) {
                                throw new ArgumentOutOfRangeException("Value");
                            }
                        } else {
                            if (value > 752.0M || value < -454.0M) {
                                throw new ArgumentOutOfRangeException("Value");
                            }
                        }
                        break;
                    case ThermoCoupleInputType.TypeK:
                        if (Units == TCLoggerTemperatureUnits.DegreesC) {
                            if (value > 1372.0M || value < -200.0M) {
                                throw new ArgumentOutOfRangeException("Value");
                            }
                        } else {
                            if (value > 2501.6M || value < -328.0M) {
                                throw new ArgumentOutOfRangeException("Value");
                            }
                        }
                        break;
                    // Every other type, Unknown included, gets the widest span: the type T lower
                    // bound and the type K upper bound.
                    default: //any other TC type
                        if (Units == TCLoggerTemperatureUnits.DegreesC) {
                            if (value > 1372.0M || value < -270.0M) {
                                throw new ArgumentOutOfRangeException("Value");
                            }
                        } else {
                            if (value > 2501.6M || value < -454.0M) {
                                throw new ArgumentOutOfRangeException("Value");
                            }
                        }
                        break;
                }
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// This method is used to return the temperature climate scale represented by the class, Imperial, Metric or Unknown.
        /// </summary>
		public TCLoggerTemperatureUnits Units {
			get { 
				return _units;
			}
			// Only relabels the stored number. The value is not converted or range-checked again.
			set { 
				_units = value; 
				OnPropertyChanged("Units");
			}
        }
        public ThermoCoupleInputType InputType {
            get {
                return _inputType;
            }
        }
        #endregion
		
        #region IManualSerialization Methods
        #region Private Methods
        /// <summary>
        /// This method is used to assign the value represented by the passed serialized data buffer.
        /// To facilitate a copy operation, values with all data bytes having a value of 0xFF represent an error state.
        /// </summary>
        /// <param name="values">serialized buffer of data bytes.</param>
        /// <param name="offset">offset into the serialized buffer to begin deserialization.</param>
        void IManualSerialization.FromBytes(byte[] values, int offset) {
            // The two bytes are read in machine byte order. The units are not in the data, so the
            // decoded number is taken to be in whatever Units already holds.
            ushort tValue = BitConverter.ToUInt16(values, offset);
            if (tValue == 0xFFFF) {
                isError = true;
            } else {
                decimal value = (decimal)tValue;
                value /= 20.0M;
                value -= (decimal)500.0M;
				_value = value;
                isError = false;
            }
            // The events are raised only after both fields hold their final state, so listeners
            // never see a half-updated object.
            OnPropertyChanged("Units");  //force refresh.
            OnPropertyChanged("Value");
            OnPropertyChanged("IsError");
        }

        /// <summary>
        /// This method is used to retrieve the serialized data from this class.
        /// To facilitate a copy operation, values with all data bytes having a value of 0xFF represent an error state. 
        /// </summary>
        /// <param name="values"> serialized buffer of data bytes.</param>
        /// <param name="offset">offset into the serialized buffer to begin deserialization.</param>
        void IManualSerialization.ToBytes(ref byte[] values, int offset) {
            // Writes exactly GetByteLength() bytes, so the buffer needs at least offset + 2 bytes.
            if (isError) {
                values[offset] = 0xFF;
                values[offset + 1] = 0xFF;
            } else {
                decimal tempValue = _value;
                tempValue += (decimal)500.0M;
                tempValue *= (decimal)20.0M;
                // The cast drops the fraction. Example: 25.03 gives 10500.6, which is stored as
                // 10500 and reads back as 25.0. The accepted ranges encode from 920 (−454) to
                // 60032 (2501.6), so a valid value never produces the 0xFFFF marker.
                ushort tx = (ushort)tempValue;
                Byte[] value = BitConverter.GetBytes(tx);
                Array.Copy(value, 0, values, offset, 2);
            }
        }
        #endregion
        #endregion
		
        #region INotifyPropertyChanged Members

		/// <summary>
		/// PropertyChanged event
		/// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// OnPropertyChanged method. Raises event
		/// </summary>
        /// <param name="propertyName">string</param>
        protected virtual void OnPropertyChanged(string propertyName) {
            PropertyChangedEventHandler handlers = PropertyChanged;
            if (handlers != null) {
                handlers(this,
                    new PropertyChangedEventArgs(propertyName));
            }
        }
		#endregion INotifyPropertyChanged Members
		
        #region Public Properties
        /// <summary>
        /// get the byte length of the class's deserialized class for copies.
        /// </summary>
        /// <returns>int</returns>
        public int GetByteLength() {
            // Matches the two bytes that ToBytes writes and FromBytes reads.
            return 2;
        }

        /// <summary>
        /// Suffix
        /// </summary>
		public string UnitsSuffix {
			get {
				switch (Units) {
				case TCLoggerTemperatureUnits.Unknown:
					return string.Empty;
				case TCLoggerTemperatureUnits.DegreesC:
                    return "°C";
				case TCLoggerTemperatureUnits.DegreesF:
                    return "°F";
				default:
					return string.Empty;
				}
			}
        }
        #endregion

        #region Equality
        /// <summary>
        /// Goes through CompareTo, so values in different units can be equal after conversion, and
        /// two error objects are always equal.
        /// </summary>
        public override bool Equals(object obj) {
            TCLoggerTemperature other = obj as TCLoggerTemperature;
            return other != null && CompareTo(other) == 0;
        }

        public override int GetHashCode() {
            return Value.GetHashCode();
        }
        #endregion

        #region IConvertible Members
        System.TypeCode IConvertible.GetTypeCode() {
            return TypeCode.Object;
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        bool IConvertible.ToBoolean(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        byte IConvertible.ToByte(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        char IConvertible.ToChar(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        DateTime IConvertible.ToDateTime(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// decimal conversion method
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        decimal IConvertible.ToDecimal(IFormatProvider provider) {
            // Returns the bare number without units, even when IsError is set.
            return this.Value;
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        double IConvertible.ToDouble(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        short IConvertible.ToInt16(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        int IConvertible.ToInt32(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        long IConvertible.ToInt64(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        sbyte IConvertible.ToSByte(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        float IConvertible.ToSingle(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// string conversion method
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        string IConvertible.ToString(IFormatProvider provider) {
            // Unlike ToString(IFormatProvider), this does not check IsError.
            return this.Value.ToString(provider) + this.UnitsSuffix;
        }

        /// <summary>
        /// Converts to string or decimal only
        /// </summary>
        /// <param name="conversionType"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider) {
            // Only string and decimal are supported. Every other target type throws
            // InvalidCastException.
            if (conversionType == typeof(string)) {
                return ((IConvertible)this).ToString(provider);
            } else if (conversionType == typeof(decimal)) {
                return ((IConvertible)this).ToDecimal(provider);
            } else {
                throw new InvalidCastException();
            }
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        ushort IConvertible.ToUInt16(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        uint IConvertible.ToUInt32(IFormatProvider provider) {
            throw new InvalidCastException();
        }

        /// <summary>
        /// not supported
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        ulong IConvertible.ToUInt64(IFormatProvider provider) {
            throw new InvalidCastException();
        }
        #endregion

        #region IComparable<TCLoggerTemperature> Members

        /// <summary>
        /// Two error objects compare as 0. An error against a non-error falls through to a plain
        /// value comparison. A null argument throws NullReferenceException.
        /// </summary>
        public int CompareTo(TCLoggerTemperature other) {
            if (other.IsError && this.IsError) {
                return 0;
            }
            if (other.Units == this.Units) {
                return this.Value.CompareTo(other.Value);
            }
            // Mixed units are compared in °F, with the °C side converted as ×1.8 + 32. Example:
            // 100°C matches 212°F.
            if (this.Units == TCLoggerTemperatureUnits.DegreesC) {
                decimal F = (this.Value * 1.8M + 32.0M);
                return F.CompareTo(other.Value);
            } else {
                decimal C = (other.Value * 1.8M + 32.0M);
                return this.Value.CompareTo(C);
            }
            
        }

        #endregion

        #region ToString

        /// <summary>
        /// Uses the invariant culture so the text is the same on every machine.
        /// </summary>
        public override string ToString() {
            return this.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        
        public string ToString(IFormatProvider fp) {
            if (this.IsError) {
                return "ERROR";
            }
            return this.Value.ToString(fp) + this.UnitsSuffix;
        }

        #endregion

        #region IComparer<TCLoggerTemperature> Members

        /// <summary>
        /// Delegates to x, so a null x throws.
        /// </summary>
        public int Compare(TCLoggerTemperature x, TCLoggerTemperature y) {
            return x.CompareTo(y);
        }


        #endregion

        #region Create
        /// <summary>
        /// This method creates a temperature object.
        /// </summary>
        /// <param name="p">temperature value</param>
        /// <param name="tCLoggerTemperatureUnits">unit to interpret value</param>
        /// <param name="it">thermocouple input type</param>
        /// <returns>temperature object</returns>
        public static TCLoggerTemperature Create(decimal p, TCLoggerTemperatureUnits tCLoggerTemperatureUnits, ThermoCoupleInputType it) {
            // The constructor sets units and input type before Value, so the range check uses
            // them. Out-of-range input throws, and the result always has IsError false.
            TCLoggerTemperature value = new TCLoggerTemperature(tCLoggerTemperatureUnits, it);
            value.Value = p;
            return value;
        }
        #endregion Create

        #region static operator <=
        /// <summary>
        /// The right-hand side is converted into t1's units before comparing, and IsError is
        /// ignored. Example: 20°C &lt;= 68°F is true, because (68 − 32) / 1.8 = 20.
        /// </summary>
        public static bool operator <=(TCLoggerTemperature t1, TCLoggerTemperature t2) {
            if (t1.Units == t2.Units) {
                return t1.Value <= t2.Value;
            }
            if (t1.Units == TCLoggerTemperatureUnits.DegreesC) {
                return t1.Value <= (t2.Value - 32.0M) / 1.8M;
            } else {
                return t1.Value <= t2.Value * 1.8M + 32.0M;
            }
        }
        #endregion

        #region static operator >=
        public static bool operator >=(TCLoggerTemperature t1, TCLoggerTemperature t2) {
            if (t1.Units == t2.Units) {
                return t1.Value >= t2.Value;
            }
            if (t1.Units == TCLoggerTemperatureUnits.DegreesC) {
                return t1.Value >= (t2.Value - 32.0M) / 1.8M;
            } else {
                return t1.Value >= t2.Value * 1.8M + 32.0M;
            }
        }
        #endregion

        #region static operator <
        public static bool operator <(TCLoggerTemperature t1, TCLoggerTemperature t2) {
            if (t1.Units == t2.Units) {
                return t1.Value < t2.Value;
            }
            if (t1.Units == TCLoggerTemperatureUnits.DegreesC) {
                return t1.Value < (t2.Value - 32.0M) / 1.8M;
            } else {
                return t1.Value < t2.Value * 1.8M + 32.0M;
            }
        }
        #endregion

        #region static operator >
        public static bool operator >(TCLoggerTemperature t1, TCLoggerTemperature t2) {
            if (t1.Units == t2.Units) {
                return t1.Value > t2.Value;
            }
            if (t1.Units == TCLoggerTemperatureUnits.DegreesC) {
                return t1.Value > (t2.Value - 32.0M) / 1.8M;
            } else {
                return t1.Value > t2.Value * 1.8M + 32.0M;
            }
        }
        #endregion

        /// <summary>
        /// p is taken in this object's units. The result goes through Create and is range-checked.
        /// </summary>
        public TCLoggerTemperature ChangeOffset(decimal p) {
            return TCLoggerTemperature.Create(this.Value + p, this.Units, _inputType);
        }
    }
}
