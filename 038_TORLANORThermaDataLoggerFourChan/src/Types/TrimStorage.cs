using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class TrimStorage : IEquatable<TrimStorage>
	{
		/// <summary>
		/// Leaves Reading at 0.
		/// </summary>
		[Obsolete("Better constructors are available")]
		public TrimStorage()
		{
		}

		public TrimStorage(byte[] value, int offset)
		{
			if (value == null)
			{
				throw new ArgumentNullException(nameof(value));
			}

			// One byte holds tenths of a degree offset by 4. Example: 45 gives 4.5 - 4 = 0.5, so
			// the range is -4.0 to 21.5.
			decimal calculatedValue = value[offset];
			calculatedValue /= 10;
			calculatedValue -= 4;
			Reading = calculatedValue;
		}

		public TrimStorage(decimal value)
		{
			Reading = value;
		}

		public static TrimStorage Zero => new TrimStorage(decimal.Zero);

		public decimal Reading { get; set; }

		/// <summary>
		/// The inverse of the byte constructor. Example: 0.5 gives (4.5 × 10) = 45, and the byte
		/// cast truncates.
		/// </summary>
		public byte[] GetBytes()
		{
			var returning = new byte[1];
			decimal preCalculated = Reading;
			preCalculated += 4;
			preCalculated *= 10;
			returning[0] = (byte)preCalculated;
			return returning;
		}
		
/// <summary>
/// returns the full value
/// </summary>
public override string ToString()
{
	var returnString = new StringBuilder();

	// reading.tostring on the serial port can get confusing because of the thousands seperator losing fidelity.
	returnString.Append(Reading.ToString("###0.0", CultureInfo.InvariantCulture));
	returnString.Append("°C");
	return returnString.ToString();
}

/// <summary>
///     ReadingOfRecord this wants to get back to me as a celsius reading, so do that conversion
/// </summary>
public decimal ToDegreesCForStudio()
{
return Reading;
}

public override bool Equals(object obj)
{
return Equals(obj as TrimStorage);
}

public bool Equals(TrimStorage other)
{
// Trims within 0.01 of each other count as equal.
return other != null && Math.Abs(Reading - other.Reading) < 0.01m;
}

public override int GetHashCode()
{
return unchecked(1869926671 * -1521134295) + Reading.GetHashCode();
}

public static bool operator ==(TrimStorage left, TrimStorage right)
{
// EqualityComparer handles null on either side before calling Equals.
return EqualityComparer<TrimStorage>.Default.Equals(left, right);
}

public static bool operator !=(TrimStorage left, TrimStorage right)
{
return !(left == right);
}
}
}
