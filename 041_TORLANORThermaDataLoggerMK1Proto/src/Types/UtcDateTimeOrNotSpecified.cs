/*
 * Holds a date-time together with a state that says whether it is valid, and reports Value with
 * its Kind set to Utc.
 */
using System;
using System.ComponentModel;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class UtcDateTimeOrNotSpecified
	{
		private DateTime _value;

		/// <summary>
		/// Builds a new instance on each call, so changing one result does not affect others.
		/// </summary>
		public static UtcDateTimeOrNotSpecified NotSpecified
		{
			get
			{
				var rv = new UtcDateTimeOrNotSpecified();
				rv.State = DateTimeOrNotSpecifiedState.RepresentsInvalidValue;
				rv.Value = DateTime.MinValue;
				return rv;
			}
		}

		/// <summary>
		/// A new instance starts out invalid, with DateTime.MinValue as its value.
		/// </summary>
		public UtcDateTimeOrNotSpecified()
		{
			Value = DateTime.MinValue;
			State = DateTimeOrNotSpecifiedState.RepresentsInvalidValue;
		}

		public DateTime Value
		{
			get
			{
				// Only relabels the kind; no time-zone conversion is done.
				return DateTime.SpecifyKind(this._value, DateTimeKind.Utc);
			}
			set
			{
				this._value = value;
			}
		}

		public DateTimeOrNotSpecifiedState State { get; set; }

		public static UtcDateTimeOrNotSpecified UtcNow
		{
			get
			{
				var rv = new UtcDateTimeOrNotSpecified();
				rv.State = DateTimeOrNotSpecifiedState.ValidDateTime;
				rv.Value = DateTime.UtcNow;
				return rv;
			}
		}

		public override string ToString()
		{
			// Any state other than the two handled cases, such as Unknown, shows as "Unknown".
			// Valid values use the current culture's long date and time formats.
			switch (State)
			{
				default:
					return "Unknown";
				case DateTimeOrNotSpecifiedState.ValidDateTime:
					return this.Value.ToLongDateString() + " " + this.Value.ToLongTimeString() + " UTC";
				case DateTimeOrNotSpecifiedState.RepresentsInvalidValue:
					return "Represents Invalid Value";
			}
		}
	}
}
