/*
 * Wraps a DateTime with a state that says whether it holds a real UTC time, holds no value, or is
 * unknown. New instances and NotSpecified both start as RepresentsInvalidValue with
 * DateTime.MinValue. NotSpecified builds a fresh object on each access.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class UtcDateTimeOrNotSpecified
    {
		private DateTime _value;

		public static UtcDateTimeOrNotSpecified NotSpecified
		{
			get
			{
				var t = new UtcDateTimeOrNotSpecified();
				t.State = DateTimeOrNotSpecifiedState.RepresentsInvalidValue;
				t.Value = DateTime.MinValue;
				return t;
			}
		}

		public UtcDateTimeOrNotSpecified()
		{
			Value = DateTime.MinValue;
			State = DateTimeOrNotSpecifiedState.RepresentsInvalidValue;
		}

		public DateTime Value
        {
            get
            {
                // Only relabels Kind as Utc and does no time-zone conversion, so a local value
                // stored here is read back unchanged but marked UTC.
                return DateTime.SpecifyKind(_value, DateTimeKind.Utc);
            }

			set
			{
				_value = value;
			}
        }
        public DateTimeOrNotSpecifiedState State { get; set; }

		public static UtcDateTimeOrNotSpecified UtcNow
		{
			get
			{
				return new UtcDateTimeOrNotSpecified()
				{
					State = DateTimeOrNotSpecifiedState.ValidDateTime,
					Value = DateTime.UtcNow,
				};
			}
		}

		public override string ToString()
		{
			switch (State)
			{
				case DateTimeOrNotSpecifiedState.Unknown:
					return "Unknown";

				case DateTimeOrNotSpecifiedState.ValidDateTime:
					return Value.ToLongDateString() + " " + Value.ToLongTimeString() + " UTC";

				case DateTimeOrNotSpecifiedState.RepresentsInvalidValue:
					return "Represents Invalid Value";

				// Undefined enum values also print as Unknown.
				default:
					return "Unknown";
			}	
		}
	}
}
