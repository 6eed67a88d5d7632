namespace TORLANOR.ThermaDataLogger.Thermocouple {
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Creation Date:      05/10/11
    /// Value Object
    /// </summary>
    [TypeConverter(typeof(TCLoggerTrimTypeConverter))] //FRMPD-47175 - Type Converter so trim will be applied automatically in Grid
    public class TCLoggerTrim : IManualSerialization, INotifyPropertyChanged {
        #region private variables
        /// <summary>
        /// False until Create, Invalid or FromBytes sets it, so a constructed trim is invalid by
        /// default.
        /// </summary>
        bool isValid;
        TCLoggerTemperatureUnits	units;
        decimal	value;
        #endregion

        #region Constructors
        /// <summary>
        /// This constructor creates an instance of the TCLoggerTrim class from the argument values.
        /// </summary>
		public TCLoggerTrim(TCLoggerTemperatureUnits units, ThermoCoupleInputType it) {
            this.units = units;
		}
        #endregion
		
        #region Public Methods
        #region Invalid
        /// <summary>
        /// This method is used to create an invalid TCLoggerTrim value object.
        /// this object indicates to any device that accepts it that it should not pay attention to it.
        /// </summary>
        /// <returns>an invalid TCLoggerTrim object</returns>
        public static TCLoggerTrim Invalid {
            get {
                // A zero °C trim flagged invalid. Adding it to a temperature returns that
                // temperature unchanged.
                TCLoggerTrim target = Create(0.0M, TCLoggerTemperatureUnits.DegreesC, ThermoCoupleInputType.WidestLimits);
                target.IsValid = false;
                return target;
            }
        }
        #endregion
        #endregion
		
        #region INotifyPropertyChanged Members

		/// <summary>
		/// PropertyChanged event
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion INotifyPropertyChanged Members
		
        #region Public Properties
		
		/// <summary>
		/// Units property
		/// </summary>
        public TCLoggerTemperatureUnits Units {
			get { return this.units; }
			set { this.units = value; OnPropertyChanged("Units");}
		}

        /// <summary>
        /// Value property
        /// </summary>
        public decimal Value {
            get { return this.value; }
            // Clamps instead of throwing. The °F limit of 5.4 is 3.0 × 1.8 because a trim is a
            // difference. Units must be set first, and changing Units later does not rescale the
            // value.
            set {
                if (this.Units == TCLoggerTemperatureUnits.DegreesC) {
                    if (value > 3.0M) {
                        value = 3.0M;
                    }
                    if (value < -3.0M) {
                        value = -3.0M;
                    }
                } else {
                    if (value > 5.4M) {
                        value = 5.4M;
                    }
                    if (value < -5.4M) {
                        value = -5.4M;
                    }
                }
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// IsValid property
        /// </summary>
        public bool IsValid {
            get { return this.isValid; }
            set { this.isValid = value; OnPropertyChanged("IsValid");}
        }
        #endregion
		
        /// <summary>
        /// This method populates the object from a byte stream.
        /// </summary>
        /// <param name="values">byte array containing raw data</param>
        /// <param name="offset">offset into the byte array of the first byte of raw data.</param>
		public void FromBytes(byte[] values, int offset) {
            // The value is raw / 10 − 6. °C accepts bytes 30 to 90 (−3.0 to 3.0) and °F accepts 6
            // to 114 (−5.4 to 5.4). Any byte outside these ranges, or 0xFF, reads as invalid with
            // value 0.
            byte value = values[offset];
            if (value == 0xFF) {
                this.IsValid = false;
				Value = 0.0M;
				OnPropertyChanged("IsValid");
				OnPropertyChanged("Units");
				OnPropertyChanged("Value");
            } else if (this.Units == TCLoggerTemperatureUnits.DegreesC) {
                if (value > 0x5A || value < 0x1E) {
                    this.IsValid = false;
                    Value = 0.0M;
                } else {
                    this.isValid = true;
					Value = ((decimal)value / 10.0M) - 6.0M;
                }
                OnPropertyChanged("IsValid");
                OnPropertyChanged("Units");
                OnPropertyChanged("Value");
            } else {
                if (value > 0x72 || value < 0x06) {
                    this.IsValid = false;
                    Value = 0.0M;
                } else {
                    this.isValid = true;
					Value = ((decimal)value / 10.0M) - 6.0M;
                }
                OnPropertyChanged("IsValid");
                OnPropertyChanged("Units");
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Data copy operation.
        /// </summary>
        /// <param name="values">array to which to write</param>
        /// <param name="offset">offset in values to which to write</param>
        public void ToBytes(ref byte[] values, int offset) {
            if (IsValid) {
                // Example: 1.5 gives (1.5 + 6) × 10 = 75. The cast drops any fraction below 0.1.
                // Clamping keeps the byte between 6 and 114, so it never equals the 0xFF marker.
                byte value = (byte)((Value + 6.0M) * 10.0M);
                values[offset] = value;
            } else {
                // The invalid marker tells the device to ignore the trim.
                values[offset] = 0xFF;
            }
        }
		
        #region INotifyPropertyChanged Members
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
		
        #region IManualSerialization Members
        /// <summary>
        /// get the byte length of the class's deserialized class for copies.
        /// </summary>
        /// <returns>int</returns>
        public int GetByteLength() {
            // Matches the single byte that ToBytes writes and FromBytes reads.
            return 1;
        }

        /// <summary>
        /// Suffix
        /// </summary>
		public string UnitsSuffix {
			get {
				switch (this.Units) {
				case TCLoggerTemperatureUnits.Unknown:
					return String.Empty;
				case TCLoggerTemperatureUnits.DegreesC:
					return "°C";
				case TCLoggerTemperatureUnits.DegreesF:
					return "°F";
				default:
					return String.Empty;
				}
			}
        }
        #endregion

        #region Create
        /// <summary>
        /// This method creates a valid trim object.
        /// </summary>
        /// <param name="p">trim value</param>
        /// <param name="tCLoggerTemperatureUnits">unit to interpret value</param>
        /// <param name="it">thermocouple input type</param>
        /// <returns>trim object</returns>
        public static TCLoggerTrim Create(decimal p, TCLoggerTemperatureUnits tCLoggerTemperatureUnits, ThermoCoupleInputType it) {
            // Value is set, and so clamped, before the trim is marked valid. The input type is not
            // kept.
            TCLoggerTrim value = new TCLoggerTrim(tCLoggerTemperatureUnits, it);
            value.Value = p;
            value.IsValid = true;
            return value;
        }
        #endregion Create

        public TCLoggerTrim ChangeOffset(decimal p) {
            // Reads the field directly. The sum is clamped again by Create.
            return TCLoggerTrim.Create(this.value + p, this.Units, ThermoCoupleInputType.WidestLimits);
        }

        /// <summary>
        /// A difference conversion, scaled by 1.8 without the 32 offset. Any unit other than DegreesC is treated as
        /// °F.
        /// </summary>
        private static decimal ConvertTemperature(decimal value, TCLoggerTemperatureUnits from, TCLoggerTemperatureUnits to) {
            if (from == to) return value;
            if (from == TCLoggerTemperatureUnits.DegreesC) return value * 1.8M;
            else return value / 1.8M;
        }

        /// <summary>
        /// b is converted into a's units, and IsValid is ignored.
        /// </summary>
        public static bool operator >=(TCLoggerTrim a, TCLoggerTrim b) {
            if (a.Units == b.Units) return a.Value >= b.Value;
            return a.Value >= ConvertTemperature(b.Value, b.Units, a.Units);
        }

        public static bool operator <=(TCLoggerTrim a, TCLoggerTrim b) {
            if (a.Units == b.Units) return a.Value <= b.Value;
            return a.Value <= ConvertTemperature(b.Value, b.Units, a.Units);
        }

        public static bool operator >(TCLoggerTrim a, TCLoggerTrim b) {
            if (a.Units == b.Units) return a.Value > b.Value;
            return a.Value > ConvertTemperature(b.Value, b.Units, a.Units);
        }

        public static bool operator <(TCLoggerTrim a, TCLoggerTrim b) {
            if (a.Units == b.Units) return a.Value < b.Value;
            return a.Value < ConvertTemperature(b.Value, b.Units, a.Units); 
        }

        /// <summary>
        /// Compares values after conversion, so two trims with different IsValid can be equal. A
        /// null operand throws.
        /// </summary>
        public static bool operator ==(TCLoggerTrim a, TCLoggerTrim b) {
            if (a.Units == b.Units) return a.Value == b.Value;
            return a.Value == ConvertTemperature(b.Value, b.Units, a.Units);
        }

        public static bool operator !=(TCLoggerTrim a, TCLoggerTrim b) {
            if (a.Units == b.Units) return a.Value != b.Value;
            return a.Value != ConvertTemperature(b.Value, b.Units, a.Units);
        }
    }
}
