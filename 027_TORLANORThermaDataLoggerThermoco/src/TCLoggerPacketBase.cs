using System;
using System.Collections.Generic;
using System.Reflection;
using JetBrains.Annotations;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    /// <summary>
    /// Base for logger packets whose public instance properties are mapped to fixed positions in a
    /// raw byte array through a MappingAttribute. Derived packets declare the properties, and this
    /// class writes them out with ToBytes and reads them back with MapFromArray. Properties without
    /// a MappingAttribute are skipped in both directions.
    /// </summary>
    public class TCLoggerPacketBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TCLoggerPacketBase"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public TCLoggerPacketBase(int value)
        {
            // Sets the size of the array that ToBytes allocates. Every mapped Offset plus its
            // length must fit inside it, or VerifyByteArrayIsLargeEnough throws while the packet
            // is being serialized.
            this.NumberOfBytesInArray = value;
        }

        /// <summary>
        /// Read only by ToBytes. MapFromArray checks against the length of the array it is given
        /// instead.
        /// </summary>
        public int NumberOfBytesInArray;

        /// <summary>
        /// The units
        /// </summary>
        private TCLoggerTemperatureUnits units;

        /// <summary>
        /// Converts to bytes.
        /// </summary>
        /// <param name="it">The it.</param>
        /// <returns>System.Byte[].</returns>
        public byte[] ToBytes(ThermoCoupleInputType it)
        {
            // Starts all zero, so any byte that no property writes goes out as 0x00. Boolean bit
            // flags depend on this, because they only OR their bit in and never clear it.
            var newArray = new byte[NumberOfBytesInArray];

            // Lookup is by exact declared property type. A concrete enum or IManualSerialization
            // implementation never equals the typeof(Enum) or typeof(IManualSerialization) key, so
            // those types reach the IsAssignableFrom and IsEnum branches below instead.
            Dictionary<Type, Action<PropertyInfo, object, byte[], TCLoggerTemperatureUnits, ThermoCoupleInputType>> dictionary = new Dictionary
                        <Type, Action<PropertyInfo, object, byte[], TCLoggerTemperatureUnits, ThermoCoupleInputType>>
                        {
                            { typeof(DateTime?), ProcessPropertyToBytes_DateTime },
                            { typeof(string), ProcessPropertyToBytes_string },
                            { typeof(ushort), ProcessPropertyToBytes_UInt16 },
                            { typeof(uint), ProcessPropertyToBytes_UInt32 },
                            { typeof(byte), ProcessPropertyToBytes_Byte },
                            { typeof(byte[]), ProcessPropertyToBytes_ByteArray },
                            { typeof(TimeSpan), ProcessPropertyToBytes_TimeSpan },
                            { typeof(Version), ProcessPropertyToBytes_Version },
                            { typeof(bool), ProcessPropertyToBytes_Boolean },
                            { typeof(Enum), ProcessPropertyToBytes_Enum },
                            { typeof(IManualSerialization), ProcessPropertyToBytes_IManualSerialization }
                        };

            // GetProperties does not promise any order. Properties that share one byte as BitWiseA
            // flags must therefore touch only their own bit. Enum flags clear and set a single
            // bit, and boolean flags only OR, so the result does not depend on which property is
            // written first.
            foreach (var property in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (dictionary.ContainsKey(property.PropertyType))
                {
                    // Passes the stored units field. Until MapFromArray has run, this is the
                    // default value of TCLoggerTemperatureUnits.
                    dictionary[property.PropertyType].Invoke(property, this, newArray, units, it);
                }
                else if (typeof(IManualSerialization).IsAssignableFrom(property.PropertyType))
                {
                    // Covers properties typed as a concrete class that implements
                    // IManualSerialization.
                    ProcessPropertyToBytes_IManualSerialization(property, this, newArray, this.units, it);
                }
                else if (property.PropertyType.IsEnum)
                {
                    // Covers properties typed as a specific enum rather than System.Enum.
                    ProcessPropertyToBytes_Enum(property, this, newArray, this.units, it);
                }
                else if (System.Diagnostics.Debugger.IsAttached)
                {
                    // A public property of an unmapped type is ignored in release runs. With a
                    // debugger attached, execution pauses here so the property can be noticed.
                    System.Diagnostics.Debugger.Break();
                }
            }

            return newArray;
        }

        /// <summary>
        /// Maps from array.
        /// </summary>
        /// <param name="value">The value.</param>
        protected void MapFromArray(byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            // Stored before any property is processed, because IManualSerialization children are
            // created with these units. A later ToBytes call also reuses them.
            this.units = units;
            Dictionary<Type, Action<PropertyInfo, object, byte[], TCLoggerTemperatureUnits, ThermoCoupleInputType>> dictionary =
                        new Dictionary<Type, Action<PropertyInfo, object, byte[], TCLoggerTemperatureUnits, ThermoCoupleInputType>>
                        {
                            { typeof(DateTime?), ProcessProperty_FromBytes_DateTime },
                            { typeof(string), ProcessProperty_FromBytes_string },
                            { typeof(ushort), ProcessProperty_FromBytes_UInt16 },
                            { typeof(uint), ProcessProperty_FromBytes_UInt32 },
                            { typeof(byte), ProcessProperty_FromBytes_Byte },
                            { typeof(byte[]), ProcessProperty_FromBytes_ByteArray },
                            { typeof(TimeSpan), ProcessProperty_FromBytes_TimeSpan },
                            { typeof(Version), ProcessProperty_FromBytes_Version },
                            { typeof(bool), ProcessProperty_FromBytes_Boolean },
                            { typeof(Enum), ProcessProperty_FromBytes_Enum },
                            { typeof(IManualSerialization), ProcessProperty_FromBytes_IManualSerialization }
                        };

            // The same order caveat as in ToBytes applies. Each property reads only its own bytes,
            // so the order does not change the result.
            foreach (PropertyInfo propertyInfo in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (dictionary.ContainsKey(propertyInfo.PropertyType))
                {
                    try
                    {
                        // A failure is tagged with the property name and rethrown with its
                        // original stack. Only properties found in this dictionary get the tag.
                        // Exception.Data.Add throws ArgumentException if the key is already
                        // present on the exception.
                        dictionary[propertyInfo.PropertyType].Invoke(propertyInfo, this, value, units, it);
                    }
                    catch (Exception ex)
                    {
                        ex.Data.Add("Property Name:", propertyInfo.Name);
                        throw;
                    }
                }
                else if (typeof(IManualSerialization).IsAssignableFrom(propertyInfo.PropertyType))
                {
                    // Exceptions from this branch and the enum branch below reach the caller
                    // without the property name tag.
                    ProcessProperty_FromBytes_IManualSerialization(propertyInfo, this, value, units, it);
                }
                else if (propertyInfo.PropertyType.IsEnum)
                {
                    ProcessProperty_FromBytes_Enum(propertyInfo, this, value, units, it);
                }
                else if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Processes the property from bytes byte array.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessProperty_FromBytes_ByteArray(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            // Copies exactly ma.Length bytes starting at ma.Offset into a new array. The property
            // never shares storage with the packet buffer.
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, ma.Length);
                var newArray = new byte[ma.Length];
                Array.Copy(value, ma.Offset, newArray, 0, ma.Length);
                property.SetValue(this, newArray, null);
            }
        }

        /// <summary>
        /// Gets the mapping attribute.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns>MappingAttribute.</returns>
        private static MappingAttribute GetMappingAttribute(PropertyInfo property)
        {
            // Inherited attributes are included. If several are found, only the first one returned
            // is used.
            var attributes = property.GetCustomAttributes(typeof(MappingAttribute), true);
            if (attributes.Length > 0)
            {
                var ma = attributes[0] as MappingAttribute;
                if (ma != null)
                {
                    return ma;
                }
            }

            return null;
        }

        /// <summary>
        /// Verifies that the byte array is large enough.
        /// Throws a System.ArgumentOutOfRangeException if it isn't.
        /// </summary>
        /// <param name="arrayLength">Length of the array.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="propertyLength">Length of the property.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The byte array isn't large enough to set/retrieve information from offset  + offset</exception>
        private static void VerifyByteArrayIsLargeEnough([UsedImplicitly] int arrayLength, int offset, [UsedImplicitly] int propertyLength)
        {
            // The range check is inclusive of the final byte. For example, offset 10 with length 4
            // needs an array of at least 14 bytes, and a 13-byte array throws.
            if (offset + propertyLength > arrayLength)
            {
                throw new ArgumentOutOfRangeException("value", "The byte array isn't large enough to set/retrieve information from offset  " + offset.ToString());
            }
        }

        /// <summary>
        /// Processes the type of the property to bytes_ boolean.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        private void ProcessPropertyToBytes_Boolean(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);
                bool productValue = (bool)(property.GetValue(this, null));
                // In BitWiseA mode, Length holds a bit index rather than a byte count. Length 3
                // gives mask 0x08.
                if (ma.Mode == MappingAttribute.MappingMode.BitWiseA)
                {
                    // Only sets the bit. A false value leaves whatever is already in the byte,
                    // which in the ToBytes buffer is zero.
                    value[ma.Offset] |= (byte)((productValue ? 1 : 0) << ma.Length);
                }
                else
                {
                    // In whole-byte mode, any byte other than zero reads back as true.
                    value[ma.Offset] = productValue ? (byte)1 : (byte)0;
                }
            }
        }

        /// <summary>
        /// Processes the type of the property to bytes_ byte.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessPropertyToBytes_Byte(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);
                // Unboxing requires the property to really be a byte.
                value[ma.Offset] = (byte)(property.GetValue(this, null));
            }
        }

        /// <summary>
        /// Processes the type of the property to bytes_ byte array.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessPropertyToBytes_ByteArray(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, ma.Length);
                // Copies at most ma.Length bytes. A null array leaves the field as it is.
                var bytes = (byte[])(property.GetValue(this, null));
                if (bytes != null)
                {
                    Array.Copy(bytes, 0, value, ma.Offset, Math.Min(bytes.Length, ma.Length));
                }
            }
        }

        /// <summary>
        /// Processes the type of the property to bytes_ date time.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessPropertyToBytes_DateTime(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                // A mode that is not one of the three date formats writes nothing, and those bytes
                // stay zero.
                switch (ma.Mode)
                {
                    case MappingAttribute.MappingMode.DateFormatNumberOfSeconds:
                        this.ProcessPropertyToBytes_DateTime_DateFormatNumberOfSeconds(property, configPacket, value, units, ma);
                        break;
                    case MappingAttribute.MappingMode.DateFormatShortArm:
                        this.ProcessPropertyToBytes_DateTime_DateFormatShortArm(property, configPacket, value, units, ma);
                        break;
                    case MappingAttribute.MappingMode.DateOnly:
                        this.ProcessPropertyToBytes_DateTime_DateOnly(property, configPacket, value, units, ma);
                        break;
                }
            }
        }

        /// <summary>
        /// Processes the type of the property to bytes_ date time_ date only.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="tcLoggerTemperatureUnits">The temperature units.</param>
        /// <param name="ma">The ma.</param>
        private void ProcessPropertyToBytes_DateTime_DateOnly(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits tcLoggerTemperatureUnits, MappingAttribute ma)
        {
            // Layout is three BCD bytes in the order month, day, year minus 2000. For example,
            // 2023-07-15 becomes 0x07, 0x15, 0x23.
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 3);
            byte[] newArray = new byte[3];
            try
            {
                // The property is read as object, so null can be tested before unboxing.
                object o = property.GetValue(this, null);

                if (o != null)
                {
                    var dt = (DateTime)o;
                    newArray[0] = ((byte)dt.Month).ToBCD();
                    newArray[1] = ((byte)dt.Day).ToBCD();
                    // The two-digit year only fits years 2000 to 2099. Anything outside that range
                    // has no two-digit BCD form.
                    newArray[2] = ((byte)(dt.Year - 2000)).ToBCD();
                }
                else
                {
                    // A missing date is written as all zeros. Reading it back builds a DateTime
                    // with month 0, which fails and follows the attribute's FailureMode.
                    newArray[0] = 0x00;
                    newArray[1] = 0x00;
                    newArray[2] = 0x00;
                }
            }
            catch
            {
                // Any error while reading or converting the value also writes all zeros instead of
                // propagating.
                newArray[0] = 0x00;
                newArray[1] = 0x00;
                newArray[2] = 0x00;
            }
            Array.Copy(newArray, 0, value, ma.Offset, 3);
        }

        /// <summary>
        /// Processes the type of the property to bytes_ date time_ date format short arm.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="ma">The ma.</param>
        private void ProcessPropertyToBytes_DateTime_DateFormatShortArm(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, MappingAttribute ma)
        {
            // Layout is six BCD bytes in the order month, day, year minus 2000, hour, minute,
            // second. For example, 2023-07-15 13:45:30 becomes 07 15 23 13 45 30.
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 6);
            DateTime? dt = (DateTime?)(property.GetValue(this, null));
            if (dt.HasValue)
            {
                byte[] newArray =
                {
                        ((byte)dt.Value.Month).ToBCD(),
                        ((byte)dt.Value.Day).ToBCD(),
                        ((byte)(dt.Value.Year - 2000)).ToBCD(),
                        ((byte)dt.Value.Hour).ToBCD(),
                        ((byte)dt.Value.Minute).ToBCD(),
                        ((byte)dt.Value.Second).ToBCD()
                    };
                Array.Copy(newArray, 0, value, ma.Offset, 6);
            }
            else
            {
                // Six 0xFF bytes mark "no date". The matching reader turns exactly this pattern
                // back into null.
                value[ma.Offset] = 0xFF;
                value[ma.Offset + 1] = 0xFF;
                value[ma.Offset + 2] = 0xFF;
                value[ma.Offset + 3] = 0xFF;
                value[ma.Offset + 4] = 0xFF;
                value[ma.Offset + 5] = 0xFF;
            }
        }

        /// <summary>
        /// Processes the type of the property to bytes_ date time_ date format number of seconds.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="ma">The ma.</param>
        private void ProcessPropertyToBytes_DateTime_DateFormatNumberOfSeconds(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, MappingAttribute ma)
        {
            // Four bytes hold whole seconds since SecondsOffset, in BitConverter's byte order for
            // the machine.
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);
            DateTime? dt = (DateTime?)(property.GetValue(this, null));
            if (dt.HasValue)
            {
                // Dates in 2010 or earlier are written as the "no date" sentinel. They read back
                // as null, not as the original date.
                if (dt.Value.Year > 2010)
                {
                    // The cast to uint drops any fractional seconds. For example, 2011-01-01 is
                    // 2191 days after 2005-01-01, which is 189,302,400 seconds.
                    Array.Copy(BitConverter.GetBytes((uint)(dt.Value - SecondsOffset).TotalSeconds), 0, value, ma.Offset, 4);
                }
                else
                {
                    // Four 0xFF bytes mark "no date". The reader maps exactly this pattern to
                    // null.
                    value[ma.Offset + 0] = 0xFF;
                    value[ma.Offset + 1] = 0xFF;
                    value[ma.Offset + 2] = 0xFF;
                    value[ma.Offset + 3] = 0xFF;
                }
            }
            else
            {
                value[ma.Offset + 0] = 0xFF;
                value[ma.Offset + 1] = 0xFF;
                value[ma.Offset + 2] = 0xFF;
                value[ma.Offset + 3] = 0xFF;
            }
        }

        /// <summary>
        /// Gets the seconds offset.
        /// </summary>
        /// <value>The seconds offset.</value>
        private static DateTime SecondsOffset { get { return new DateTime(2005, 1, 1); } }

        /// <summary>
        /// Processes the property to bytes_ enum.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessPropertyToBytes_Enum(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);
                // Unboxing a boxed enum to byte only works for enums whose underlying type is
                // byte. Any other underlying type throws InvalidCastException.
                byte productValue = (byte)(property.GetValue(this, null));
                if (ma.Mode == MappingAttribute.MappingMode.BitWiseA)
                {
                    // Clears this property's bit first, then sets it only when the value equals
                    // ValueThatIsRepresentedBy1. Other bits in the shared byte are kept.
                    value[ma.Offset] &= (byte)~(1 << ma.Length);
                    if (productValue == ma.ValueThatIsRepresentedBy1)
                    {
                        value[ma.Offset] |= (byte)(1 << ma.Length);
                    }
                }
                else
                {
                    value[ma.Offset] = productValue;
                }
            }
        }

        /// <summary>
        /// Processes the property to bytes_ i manual serialization.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessPropertyToBytes_IManualSerialization(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                // A null property is replaced by a new instance for serialization only. The type
                // must have a constructor taking (units, it), and the new instance is not stored
                // back on the property.
                var newProduct = (IManualSerialization)property.GetValue(this, null) ?? (IManualSerialization)Activator.CreateInstance(property.PropertyType, units, it);
                // The range check uses the byte length the child reports, not ma.Length.
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, newProduct.GetByteLength());
                newProduct.ToBytes(ref value, ma.Offset);
            }
        }

        /// <summary>
        /// Processes the property to bytes_ time span.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessPropertyToBytes_TimeSpan(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);
                TimeSpan ts = (TimeSpan)(property.GetValue(this, null));
                // Encodes the span in 15-minute steps biased by 60, so byte 60 means zero. For
                // example, +2 h is 120 min, which gives 120 / 15 + 60 = 68. The byte range 0 to
                // 255 covers -15 h to +48 h 45 min.
                decimal minutes = (decimal)ts.TotalMinutes;
                minutes /= 15.0m;
                minutes += 60.0m;
                // The decimal-to-byte cast truncates fractions, so a span that is not a multiple
                // of 15 minutes loses the remainder. A result outside 0 to 255 throws
                // OverflowException.
                value[ma.Offset] = (byte)(minutes);
            }
        }

        /// <summary>
        /// Processes the type of the property to bytes_ u int16.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessPropertyToBytes_UInt16(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 2);
                // Written in BitConverter's machine byte order. The reader uses the same
                // converter, so the two stay paired.
                Array.Copy(BitConverter.GetBytes((ushort)(property.GetValue(this, null))), 0, value, ma.Offset, 2);
            }
        }

        /// <summary>
        /// Processes the type of the property to bytes_ u int32.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessPropertyToBytes_UInt32(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);
                Array.Copy(BitConverter.GetBytes((uint)(property.GetValue(this, null))), 0, value, ma.Offset, 4);
            }
        }

        /// <summary>
        /// Processes the type of the property to bytes_ version.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessPropertyToBytes_Version(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);
                var version = (Version)(property.GetValue(this, null));
                // Each component must fit in a byte. An unset Build or Revision of -1 becomes
                // 0xFF, and the reader turns that back into 255, not -1.
                value[ma.Offset] = (byte)version.Major;
                value[ma.Offset + 1] = (byte)version.Minor;
                value[ma.Offset + 2] = (byte)version.Build;
                value[ma.Offset + 3] = (byte)version.Revision;
            }
        }

        /// <summary>
        /// Processes the type of the property to bytes_ string.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessPropertyToBytes_string(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                // ma.Length is the field width in bytes. The whole width is checked even when the
                // string is shorter.
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, ma.Length);
                string sTemp = (string)(property.GetValue(this, null));
                // A null or empty string leaves the field as it is, which in the ToBytes buffer is
                // all zero.
                if (!string.IsNullOrEmpty(sTemp))
                {
                    var v = System.Text.Encoding.UTF8.GetBytes(sTemp);
                    int nToCopy = v.Length;
                    // Truncation counts UTF-8 bytes, not characters, so a multibyte character can
                    // be cut at the end of the field.
                    if (nToCopy > ma.Length)
                    {
                        nToCopy = ma.Length;
                    }
                    Array.Copy(v, 0, value, ma.Offset, nToCopy);
                }
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ boolean.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        private void ProcessProperty_FromBytes_Boolean(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);
                byte by = value[ma.Offset];
                if (ma.Mode == MappingAttribute.MappingMode.BitWiseA)
                {
                    // Keeps only the bit at index Length. The property is true when that bit is
                    // set.
                    byte and = (byte)(1 << ma.Length);
                    by &= and;
                }
                if (by == 0)
                {
                    property.SetValue(this, false, null);
                }
                else
                {
                    property.SetValue(this, true, null);
                }
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ byte.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessProperty_FromBytes_Byte(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);
                // The value is boxed as byte, so the property must be typed byte.
                property.SetValue(this, value[ma.Offset], null);
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ date time.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessProperty_FromBytes_DateTime(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                // A mode that is not one of the three date formats leaves the property unchanged.
                switch (ma.Mode)
                {
                    case MappingAttribute.MappingMode.DateFormatNumberOfSeconds:
                        this.ProcessProperty_FromBytes_DateTime_DateFormatNumberOfSeconds(property, configPacket, value, units, it, ma);
                        break;
                    case MappingAttribute.MappingMode.DateFormatShortArm:
                        this.ProcessProperty_FromBytes_DateTime_DateFormatShortArm(property, configPacket, value, units, it, ma);
                        break;
                    case MappingAttribute.MappingMode.DateOnly:
                        this.ProcessProperty_FromBytes_DateTime_DateOnly(property, configPacket, value, units, it, ma);
                        break;
                }
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ date time_ date only.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        /// <param name="ma">The ma.</param>
        [System.Diagnostics.DebuggerNonUserCode]
        private void ProcessProperty_FromBytes_DateTime_DateOnly(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it, MappingAttribute ma)
        {
            // The result is null when the BCD bytes do not form a valid date, unless FailureMode
            // asks for the exception.
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 3);
            DateTime? dt = null;
            try
            {
                // Byte order is month, day, year minus 2000, matching the writer.
                dt = new DateTime(
                    2000 + value[ma.Offset + 2].FromBCD(),
                    value[ma.Offset].FromBCD(),
                    value[ma.Offset + 1].FromBCD());
            }
            catch
            {
                // Any other FailureMode swallows the error, and dt stays null.
                if (ma.Failure == MappingAttribute.FailureMode.ThrowException)
                {
                    throw;
                }
            }
            property.SetValue(this, dt, null);
        }

        /// <summary>
        /// Processes the type of the property as bytes_ date time_ date format short arm.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        /// <param name="ma">The ma.</param>
        [System.Diagnostics.DebuggerNonUserCode]
        private void ProcessProperty_FromBytes_DateTime_DateFormatShortArm(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it, MappingAttribute ma)
        {
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 6);
            // The all-0xFF sentinel is checked before decoding, so "no date" never reaches the
            // DateTime constructor.
            if (value[ma.Offset] == 0xFF
                && value[ma.Offset + 1] == 0xFF
                && value[ma.Offset + 2] == 0xFF
                && value[ma.Offset + 3] == 0xFF
                && value[ma.Offset + 4] == 0xFF
                && value[ma.Offset + 5] == 0xFF)
            {
                property.SetValue(this, null, null);
            }
            else
            {
                DateTime? dt = null;
                try
                {
                    // Byte order is month, day, year minus 2000, hour, minute, second, matching
                    // the writer.
                    dt = new DateTime(
                        2000 + value[ma.Offset + 2].FromBCD(),
                        value[ma.Offset].FromBCD(),
                        value[ma.Offset + 1].FromBCD(),
                        value[ma.Offset + 3].FromBCD(),
                        value[ma.Offset + 4].FromBCD(),
                        value[ma.Offset + 5].FromBCD());
                }
                catch
                {
                    // Logs the raw byte values, not decoded BCD, and only when a logger is set.
                    if (LogManager.ErrorLogger != null)
                    {
                        // ReSharper disable LocalizableElement
                        LogManager.ErrorLogger.Error("Unable to map the following value to " + property.Name + " " + value[ma.Offset + 1] + "/" + value[ma.Offset] + "/20" + value[ma.Offset + 2] + " " + value[ma.Offset + 3] + ":" + value[ma.Offset + 4] + ":" + value[ma.Offset + 5]);
                        // ReSharper restore LocalizableElement
                    }

                    if (ma.Failure == MappingAttribute.FailureMode.ThrowException)
                    {
                        throw;
                    }
                }
                // A swallowed failure stores null, just like the sentinel does.
                property.SetValue(this, dt, null);
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ date time_ date format number of seconds.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        /// <param name="ma">The ma.</param>
        private void ProcessProperty_FromBytes_DateTime_DateFormatNumberOfSeconds(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it, MappingAttribute ma)
        {
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);
            // Only exactly four 0xFF bytes count as "no date". Any other value is decoded as
            // seconds past SecondsOffset.
            if (value[ma.Offset + 0] == 0xFF
                && value[ma.Offset + 1] == 0xFF
                && value[ma.Offset + 2] == 0xFF
                && value[ma.Offset + 3] == 0xFF)
            {
                property.SetValue(this, null, null);
            }
            else
            {
                DateTime? dt = null;
                try
                {
                    // For example, 86,400 decodes to 2005-01-02 00:00:00.
                    dt = SecondsOffset + TimeSpan.FromSeconds(BitConverter.ToUInt32(value, ma.Offset));
                }
                catch
                {
                    if (ma.Failure == MappingAttribute.FailureMode.ThrowException)
                    {
                        throw;
                    }
                }
                property.SetValue(this, dt, null);
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ enum.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        internal void ProcessProperty_FromBytes_Enum(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);
                byte temp = value[ma.Offset];
                if (ma.Mode == MappingAttribute.MappingMode.BitWiseA)
                {
                    // Extracts the bit at index Length as 0 or 1 and maps it to the attribute's
                    // two enum values.
                    temp = (byte)((value[ma.Offset] & (1 << ma.Length)) >> ma.Length);
                    property.SetValue(configPacket, temp == 1 ? Enum.ToObject(property.PropertyType, ma.ValueThatIsRepresentedBy1) : Enum.ToObject(property.PropertyType, ma.ValueThatIsRepresentedBy0), null);
                }
                else if (EnumExtensions.IsDefined(property.PropertyType, temp))
                {
                    property.SetValue(configPacket, Enum.ToObject(property.PropertyType, temp), null);
                }
                else
                {
                    // An undefined value is logged in hex when a logger exists. The property then
                    // falls back to the enum's zero value, even if zero is not a defined member.
                    if (LogManager.ErrorLogger != null)
                    {
                        LogManager.ErrorLogger.Error("Unable to map " + temp.ToString("X2") + " to an enum of type " + property.PropertyType);
                    }
                    property.SetValue(configPacket, Enum.ToObject(property.PropertyType, 0), null);
                }
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ i manual serialization.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessProperty_FromBytes_IManualSerialization(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                // An existing child object is filled in place and then assigned back. If there is
                // none, one is created with the (units, it) constructor using the units just
                // passed in.
                var newProduct = (IManualSerialization)property.GetValue(this, null) ?? (IManualSerialization)Activator.CreateInstance(property.PropertyType, units, it);

                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, newProduct.GetByteLength());
                newProduct.FromBytes(value, ma.Offset);
                property.SetValue(this, newProduct, null);
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ time span.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessProperty_FromBytes_TimeSpan(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);
                // Reverses the writer's encoding. For example, byte 68 gives (68 - 60) * 15 = 120
                // min, and byte 0 gives -900 min.
                property.SetValue(this, TimeSpan.FromMinutes((value[ma.Offset] - 60.0) * 15.0), null);
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ u int16.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessProperty_FromBytes_UInt16(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 2);
                property.SetValue(this, BitConverter.ToUInt16(value, ma.Offset), null);
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ u int32.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessProperty_FromBytes_UInt32(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);
                property.SetValue(this, BitConverter.ToUInt32(value, ma.Offset), null);
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ version.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessProperty_FromBytes_Version(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);
                // Always gives a four-part Version, with each part from 0 to 255.
                property.SetValue(this, new Version(value[ma.Offset], value[ma.Offset + 1], value[ma.Offset + 2], value[ma.Offset + 3]), null);
            }
        }

        /// <summary>
        /// Processes the type of the property as bytes_ string.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="configPacket">The configuration packet.</param>
        /// <param name="value">The value.</param>
        /// <param name="units">The units.</param>
        /// <param name="it">The thermo couple input type.</param>
        private void ProcessProperty_FromBytes_string(PropertyInfo property, object configPacket, byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            var ma = GetMappingAttribute(property);
            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, ma.Length);
                // Decodes the full field width and then strips NUL padding from both ends. Other
                // padding characters stay in the string.
                property.SetValue(this, System.Text.Encoding.UTF8.GetString(value, ma.Offset, ma.Length).Trim('\0'), null);
            }
        }
    }
}
