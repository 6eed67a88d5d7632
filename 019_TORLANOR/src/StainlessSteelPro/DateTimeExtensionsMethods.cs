/*
 * Converts between the screen's DateTimeOrNotSpecified, nullable DateTime and the logger
 * protocol's UTC form. Two enums share the name DateTimeOrNotSpecifiedState. The using alias binds
 * the short name to the CommonInterfaces2 one, so the protocol enum must be written out in full.
 */
using System;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types;
using TORLANOR.ThermaDataLoggerMK1.Protocol;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using DateTimeOrNotSpecifiedState = TORLANOR.ThermaDataStudio.CommonInterfaces2.DateTimeOrNotSpecifiedState;

namespace TORLANOR.StainlessSteelPro
{
    public static class DateTimeExtensionsMethods
    {
        public static DateTimeOrNotSpecified ToDateTimeOrNotSpecified(this DateTime value)
        {
            return new DateTimeOrNotSpecified {
                State = DateTimeOrNotSpecifiedState.Specified,
                Value = value
            } ;
        }
        
        /// <summary>
        /// A NotSpecified input yields null, whatever Value holds.
        /// </summary>
        public static DateTime? ToNullableDateTime(this DateTimeOrNotSpecified value)
        {
            if (value.State == DateTimeOrNotSpecifiedState.Specified)
            {
                return value.Value;
            }
            return null;
        }
        
        /// <summary>
        /// Any state other than Specified comes back as NotSpecified. Only a specified time is
        /// shifted, by subtracting TimeZoneHelper.Current.
        /// </summary>
        public static UtcDateTimeOrNotSpecified ToUTC(this DateTimeOrNotSpecified value)
        {
            if (value.State == DateTimeOrNotSpecifiedState.NotSpecified)
                return UtcDateTimeOrNotSpecified.NotSpecified;

            if (value.State == DateTimeOrNotSpecifiedState.Specified)
                return new UtcDateTimeOrNotSpecified()
                {
                    State = TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types.DateTimeOrNotSpecifiedState.Specified,
                    Value = value.Value - TimeZoneHelper.Current
                };

            return UtcDateTimeOrNotSpecified.NotSpecified;
        }
    }
}
