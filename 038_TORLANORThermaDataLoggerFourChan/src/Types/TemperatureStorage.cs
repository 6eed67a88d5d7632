/*
 * Holds one temperature value from the logger's two-byte wire format: a decimal reading in Celsius
 * or Fahrenheit, plus an error flag and a no-reading flag. The byte constructor parses the bytes,
 * GetBytes rebuilds them, and TrimStorage offsets are added or subtracted through the operators.
 * Equality, ordering, hashing and the relational operators settle the flags first, then compare
 * readings after ConvertToC turns both into Celsius. Raising a flag replaces Reading with the
 * InvalidDecimal sentinel, so a flagged instance carries no usable reading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
    public class TemperatureStorage : IComparable<TemperatureStorage>, IComparer<TemperatureStorage>, IComparable, IComparer, IEqualityComparer<TemperatureStorage>
    {
        [Obsolete("Better constructors are available")]
        public TemperatureStorage()
        {
        }

        public static TemperatureStorage Add(TemperatureStorage t, TrimStorage b)
        {
            return t + b;
        }

        public static TemperatureStorage Subtract(TemperatureStorage t, TrimStorage b)
        {
            return t - b;
        }

        /// <summary>
        /// A trim is a difference, so for a Fahrenheit reading it is scaled by 1.8 with no 32
        /// offset: a trim of 2.0 on 70.0°F gives 73.6°F. A flagged input keeps its flag and units
        /// and ignores the trim.
        /// </summary>
        public static TemperatureStorage operator +(TemperatureStorage t, TrimStorage b)
        {
            if (b == null)
            {
                throw new ArgumentNullException(nameof(b));
            }
            if (t == null)
            {
                throw new ArgumentNullException(nameof(t));
            }
            if (t.IsError)
            {
                return new TemperatureStorage(t.Units, TemperatureStorageConstructorValue.Error);
            }
            if (t.IsNoValidReading)
            {
                return new TemperatureStorage(t.Units, TemperatureStorageConstructorValue.NoReading);
            }
            switch (t.Units)
            {
                case TemperatureReadingType.DegreesC:
                    return new TemperatureStorage(t.Units, t.Reading + b.Reading);
                case TemperatureReadingType.DegreesF:
                    {
                        decimal convertedReading = b.Reading * 1.8m;
                        return new TemperatureStorage(t.Units, t.Reading + convertedReading);
                    }
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Mirrors the + operator but subtracts the trim, so a trim of 1.0 takes 1.8 off a
        /// Fahrenheit reading.
        /// </summary>
        public static TemperatureStorage operator -(TemperatureStorage t, TrimStorage b)
        {
            if (b == null)
            {
                throw new ArgumentNullException(nameof(b));
            }
            if (t == null)
            {
                throw new ArgumentNullException(nameof(t));
            }
            if (t.IsError)
            {
                return new TemperatureStorage(t.Units, TemperatureStorageConstructorValue.Error);
            }
            if (t.IsNoValidReading)
            {
                return new TemperatureStorage(t.Units, TemperatureStorageConstructorValue.NoReading);
            }
            switch (t.Units)
            {
                case TemperatureReadingType.DegreesC:
                    return new TemperatureStorage(t.Units, t.Reading - b.Reading);
                case TemperatureReadingType.DegreesF:
                    {
                        decimal convertedReading = b.Reading * 1.8m;
                        return new TemperatureStorage(t.Units, t.Reading - convertedReading);
                    }
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Copies three bytes from the offset into a fresh array and parses it from index 0, so
        /// value must hold at least offset + 3 bytes or Array.Copy throws.
        /// </summary>
        internal static TemperatureStorage FromArray(byte[] value, int offset)
        {
            var tempArray = new byte[3];
            Array.Copy(value, offset, tempArray, 0, 3);
            return new TemperatureStorage(tempArray, 0);
        }
        
private bool isError;

private bool isNoValidReading;

public TemperatureStorage(byte[] value, int offset)
{
	if (value == null)
	{
		throw new ArgumentNullException("value");
	}
	if (value.Length < offset + 2)
	{
		throw new ArgumentException("this object needs a two byte value passed in", "value");
	}

	// Fixed marker pairs are checked before decoding: 255,255 is an error in Fahrenheit, 255,127
	// an error in Celsius, and 253,255 no reading in Fahrenheit. Each flag setter puts the
	// sentinel into Reading.
	if (value[offset] == 255 && value[offset + 1] == 255)
	{
		IsError = true;
		Units = TemperatureReadingType.DegreesF;
		return;
	}
	if (value[offset] == 255 && value[offset + 1] == 127)
	{
		IsError = true;
		Units = TemperatureReadingType.DegreesC;
		return;
	}
	if (value[offset] == 253 && value[offset + 1] == 255)
	{
		Units = TemperatureReadingType.DegreesF;
		IsNoValidReading = true;
		return;
	}

	byte[] inputByte = new byte[2];
	Array.Copy(value, offset, inputByte, 0, 2);
	// The bytes are read in BitConverter's byte order. The low 15 bits hold (reading + 500) × 10,
	// and the top bit picks the unit by its enum value.
	ushort t = BitConverter.ToUInt16(inputByte, 0);
	uint r = (uint)(t & 32767);
	uint flag2 = (uint)(t & 32768);
	IsError = false;

	// Example: 5100 in the low bits gives 510.0 - 500 = 10.0, so decoded readings run from -500.0
	// to 2776.7.
	decimal d = r;
	d /= 10;
	d -= 500;
	flag2 >>= 15;
	Units = (TemperatureReadingType)flag2;
	Reading = d;
}



public TemperatureStorage(TemperatureReadingType Units, decimal value)
{
	Reading = value;
	this.Units = Units;
	IsError = false;
}



/// <summary>
/// Starts Reading at the sentinel and then raises one flag. Unknown, or any unlisted value, throws
/// ArgumentOutOfRangeException, so every instance built here is flagged.
/// </summary>
public TemperatureStorage(TemperatureReadingType Units, TemperatureStorageConstructorValue value)
{
	Reading = InvalidDecimal;
	switch (value)
	{
		case TemperatureStorageConstructorValue.Error:
			IsError = true;
			break;

		case TemperatureStorageConstructorValue.NoReading:
			IsNoValidReading = true;
			break;

		default:
			throw new ArgumentOutOfRangeException("value");
	}
	this.Units = Units;
}



public bool IsNoValidReading
{
	get
	{
		return isNoValidReading;
	}
	// Setting this flag either way also clears the error flag. Clearing it turns a sentinel
	// reading back into 0.0.
	set
	{
		isError = false;
		isNoValidReading = value;
		if (value)
		{
			Reading = InvalidDecimal;
		}
		else if (Reading == InvalidDecimal)
		{
			Reading = 0.0m;
		}
	}
}



public bool IsError
{
	get
	{
		return isError;
	}
	// Unlike IsNoValidReading, this setter leaves the no-reading flag as it is. Clearing it resets
	// Reading to 0.0 only when Reading holds the sentinel.
	set
{
	isError = value;
	if (value)
	{
		Reading = InvalidDecimal;
	}
	else if (Reading == InvalidDecimal)
	{
		Reading = 0.0m;
	}
}



}

public decimal Reading
{
	get;
	set;
}



public TemperatureReadingType Units

{
	get;
	set;
}




/// <summary>
/// Builds a new Celsius error instance on each access.
/// </summary>
public static TemperatureStorage Error => new TemperatureStorage(TemperatureReadingType.DegreesC, TemperatureStorageConstructorValue.Error);

public static bool operator ==(TemperatureStorage a, TemperatureStorage b)
{
    if (ReferenceEquals(a, b))
    {
        return true;
    }
    if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
    {
        return false;
    }

    // Two errors are equal whatever their units, and so are two no-readings; a mismatch in either
    // flag makes the pair unequal. Only unflagged pairs reach the Celsius comparison, so 50.0°F
    // equals 10.0°C.
    if (a.IsError && b.IsError)
    {
        return true;
    }
    if (a.IsError ^ b.IsError)
    {
        return false;
    }

    if (a.IsNoValidReading && b.IsNoValidReading)
    {
        return true;
    }
    if (a.IsNoValidReading ^ b.IsNoValidReading)
    {
        return false;
    }

    return ConvertToC(a) == ConvertToC(b);
}

/// <summary>
///     ReadingOfRecord this wants to get back to me as a celsius reading, so do that conversion
/// </summary>
public decimal ToDegreesCForStudio()
{
if (IsError)
{
	return InvalidDecimal;
}
if (IsNoValidReading)
{
	return InvalidDecimal;
}

// Example: 212.0°F gives (212 - 32) / 1.8 = 100.0. A Units value outside these two cases gives
// 0.0.
switch (Units)
{
	case TemperatureReadingType.DegreesC:
		return Reading;

	case TemperatureReadingType.DegreesF:
		return (Reading - 32.0m) / 1.8m;

	default:
		return 0.0m;
}



}

/// <summary>
/// The result is false when exactly one side carries a given flag. The == null checks use this
/// class's == operator, which handles null before reading any flags.
/// </summary>
public static bool operator >(TemperatureStorage a, TemperatureStorage b)
{
if (ReferenceEquals(a, b))
{
	return false;
}
if (a == null)
{
	return false;
}
if (b == null)
{
	return false;
}

if (a.IsError ^ b.IsError)
{
	return false;
}
if (a.IsNoValidReading ^ b.IsNoValidReading)
{
	return false;
}

return (ConvertToC(a) > ConvertToC(b));
}

public static bool operator >=(TemperatureStorage a, TemperatureStorage b)
{
if (ReferenceEquals(a, b))
{
	return true;
}
if (a == null)
{
	return false;
}
if (b == null)
{
	return false;
}

if (a.IsError ^ b.IsError)
{
	return false;
}
if (a.IsNoValidReading ^ b.IsNoValidReading)
{
	return false;
}

return (ConvertToC(a) >= ConvertToC(b));
}

public static bool operator !=(TemperatureStorage a, TemperatureStorage b)
{
return !(a == b);
}

public static bool operator <(TemperatureStorage a, TemperatureStorage b)
{
if (ReferenceEquals(a, b))
{
	return false;
}
if (a == null)
{
	return false;
}
if (b == null)
{
	return false;
}

if (a.IsError ^ b.IsError)
{
	return false;
}

if (a.IsNoValidReading ^ b.IsNoValidReading)
{
	return false;
}

return (ConvertToC(a) < ConvertToC(b));
}

public static bool operator <=(TemperatureStorage a, TemperatureStorage b)
{
if (ReferenceEquals(a, b))
{
	return true;
}
if (a == null)
{
	return false;
}
if (b == null)
{
	return false;
}

if (a.IsError ^ b.IsError)
{
	return false;
}

if (a.IsNoValidReading ^ b.IsNoValidReading)
{
	return false;
}

return (ConvertToC(a) <= ConvertToC(b));
}

/// <summary>
/// Arguments that are not TemperatureStorage, including null, give -1 whatever their order.
/// </summary>
public int Compare(object x, object y)
{
var a = x as TemperatureStorage;
var b = y as TemperatureStorage;
if (a != null && b != null)
{
	return a.Compare(a, b);
}
return -1;
}

/// <summary>
/// Null sorts before any instance and two nulls compare equal. A non-null x against a null y
/// reaches the y check and throws.
/// </summary>
public int Compare(TemperatureStorage x, TemperatureStorage y)
{
if (x == null && y != null)
{
	return -1;
}
if (x == null && y == null)
{
	return 0;
}

if (x == null)
{
	throw new ArgumentNullException("x");
}
if (y == null)
{
	throw new ArgumentNullException("y");
}
return x.CompareTo(y);
}

public int CompareTo(object obj)
{
var compare = obj as TemperatureStorage;
if (compare == null)
{
	return -1;
}

return CompareTo(compare);
}

/// <summary>
/// Errors sort first, then no-readings, then readings by their Celsius value. For example, 50.0°F
/// and 10.0°C compare as 0, and a null other gives -1.
/// </summary>
public int CompareTo(TemperatureStorage other)
{
if (ReferenceEquals(this, other))
{
	return 0;
}
if (other == null)
{
	return -1;
}

if (IsError && other.IsError)
{
	return 0;
}
// When only one side is flagged, the flagged side sorts first.
if (IsError ^ other.IsError)
{
	return IsError ? -1 : 1;
}

if (IsNoValidReading && other.IsNoValidReading)
{
	return 0;
}
if (IsNoValidReading ^ other.IsNoValidReading)
{
	return IsNoValidReading ? -1 : 1;
}

return ConvertToC(this).CompareTo(ConvertToC(other));
}

public override bool Equals(object obj)
{
var other = obj as TemperatureStorage;
if (other != null)
{
	if (IsError && other.IsError)
	{
		return true;
	}
	if (IsError ^ other.IsError)
	{
		return false;
	}

	if (IsNoValidReading && other.IsNoValidReading)
	{
		return true;
	}
	if (IsNoValidReading ^ other.IsNoValidReading)
	{
		return false;
	}

	return ConvertToC(this).Equals(ConvertToC(other));
}
return false;
}

/// <summary>
/// A null x gives false even when y is also null.
/// </summary>
public bool Equals(TemperatureStorage x, TemperatureStorage y)
{
if (x == null && y != null)
{
	return false;
}
if (x == null)
{
	return false;
}
return x.Equals((object)y);
}

/// <summary>
/// An error writes the fixed marker pair for its unit. A no-reading starts from 0xFFFD, and an
/// ordinary reading starts from (Reading + 500) × 10, truncated. Example: 10.0 gives 5100, and
/// Fahrenheit then sets bit 15, giving 0x93EC.
/// </summary>
public byte[] GetBytes()
{
if (IsError)
{
	if (Units == TemperatureReadingType.DegreesF)
	{
		return new byte[] { 255, 255 };
	}
	return new byte[] { 255, 127 };
}

uint sint;
if (IsNoValidReading)
{
	sint = 0xFFFD;
}
else
{
	sint = (uint)((Reading + 500) * 10);
}

var t = (uint)Units;
t <<= 15;
t &= 32768U;

sint |= t;
// Only the first two bytes of the four-byte uint are kept, in BitConverter's byte order.
var finalSint = BitConverter.GetBytes(sint);
var returnbytes = new byte[2];
Array.Copy(finalSint, 0, returnbytes, 0, 2);
return returnbytes;
}

/// <summary>
/// Hashes the Celsius value, so readings that are equal across units hash alike, and every error
/// shares the sentinel's hash.
/// </summary>
public override int GetHashCode()
{
return ConvertToC(this).GetHashCode();
}

public int GetHashCode(TemperatureStorage obj)
{
if (ReferenceEquals(obj, null))
{
	throw new ArgumentNullException("obj");
}
return obj.GetHashCode();
}

public override string ToString()
{
var retString = new StringBuilder();
// A no-reading prints with no unit, while an error prints ERR followed by its unit, such as ERR°F.
if (IsNoValidReading)
{
	return "NO READING";
}

if (IsError)
{
	retString.Append("ERR");
}
else
{
	// reading.tostring on the serial port can get confusing because of the thousands seperator losing fidelity.
	retString.Append(Reading.ToString("###0.0", CultureInfo.InvariantCulture));
}

switch (Units)
{
	case TemperatureReadingType.DegreesC:
		retString.Append("°C");
		break;

	case TemperatureReadingType.DegreesF:
		retString.Append("°F");
		break;
}

return retString.ToString();
}

/// <summary>
/// Selects which flag the flagged constructor raises; that constructor rejects Unknown.
/// </summary>
public enum TemperatureStorageConstructorValue
{
	Unknown = 0,
	Error = 1,
	NoReading = 3
}

/// <summary>
/// Placed in Reading by the flag setters, and returned for errors by ConvertToC and for errors and
/// no-readings by ToDegreesCForStudio.
/// </summary>
private static readonly decimal InvalidDecimal = -5555.5m;

/// <summary>
/// Checks only the error flag; callers settle IsNoValidReading before they compare. Fahrenheit is
/// converted as (F - 32) / 1.8.
/// </summary>
private static decimal ConvertToC(TemperatureStorage a)
{
	if (a.IsError)
	{
		return InvalidDecimal;
	}

	if (a.Units == TemperatureReadingType.DegreesF)
	{
		return (a.Reading - 32.0m) / 1.8m;
	}

	return a.Reading;
}
}
}
