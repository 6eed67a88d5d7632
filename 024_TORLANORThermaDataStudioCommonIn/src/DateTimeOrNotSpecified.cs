/*
 * Pairs a DateTime with a state that says whether it holds a real time, and offers two ready-made
 * instances.
 */
using System;

namespace TORLANOR.ThermaDataStudio.CommonInterfaces2
{
    public class DateTimeOrNotSpecified
    {
        public DateTime Value { get; set; }

        public DateTimeOrNotSpecifiedState State { get; set; }

        public static DateTimeOrNotSpecified NotSpecified
        {
            get
            {
                // Builds a new object on every read because the class is mutable, so changing one
                // result never alters another; the value is DateTime.MinValue with the
                // invalid-value state.
                return new DateTimeOrNotSpecified() { State = DateTimeOrNotSpecifiedState.RepresentsInvalidValue, Value = DateTime.MinValue };
            }
        }

        public static DateTimeOrNotSpecified UtcNow
        {
            get
            {
                return new DateTimeOrNotSpecified() { State = DateTimeOrNotSpecifiedState.ValidDateTime, Value = DateTime.UtcNow };
            }
        }
    }

}
