/*
 * Converts between plain DateTime values, the nullable form and the two "date or not specified"
 * wrappers. One wrapper belongs to the common interfaces and the other to the logger protocol. The
 * alias picks the common-interfaces state enum, so the protocol enum must be written out in full.
 */
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataLoggerMK1.Protocol.Types;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;
using DateTimeOrNotSpecifiedState = TORLANOR.ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecifiedState;

namespace TORLANOR.ThermaDataLite
{
    public static class DateTimeExtensionsMethods
    {
        public static DateTimeOrNotSpecified ToDateTimeOrNotSpecified(this DateTime value)
        {
            return new DateTimeOrNotSpecified
            {
                State = DateTimeOrNotSpecifiedState.Set,
                Value = value
            };
        }

        public static DateTime? ToNullableDateTime(this DateTimeOrNotSpecified value)
        {
            // Any state other than Set gives null, so an unrecognised state reads the same as
            // NotSpecified.
            if (value.State == DateTimeOrNotSpecifiedState.Set)
            {
                return value.Value;
            }
            else 
            {
                return null;
            }

        }

        public static UtcDateTimeOrNotSpecified ToUTC(this DateTimeOrNotSpecified value)
        {
            if (value.State == DateTimeOrNotSpecifiedState.NotSpecified)
            {
                return UtcDateTimeOrNotSpecified.NotSpecified;
            }
            else if (value.State == DateTimeOrNotSpecifiedState.Set)
            {
                // The local value is turned into the protocol form by subtracting
                // TimeZoneHelper.Current. For example, a one-hour value turns 12:00 into 11:00.
                return new UtcDateTimeOrNotSpecified
                {
                    State = TORLANOR.ThermaDataLoggerMK1.Protocol.Types.DateTimeOrNotSpecifiedState.Set,
                    Value = value.Value - TimeZoneHelper.Current
                };
            }
            else
            {
                // Any state other than NotSpecified or Set is also sent as not specified.
                return UtcDateTimeOrNotSpecified.NotSpecified;
            }
        }

    }
}
