using System;

namespace TORLANOR.ThermaDataLoggerMK1.Protocol.Types
{
    /// <summary>
    /// Represents an TORLANOR Product Reference.  Codes are six numbers, shown as two groups of three separated by a hyphen.
    /// </summary>
    public class TORLANORProductCode : IComparable, IComparable<TORLANORProductCode>, IEquatable<TORLANORProductCode>
    {
        private string _code;

        /// <summary>
        /// Construct an TORLANOR Product Code from a string
        /// </summary>
        /// <param name="code">The TORLANOR Product Code</param>
        public TORLANORProductCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                throw new ArgumentNullException(nameof(code));
            }

            // Hyphens are stripped anywhere in the string, so "123-456", "12-3456" and "123456"
            // all give the same code.
            var trimmed = code.Replace("-", "");
            // A "THS" prefix is dropped before the length check, so "THS123-456" is accepted and
            // stored as "123456".
            if (trimmed.StartsWith("THS"))
            {
                trimmed = trimmed.Replace("THS", "");
            }
            // After stripping, exactly six characters must remain; an empty or null string is
            // rejected earlier with ArgumentNullException.
            if (trimmed.Length != 6)
            {
                throw new ArgumentOutOfRangeException(nameof(code), "TORLANOR Product Codes are 6 digits in length");
            }
            for (var i = 0; i < 6; i++)
            {
                // char.IsDigit also accepts non-ASCII Unicode digits, so this checks for decimal
                // digits in general, not only 0 to 9.
                if (!char.IsDigit(trimmed[i]))
                {
                    throw new ArgumentOutOfRangeException(nameof(code), "TORLANOR Product Codes only consists of numbers (0,1,2,3,4,5,6,7,8,9)");
                }
            }
            _code = trimmed;
        }

        /// <summary>
        /// Construct an TORLANOR Product Code from a large array of bytes.  This requires an offset 
        /// as to where the product code starts.
        /// </summary>
        /// <param name="source">The source array</param>
        /// <param name="offset">The where the product code begins in the array</param>
        public TORLANORProductCode(byte[] source, int offset)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (source.Length < 6)
            {
                throw new ArgumentOutOfRangeException(nameof(source), "Must be at least 6 bytes in length");
            }

            // The bytes must hold six characters starting at offset, for example offset 10 needs a
            // length of at least 16.
            if (source.Length < (6 + offset))
            {
                throw new ArgumentOutOfRangeException(nameof(source), "Must be at least 6 bytes in past the offset passed in");
            }

            for (var i = 0; i < 6; i++)
            {
                // Each byte is taken as a single character code, so only bytes that map to digit
                // characters pass.
                if (!char.IsDigit((char)source[offset + i]))
                {
                    throw new ArgumentException(nameof(source), "Byte at digit " + i + " in the product code isn't a valid value");
                }
            }

            var halls = new System.Text.StringBuilder();
            halls.Append((char)source[offset]);
            halls.Append((char)source[offset + 1]);
            halls.Append((char)source[offset + 2]);
            halls.Append((char)source[offset + 3]);
            halls.Append((char)source[offset + 4]);
            halls.Append((char)source[offset + 5]);
            _code = halls.ToString();
        }

        /// <summary>
        /// The 6 digit product code
        /// </summary>
        public string Code
        {
            get => _code;
            // Unlike the constructor, the setter does not strip a "THS" prefix, so "THS123456" is
            // rejected here.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException(nameof(value));
                }

                var trimmed = value.Replace("-", "");
                if (trimmed.Length != 6)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "TORLANOR Product Codes are 6 digits in length");
                }
                for (var i = 0; i < 6; i++)
                {
                    if (!char.IsDigit(trimmed[i]))
                    {
                        throw new ArgumentOutOfRangeException(nameof(value), "TORLANOR Product Codes only consists of numbers");
                    }
                }
                _code = trimmed;
            }
        }

        #region Operators
        /// <summary>
        /// Test for equality
        /// </summary>
        /// <param name="p1">The first object</param>
        /// <param name="p2">The second object</param>
        /// <returns>True if they're the same</returns>
        public static bool operator ==(TORLANORProductCode p1, TORLANORProductCode p2)
        {
            // The casts to object keep these null tests from calling this operator again and
            // recursing.
            if ((object)p1 == null && (object)p2 == null) return true;
            if ((object)p1 == null) return false;
            return p1.Equals(p2);
        }

        /// <summary>
        /// Inequality test
        /// </summary>
        /// <param name="p1">The first object</param>
        /// <param name="p2">The second object</param>
        /// <returns>True if they're not the same</returns>
        public static bool operator !=(TORLANORProductCode p1, TORLANORProductCode p2)
        {
            // With no casts these null tests are resolved as reference comparisons, because the ==
            // overload takes two TORLANORProductCode operands.
            if (null == p1 && null == p2)
            {
                return false;
            }

            if (null == p1)
            {
                return true;
            }

            return !p1.Equals(p2);
        }

        /// <summary>
        /// Greater than test
        /// </summary>
        /// <param name="operand1">The first object</param>
        /// <param name="operand2">The seoncd object</param>
        /// <returns>True if the first object is greather than the second object, false otherwse</returns>
        public static bool operator >(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            // Comparing an operand with null here uses the overloaded ==, which returns true only
            // when the operand is null.
            if (operand1 == null)
            {
                throw new ArgumentNullException(nameof(operand1));
            }

            if (operand2 == null)
            {
                throw new ArgumentNullException(nameof(operand2));
            }

            // string.Compare with Ordinal is only guaranteed to return a sign, so only the sign is
            // tested.
            return operand1.CompareTo(operand2) > 0;
        }

        /// <summary>
        /// Less than test
        /// </summary>
        /// <param name="operand1">The first object</param>
        /// <param name="operand2">The seoncd object</param>
        /// <returns>True if the first object is less than the second object, false otherwse</returns>
        public static bool operator <(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            if (operand1 == null)
            {
                throw new ArgumentNullException(nameof(operand1));
            }

            if (operand2 == null)
            {
                throw new ArgumentNullException(nameof(operand2));
            }

            return operand1.CompareTo(operand2) < 0;
        }

        /// <summary>
        /// Greater than or equal test
        /// </summary>
        /// <param name="operand1">The first object</param>
        /// <param name="operand2">The seoncd object</param>
        /// <returns>True if the first object is greather than or equal to the second object, false otherwse</returns>
        public static bool operator >=(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            if (operand1 == null)
            {
                throw new ArgumentNullException(nameof(operand1));
            }

            if (operand2 == null)
            {
                throw new ArgumentNullException(nameof(operand2));
            }

            return operand1.CompareTo(operand2) >= 0;
        }

        /// <summary>
        /// Less than or equal test
        /// </summary>
        /// <param name="operand1">The first object</param>
        /// <param name="operand2">The seoncd object</param>
        /// <returns>True if the first object is less than equal to the second object, false otherwse</returns>
        public static bool operator <=(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            if (operand1 == null)
            {
                throw new ArgumentNullException(nameof(operand1));
            }

            if (operand2 == null)
            {
                throw new ArgumentNullException(nameof(operand2));
            }

            return operand1.CompareTo(operand2) <= 0;
        }
        #endregion

        #region Object Overrides
        /// <summary>
        /// Compares this object with another to this, equlaity comparison
        /// </summary>
        /// <param name="obj">The object to compare to</param>
        /// <returns>True if the two are the same</returns>
        public override bool Equals(object obj)
        {
            // A subclass instance is never equal to a base instance, because the runtime types
            // must match.
            if (obj == null || !GetType().Equals(obj.GetType()))
            {
                return false;
            }

            if (!(obj is TORLANORProductCode other))
            {
                return false;
            }

            // Codes that are equal share the same digit string, so they also share the same hash.
            return _code.Equals(other._code);
        }

        /// <summary>
        /// Returns the hash code of this object
        /// </summary>
        /// <returns>A number representing the hash code</returns>
        public override int GetHashCode()
        {
            return _code.GetHashCode();
        }

        /// <summary>
        /// Comparision method with another object
        /// </summary>
        /// <param name="obj">The other object</param>
        /// <returns>An integer indicating the sort order of the other object</returns>
        public int CompareTo(object obj)
        {
            // Any other object type, including null, sorts as -1.
            if (obj is TORLANORProductCode other)
            {
                return CompareTo(other);
            }

            // wrong object type, so probably isn't what we're looking for
            return -1;
        }

        /// <summary>
        /// Returns the string representation of this object.  This is the six digit TORLANOR Product Code
        /// with a hypen separating the first three digits from the second three digits
        /// </summary>
        /// <returns>The string representation of this object</returns>
        public override string ToString()
        {
            // Needs the stored code to be six characters; "123456" is shown as "123-456".
            return _code.Substring(0, 3) + "-" + _code.Substring(3, 3);
        }
        #endregion

        #region Comparision
        /// <summary>
        /// Performs a sort order comparision with another TORLANOR Product Code
        /// </summary>
        /// <param name="other">The other TORLANOR Product Code</param>
        /// <returns>An integer showing the sort order with the other TORLANOR Product Code</returns>
        public int CompareTo(TORLANORProductCode other)
        {
            // Ordinal comparison of equal-length digit strings sorts in the same order as the
            // numbers do.
            return string.Compare(_code, other._code, StringComparison.Ordinal);
        }
        #endregion

        #region Equality
        /// <summary>
        /// Compares this object with another to determine if they're the same
        /// </summary>
        /// <param name="other">The other object</param>
        /// <returns>True if the two are equal, otherwise false</returns>
        public bool Equals(TORLANORProductCode other)
        {
            // Both stored codes are normalised six-digit strings, so an ordinal match is an exact
            // match.
            if (other == null) return false;
            return string.CompareOrdinal(this._code, other._code) == 0;
        }

        #endregion
    }
}
