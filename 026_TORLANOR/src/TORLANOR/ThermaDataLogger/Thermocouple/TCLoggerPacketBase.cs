/*
 * Converts a packet object to and from a fixed-size byte array. It reflects over the packet's
 * public instance properties and uses each property's MappingAttribute (offset, length, mode) to
 * place or read its value. ToBytes and MapFromArray each build a table from property type to
 * handler. A property whose type is not an exact key falls back to the IManualSerialization or
 * enum handler, and any other property is skipped, breaking into an attached debugger. Handlers
 * check the array bounds before touching it and ignore properties without a MappingAttribute. The
 * temperature units given to MapFromArray are kept in a field and reused by later ToBytes calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using JetBrains.Annotations;
using TORLANOR.ThermaDataLogger.Thermocouple;
using TORLANOR.ThermaDataStudio.Logging;

namespace TORLANOR.ThermaDataLogger.Thermocouple
{
    /// <summary>
    /// Derived packet types add the mapped properties. This base holds only the array size and the
    /// units, and neither is a public property, so it contributes no bytes of its own.
    /// </summary>
    public class TCLoggerPacketBase
    {
        /// <summary>
        /// Length of the array that ToBytes creates. As a field rather than a property, it is never
        /// picked up by the reflection loops and never written into the array.
        /// </summary>
        public int NumberOfBytesInArray;

        /// <summary>
        /// Set only by MapFromArray, so before that call it holds the enum's default value. ToBytes
        /// passes whatever is stored here to every handler, including the constructors of
        /// IManualSerialization members.
        /// </summary>
        private TCLoggerTemperatureUnits units;

        public TCLoggerPacketBase(int value)
        {
            NumberOfBytesInArray = value;
        }

        public Byte[] ToBytes(ThermoCoupleInputType it)
        {
            // The new array starts all zero. Bytes that no mapped property covers, and unused
            // tails of string and byte-array fields, therefore go out as 0.
            Byte[] returnValue = new Byte[NumberOfBytesInArray];

            // Lookup is by exact property type, so the Enum and IManualSerialization keys only
            // catch properties declared with exactly those types. Concrete enums and implementing
            // classes reach their handlers through the else-if branches below. DateTime is keyed
            // as nullable, so a plain DateTime property matches no branch.
            Dictionary<Type, Action<PropertyInfo, Object, Byte[], TCLoggerTemperatureUnits, ThermoCoupleInputType>> typesHandled = new Dictionary<Type, Action<PropertyInfo, Object, Byte[], TCLoggerTemperatureUnits, ThermoCoupleInputType>>
            {
                {typeof(DateTime?), ProcessPropertyToBytes_DateTime},
                {typeof(String), ProcessPropertyToBytes_string},
                {typeof(UInt16), ProcessPropertyToBytes_UInt16},
                {typeof(UInt32), ProcessPropertyToBytes_UInt32},
                {typeof(Byte), ProcessPropertyToBytes_Byte},
                {typeof(Byte[]), ProcessPropertyToBytes_ByteArray},
                {typeof(TimeSpan), ProcessPropertyToBytes_TimeSpan},
                {typeof(Version), ProcessPropertyToBytes_Version},
                {typeof(Boolean), ProcessPropertyToBytes_Boolean},
                {typeof(Enum), ProcessPropertyToBytes_Enum},
                {typeof(IManualSerialization), ProcessPropertyToBytes_IManualSerialization},
            };


            // Includes inherited properties as well as those declared on the derived type. Each
            // handler receives this packet both as the target and as configPacket.
            foreach (PropertyInfo propinfo in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (typesHandled.ContainsKey(propinfo.PropertyType))
                {
                    typesHandled[propinfo.PropertyType](propinfo, this, returnValue, units, it);
                }

                else if (typeof(IManualSerialization).IsAssignableFrom(propinfo.PropertyType))
                {
                    ProcessPropertyToBytes_IManualSerialization(propinfo, this, returnValue, units, it);
                }

                else if (propinfo.PropertyType.IsEnum)
                {
                    ProcessPropertyToBytes_Enum(propinfo, this, returnValue, units, it);
                }
                else if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Fills this packet's properties from a received array. It is protected, so only derived
        /// packet types can call it. The units are stored first, so the handlers and any later
        /// ToBytes call see the same value.
        /// </summary>
        protected void MapFromArray(Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            this.units = units;

            Dictionary<Type, Action<PropertyInfo, Object, Byte[], TCLoggerTemperatureUnits, ThermoCoupleInputType>> typesHandled = new Dictionary<Type, Action<PropertyInfo, Object, Byte[], TCLoggerTemperatureUnits, ThermoCoupleInputType>>
            {
                {typeof(DateTime?), ProcessProperty_FromBytes_DateTime},
                {typeof(String), ProcessProperty_FromBytes_string},
                {typeof(UInt16), ProcessProperty_FromBytes_UInt16},
                {typeof(UInt32), ProcessProperty_FromBytes_UInt32},
                {typeof(Byte), ProcessProperty_FromBytes_Byte},
                {typeof(Byte[]), ProcessProperty_FromBytes_ByteArray},
                {typeof(TimeSpan), ProcessProperty_FromBytes_TimeSpan},
                {typeof(Version), ProcessProperty_FromBytes_Version},
                {typeof(Boolean), ProcessProperty_FromBytes_Boolean},
                {typeof(Enum), ProcessProperty_FromBytes_Enum},
                {typeof(IManualSerialization), ProcessProperty_FromBytes_IManualSerialization},
            };


            foreach (PropertyInfo propinfo in this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (typesHandled.ContainsKey(propinfo.PropertyType))
                {
                    try
                    {
                        typesHandled[propinfo.PropertyType](propinfo, this, value, units, it);
                    }
                    catch (Exception exception)
                    {
                        // Tags the exception with the failing property and rethrows with a bare
                        // throw, which keeps the original stack trace. Only exact-type matches get
                        // this tag; the fallback branches below are not wrapped.
                        exception.Data.Add("Property Name:", propinfo.Name);
                        throw;
                    }
                }

                else if (typeof(IManualSerialization).IsAssignableFrom(propinfo.PropertyType))
                {
                        ProcessProperty_FromBytes_IManualSerialization(propinfo, this, value, units, it);
                }

                else if (propinfo.PropertyType.IsEnum)
                {
                    ProcessProperty_FromBytes_Enum(propinfo, this, value, units, it);
                }
                else if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }
        }

        private void ProcessProperty_FromBytes_ByteArray(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, ma.Length);

                // Always copies exactly ma.Length bytes into a new array, so the property never
                // shares storage with the input buffer.
                var localValue = new Byte[ma.Length];
                Array.Copy(value, ma.Offset, localValue, 0, ma.Length);

                property.SetValue(this, localValue, null);
            }
        }

        /// <summary>
        /// Looks up MappingAttribute, including inherited declarations, and returns the first one
        /// found. It returns null when the property has none, and every handler then skips the
        /// property.
        /// </summary>
        private static MappingAttribute GetMappingAttribute(PropertyInfo property)
        {
            object[] attrlist = property.GetCustomAttributes(typeof(MappingAttribute), true);

            if (attrlist.Length > 0)
            {
                MappingAttribute ma = attrlist[0] as MappingAttribute;

                if (ma != null)
                {
                    return ma;
                }
            }
            return null;
        }

        private static void VerifyByteArrayIsLargeEnough([UsedImplicitly] Int32 arrayLength, Int32 offset, [UsedImplicitly] Int32 propertyLength)
        {
            // Throws when the field would run past the array end. Example: a 10-byte array with
            // offset 8 and length 4 needs 12 bytes and throws, while offset 6 fits exactly.
            if (offset + propertyLength > arrayLength)
            {
                throw new ArgumentOutOfRangeException("value", "The byte array isn't large enough to set/retrieve information from offset  " + offset);
            }
        }

        private void ProcessPropertyToBytes_Boolean(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);

                bool localValue = (Boolean) property.GetValue(this, null);

                // In BitWiseA mode ma.Length is a bit index, not a length: with Length 3, true ORs
                // 0x08 into the byte. False leaves the bit as it was, which in the zeroed array
                // from ToBytes is 0. The other bits are kept, so several flags can share one byte.
                if (ma.Mode == MappingAttribute.MappingMode.BitWiseA)
                {
                    byte bit = (byte)(localValue ? 1 : 0);

                    value[ma.Offset] |= (byte) (bit << ma.Length);
                }
                else
                {
                    // Outside BitWiseA the whole byte is written as 1 or 0.
                    value[ma.Offset] = (byte) (localValue ? 1 : 0);
                }
            }
        }

        private void ProcessPropertyToBytes_Byte(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);

                value[ma.Offset] = (Byte) property.GetValue(this, null);
            }
        }


        private void ProcessPropertyToBytes_DateTime(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                // Only the three date modes are handled. Any other mode writes nothing and leaves
                // those bytes zero.
                switch (ma.Mode)
                {
                    case MappingAttribute.MappingMode.DateOnly:
                        ProcessPropertyToBytes_DateTime_DateOnly(property, configPacket, value, units, ma);
                        break;
                    case MappingAttribute.MappingMode.DateFormatNumberOfSeconds:
                        ProcessPropertyToBytes_DateTime_DateFormatNumberOfSeconds(property, configPacket, value, units, ma);
                        break;
                    case MappingAttribute.MappingMode.DateFormatShortArm:
                        ProcessPropertyToBytes_DateTime_DateFormatShortArm(property, configPacket, value, units, ma);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes three bytes in month, day, year order, each passed through ToBCD, with the year
        /// stored as its offset from 2000 (2023 gives 23 before ToBCD). A null value, or any
        /// exception while reading or converting, writes three zero bytes instead.
        /// </summary>
        private void ProcessPropertyToBytes_DateTime_DateOnly(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits tcLoggerTemperatureUnits, MappingAttribute ma)
        {
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 3);

            Byte[] dateValue = new Byte[3];

            try
            {
                Object testValue = property.GetValue(this, null);

                if (testValue != null)
                {
                    DateTime time = (DateTime) testValue;
                    dateValue[0] = ((Byte) time.Month).ToBCD();
                    dateValue[1] = ((Byte) time.Day).ToBCD();
                    dateValue[2] = ((Byte) (time.Year - 2000)).ToBCD();
                }
                else
                {
                    dateValue[0] = 0;
                    dateValue[1] = 0;
                    dateValue[2] = 0;
                }
            }
            catch
            {
                dateValue[0] = 0;
                dateValue[1] = 0;
                dateValue[2] = 0;
            }

            Array.Copy(dateValue, 0, value, ma.Offset, 3);
        }

        /// <summary>
        /// Writes six ToBCD bytes: month, day, year minus 2000, hour, minute, second. A null date
        /// becomes six 0xFF bytes, the pattern that
        /// ProcessProperty_FromBytes_DateTime_DateFormatShortArm turns back into null.
        /// </summary>
        private void ProcessPropertyToBytes_DateTime_DateFormatShortArm(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, MappingAttribute ma)
        {
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 6);

            DateTime? localValue = (DateTime?) property.GetValue(this, null);

            if (localValue != null)
            {
                Byte[] dateValue = new Byte[6];

                dateValue[0] = ((Byte) ((DateTime) localValue).Month).ToBCD();
                dateValue[1] = ((Byte) ((DateTime) localValue).Day).ToBCD();
                dateValue[2] = ((Byte) (((DateTime) localValue).Year - 2000)).ToBCD();
                dateValue[3] = ((Byte) ((DateTime) localValue).Hour).ToBCD();
                dateValue[4] = ((Byte) ((DateTime) localValue).Minute).ToBCD();
                dateValue[5] = ((Byte) ((DateTime) localValue).Second).ToBCD();

                Array.Copy(dateValue, 0, value, ma.Offset, 6);
            }
            else
            {
                value[ma.Offset] = 0xFF;
                value[ma.Offset + 1] = 0xFF;
                value[ma.Offset + 2] = 0xFF;
                value[ma.Offset + 3] = 0xFF;
                value[ma.Offset + 4] = 0xFF;
                value[ma.Offset + 5] = 0xFF;
            }
        }
        /// <summary>
        /// Zero point for the NumberOfSeconds date mode. A new DateTime with Kind Unspecified is
        /// built on each access.
        /// </summary>
        private static DateTime SecondsOffset
        {
            get
            {
                return new DateTime(2005, 1, 1);
            }
        }

        private void ProcessPropertyToBytes_DateTime_DateFormatNumberOfSeconds(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, MappingAttribute ma)
        {
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);

            DateTime? localValue = (DateTime?) property.GetValue(this, null);

            // Null, and any date in 2010 or earlier, is written as four 0xFF bytes, which the
            // reader maps to null. Example: 2011-01-01 is 2191 days after the offset (six years,
            // one of them leap), which is 189,302,400 seconds, stored as a UInt32 in the host's
            // byte order.
            if (localValue != null && localValue.Value.Year > 2010)
            {
                TimeSpan ts = (DateTime) localValue - SecondsOffset;

                // The cast drops fractional seconds.
                uint secondsValue = (uint) ts.TotalSeconds;

                Byte[] dateValue = BitConverter.GetBytes(secondsValue);

                Array.Copy(dateValue, 0, value, ma.Offset, 4);
            }
            else
            {
                value[ma.Offset] = 0xFF;
                value[ma.Offset + 1] = 0xFF;
                value[ma.Offset + 2] = 0xFF;
                value[ma.Offset + 3] = 0xFF;
            }
        }

        private void ProcessPropertyToBytes_Enum(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);

                // This unboxing cast requires the enum's underlying type to be Byte.
                Byte localValue = (Byte) property.GetValue(this, null);

                if (ma.Mode == MappingAttribute.MappingMode.BitWiseA)
                {
                    // Clears the bit at index ma.Length, then sets it only when the value equals
                    // ValueThatIsRepresentedBy1; any other value leaves it 0. With Length 2 the
                    // mask is 0x04, and the other bits of the byte are kept.
                    value[ma.Offset] &= (Byte) ~(1 << ma.Length);

                    if (localValue == ma.ValueThatIsRepresentedBy1)
                    {
                        value[ma.Offset] |= (Byte) (1 << ma.Length);
                    }
                }
                else
                {
                    // Outside BitWiseA the enum's numeric value fills the whole byte.
                    value[ma.Offset] = localValue;
                }
            }
        }

        private void ProcessPropertyToBytes_IManualSerialization(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                IManualSerialization serializer = (IManualSerialization) property.GetValue(this, null);

                if (serializer == null)
                {
                    // A null member is replaced by a fresh instance built with the (units, it)
                    // constructor. Here that instance only produces bytes and is not assigned back
                    // to the property, unlike the reading path.
                    serializer = (IManualSerialization) Activator.CreateInstance(property.PropertyType, units, it);
                }

                IManualSerialization localValue = serializer;

                // The member reports its own size, so the bounds check uses GetByteLength rather
                // than ma.Length.
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, localValue.GetByteLength());
                localValue.ToBytes(ref value, ma.Offset);
            }
        }

        private void ProcessPropertyToBytes_TimeSpan(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);

                TimeSpan localValue = (TimeSpan) property.GetValue(this, null);
                // Stored as one byte counting 15-minute steps biased by 60: 90 minutes gives 6 +
                // 60 = 66, and -60 minutes gives 56. The decimal-to-byte cast truncates toward
                // zero and throws OverflowException outside 0..255, so the usable range is roughly
                // -15 hours to 48 hours 45 minutes.
                Decimal val = (Decimal) localValue.TotalMinutes;
                val /= (Decimal)15.0;
                val += 60;
                value[ma.Offset] = (Byte) val;
            }
        }

        private void ProcessPropertyToBytes_UInt16(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 2);

                var localValue = (UInt16) property.GetValue(this, null);
                // BitConverter uses the host's byte order, which matches
                // ProcessProperty_FromBytes_UInt16.
                Array.Copy(BitConverter.GetBytes(localValue), 0, value, ma.Offset, 2);
            }
        }

        private void ProcessPropertyToBytes_UInt32(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);

                UInt32 localValue = (UInt32) property.GetValue(this, null);
                Array.Copy(BitConverter.GetBytes(localValue), 0, value, ma.Offset, 4);
            }
        }

        private void ProcessPropertyToBytes_Version(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                // Writes four components, one byte each, in Major, Minor, Build, Revision order;
                // Version(1,2,3,4) becomes 01 02 03 04.
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);

                Version localValue = (Version) property.GetValue(this, null);

                value[ma.Offset] = (Byte) localValue.Major;
                value[ma.Offset + 1] = (Byte) localValue.Minor;
                value[ma.Offset + 2] = (Byte) localValue.Build;
                value[ma.Offset + 3] = (Byte) localValue.Revision;
            }
        }

        /// <summary>
        /// Copies at most ma.Length bytes. A null array leaves the field as it is.
        /// </summary>
        private void ProcessPropertyToBytes_ByteArray(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                // The bounds check uses the full ma.Length even when the source array is shorter.
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, ma.Length);

                var localValue = (Byte[]) property.GetValue(this, null);
                if (localValue != null)
                    Array.Copy(localValue, 0, value, ma.Offset, Math.Min(localValue.Length, ma.Length));
            }
        }

        private void ProcessPropertyToBytes_string(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, ma.Length);

                String localValue = (String) property.GetValue(this, null);

                // Null or empty strings write nothing and leave the zeroed field. The string
                // reader trims NULs, so such a field reads back as an empty string.
                if (!String.IsNullOrEmpty(localValue))
                {
                    Byte[] localArray = Encoding.UTF8.GetBytes(localValue);

                    Int32 stringLength = localArray.Length;

                    //copy as much info we can into the array
                    if (stringLength > ma.Length)
                    {
                        // Truncation counts UTF-8 bytes, not characters. Bytes after the copied
                        // text stay 0, and the reader's NUL trim removes them.
                        stringLength = ma.Length;
                    }
                    Array.Copy(localArray, 0, value, ma.Offset, stringLength);
                }
            }
        }

        private void ProcessProperty_FromBytes_Boolean(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);

                Byte localValue = value[ma.Offset];

                // With BitWiseA only bit ma.Length is tested: Length 3 masks 0x08, so 0x0A reads
                // true and 0x02 false. Otherwise any nonzero byte reads true.
                if (ma.Mode == MappingAttribute.MappingMode.BitWiseA)
                {
                    Byte mask = (Byte) (1 << ma.Length);
                    localValue &= mask;
                }

                if (localValue == 0)
                {
                    property.SetValue(this, false, null);
                }
                else
                {
                    property.SetValue(this, true, null);
                }
            }
        }

        private void ProcessProperty_FromBytes_Byte(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);

                property.SetValue(this, value[ma.Offset], null);
            }
        }

        private void ProcessProperty_FromBytes_DateTime(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                // Other modes leave the property unchanged.
                switch (ma.Mode)
                {
                    case MappingAttribute.MappingMode.DateOnly:
                        ProcessProperty_FromBytes_DateTime_DateOnly(property, configPacket, value, units, it, ma);
                        break;
                    case MappingAttribute.MappingMode.DateFormatNumberOfSeconds:
                        ProcessProperty_FromBytes_DateTime_DateFormatNumberOfSeconds(property, configPacket, value, units, it, ma);
                        break;
                    case MappingAttribute.MappingMode.DateFormatShortArm:
                        ProcessProperty_FromBytes_DateTime_DateFormatShortArm(property, configPacket, value, units, it, ma);
                        break;
                }
            }
        }

        /// <summary>
        /// DebuggerNonUserCode makes the debugger treat this method as non-user code. With Just My
        /// Code on, the exceptions caught here for invalid dates do not stop in it.
        /// </summary>
        [DebuggerNonUserCode]
        private void ProcessProperty_FromBytes_DateTime_DateOnly(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it, MappingAttribute ma)
        {
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 3);

            DateTime? testTime = null;

            try
            {
                // Bytes are month, day, year since 2000, mirroring the writer. If FromBCD or the
                // DateTime constructor throws, the property becomes null unless Failure is
                // ThrowException.
                int year = 2000 + value[ma.Offset + 2].FromBCD();
                int month = value[ma.Offset].FromBCD();
                int day = value[ma.Offset + 1].FromBCD();

                testTime = new DateTime(year, month, day);
            }
            catch
            {
                if (ma.Failure == MappingAttribute.FailureMode.ThrowException)
                {
                    throw;
                }
            }

            property.SetValue(this, (DateTime?)testTime, null);
        }

        [DebuggerNonUserCode]
        private void ProcessProperty_FromBytes_DateTime_DateFormatShortArm(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it, MappingAttribute ma)
        {
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 6);

            // Six 0xFF bytes are the writer's marker for a null date, and they are checked before
            // any BCD decoding.
            if ((value[ma.Offset] == 0xff) &&
                (value[ma.Offset + 1] == 0xff) &&
                (value[ma.Offset + 2] == 0xff) &&
                (value[ma.Offset + 3] == 0xff) &&
                (value[ma.Offset + 4] == 0xff) &&
                (value[ma.Offset + 5] == 0xff))
            {
                property.SetValue(this, null, null);

                return;
            }


            DateTime? testTime = null;

            try
            {
                int year = 2000 + value[ma.Offset + 2].FromBCD();
                int month = value[ma.Offset].FromBCD();
                int day = value[ma.Offset + 1].FromBCD();

                int hour = value[ma.Offset + 3].FromBCD();
                int minute = value[ma.Offset + 4].FromBCD();
                int second = value[ma.Offset + 5].FromBCD();

                testTime = new DateTime(year, month, day, hour, minute, second);
            }
            catch
            {
                // The log shows the raw bytes in decimal, not BCD-decoded, in day/month/20year
                // hour:minute:second order.
                LogManager.ErrorLogger?.Error("Unable to map the following value to " + property.Name + " " +
                                     value[ma.Offset + 1] + "/" + value[ma.Offset] + "/20" + value[ma.Offset + 2] + " " +
                                     value[ma.Offset + 3] + ":" + value[ma.Offset + 4] + ":" + value[ma.Offset + 5], "ProcessProperty_FromBytes_DateTime_DateFormatShortArm");

                // Unless Failure is ThrowException, the property ends up null after the log.
                if (ma.Failure == MappingAttribute.FailureMode.ThrowException)
                {
                    throw;
                }
            }

            property.SetValue(this, (DateTime?)testTime, null);
        }

        private void ProcessProperty_FromBytes_DateTime_DateFormatNumberOfSeconds(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it, MappingAttribute ma)
        {
            VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);

            // Four 0xFF bytes are the writer's marker for null or pre-2011 dates.
            if ((value[ma.Offset] == 0xff) &&
                (value[ma.Offset + 1] == 0xff) &&
                (value[ma.Offset + 2] == 0xff) &&
                (value[ma.Offset + 3] == 0xff))
            {
                property.SetValue(this, null, null);
                return;
            }

            DateTime? testTime = null;

            try
            {
                // Reads the UInt32 in host byte order and adds it to SecondsOffset as seconds, so
                // 189,302,400 gives 2011-01-01.
                var seconds = BitConverter.ToUInt32(value, ma.Offset);
                testTime = SecondsOffset + TimeSpan.FromSeconds(seconds);
            }
            catch
            {
                if (ma.Failure == MappingAttribute.FailureMode.ThrowException)
                {
                    throw;
                }
            }

            property.SetValue(this, (DateTime?)testTime, null);
        }

        /// <summary>
        /// Internal, unlike the other handlers. It writes through configPacket, which MapFromArray
        /// passes as this.
        /// </summary>
        internal void ProcessProperty_FromBytes_Enum(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);

                Byte localValue = value[ma.Offset];

                if (ma.Mode == MappingAttribute.MappingMode.BitWiseA)
                {
                    // Extracts bit ma.Length as 0 or 1: with Length 3, the byte 0x0A gives 1 and
                    // maps to ValueThatIsRepresentedBy1, while 0 maps to
                    // ValueThatIsRepresentedBy0.
                    localValue = (Byte) ((value[ma.Offset] & (1 << ma.Length)) >> ma.Length);
                    property.SetValue(
                        configPacket,
                        localValue == 1 ? Enum.ToObject(property.PropertyType, ma.ValueThatIsRepresentedBy1) : Enum.ToObject(property.PropertyType, ma.ValueThatIsRepresentedBy0),
                        null);
                }
                else if (property.PropertyType.IsDefined(localValue))
                {
                    // Bytes that pass the IsDefined check are converted directly to the property's
                    // enum type.
                    property.SetValue(configPacket, Enum.ToObject(property.PropertyType, localValue), null);
                }
                else
                {
                    // Any other byte is logged as two hex digits, and the property falls back to
                    // the enum's 0 value, whether or not 0 is a named member.
                    LogManager.ErrorLogger?.Error("Unable to map " + localValue.ToString("X2") + " to an enum of type " + property.PropertyType, "ProcessProperty_FromBytes_Enum");
                    property.SetValue(configPacket, Enum.ToObject(property.PropertyType, 0), null);
                }
            }
        }

        private void ProcessProperty_FromBytes_IManualSerialization(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                IManualSerialization serializer = (IManualSerialization) property.GetValue(this, null);

                if (serializer == null)
                {
                    // Reuses the existing member if there is one, otherwise creates one with the
                    // (units, it) constructor. It then fills the member from the array and assigns
                    // it back, so a newly created instance is kept on the packet.
                    serializer = (IManualSerialization) Activator.CreateInstance(property.PropertyType, units, it);
                }

                IManualSerialization localValue = serializer;

                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, localValue.GetByteLength());
                localValue.FromBytes(value, ma.Offset);
                property.SetValue(this, localValue, null);
            }
        }

        private void ProcessProperty_FromBytes_TimeSpan(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 1);

                // Inverse of the TimeSpan writer: (byte - 60) * 15 minutes, so 66 gives 90 minutes
                // and 0 gives -15 hours.
                property.SetValue(this, TimeSpan.FromMinutes((value[ma.Offset] - 60) * 15), null);
            }
        }

        private void ProcessProperty_FromBytes_UInt16(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 2);

                // Reads in the host's byte order, matching the writer.
                property.SetValue(this, BitConverter.ToUInt16(value, ma.Offset), null);
            }
        }

        private void ProcessProperty_FromBytes_UInt32(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);

                property.SetValue(this, BitConverter.ToUInt32(value, ma.Offset), null);
            }
        }

        private void ProcessProperty_FromBytes_Version(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, 4);

                // Each byte becomes one Version component, so every component read back is between
                // 0 and 255.
                property.SetValue(this, new Version(value[ma.Offset], value[ma.Offset + 1], value[ma.Offset + 2], value[ma.Offset + 3]), null);
            }
        }

        private void ProcessProperty_FromBytes_string(PropertyInfo property, Object configPacket, Byte[] value, TCLoggerTemperatureUnits units, ThermoCoupleInputType it)
        {
            MappingAttribute ma = GetMappingAttribute(property);

            if (ma != null)
            {
                VerifyByteArrayIsLargeEnough(value.Length, ma.Offset, ma.Length);

                // Decodes exactly ma.Length bytes as UTF-8 and trims NUL characters from both
                // ends, removing the zero padding the writer leaves after short strings.
                property.SetValue(this, Encoding.UTF8.GetString(value, ma.Offset, ma.Length).Trim(new char[] {'\0'}), null);
            }
        }
    }
}
