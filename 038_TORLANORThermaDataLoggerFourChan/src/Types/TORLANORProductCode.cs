/*
 * Holds a six-digit product code as a normalised digit string, built either from text or from six
 * raw bytes in a buffer. The text constructor strips dashes and a leading THS prefix. Equality,
 * hashing and ordering all work on that stored string. The relational operators throw on null
 * operands, while == and != treat two nulls as equal. ToString puts a dash back after the third
 * digit.
 */
using System;

namespace TORLANOR.ThermaDataLogger.FourChannel.Protocol.Types
{
    public class TORLANORProductCode : IComparable, IComparable<TORLANORProductCode>, IEquatable<TORLANORProductCode>
    {
        private string _code;

        public TORLANORProductCode(string code)
        {
            if (string.IsNullOrEmpty(code))
                throw new ArgumentNullException(nameof(code));
            
            // Example: "THS-123-456" loses its dashes to become "THS123456", and the prefix check
            // then strips THS to leave "123456", which passes the length and digit checks.
            var code_minusprefixsuffix = code.Replace("-", "");
            if (code_minusprefixsuffix.StartsWith("THS", StringComparison.OrdinalIgnoreCase))
            {
                code_minusprefixsuffix = code_minusprefixsuffix.Replace("THS", "");
            }
            
            // The length is checked after stripping, so dashes and the prefix do not count toward
            // the six.
            if (code_minusprefixsuffix.Length != 6)
                throw new ArgumentOutOfRangeException(nameof(code), "TORLANOR Product Codes are 6 digits in length");

            for (var i = 0; i < 6; i++)
            {
                if (!Char.IsDigit(code_minusprefixsuffix[i]))
                    throw new ArgumentOutOfRangeException(nameof(code),
                        "TORLANOR Product Codes only consists of numbers (0,1,2,3,4,5,6,7,8,9)");
            }

            _code = code_minusprefixsuffix;
        }

        public TORLANORProductCode(byte[] source, int offset)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (source.Length < 6)
                throw new ArgumentOutOfRangeException(nameof(source), "Must be at least 6 bytes in length");

            // Ensures the six bytes starting at offset lie inside the array; for example, a
            // 10-byte buffer allows offsets up to 4.
            if (source.Length < 6 + offset)
                throw new ArgumentOutOfRangeException(nameof(source), "Must be at least 6 bytes in past the offset passed in");

            for (var i = 0; i < 6; i++)
            {
                // Each byte is widened to a char, and within the byte range only the ASCII codes
                // for '0' to '9' count as digits, so any other byte throws before the string is
                // built.
                if (!Char.IsDigit((char)source[offset + i]))
                    throw new ArgumentException($"Byte at digit {i} in the product code isn't a valid value",
                        nameof(source));
            }
            
            var temp = new System.Text.StringBuilder();

            temp.Append((char) source[offset]);
            temp.Append((char) source[offset + 1]);
            temp.Append((char) source[offset + 2]);
            temp.Append((char) source[offset + 3]);
            temp.Append((char) source[offset + 4]);
            temp.Append((char) source[offset + 5]);

            _code = temp.ToString();
        }

        public static bool operator >(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            // Unlike == and !=, the ordering operators throw on a null operand rather than treat
            // null as a value.
            if (operand1 == null) throw new ArgumentNullException(nameof(operand1));
            if (operand2 == null) throw new ArgumentNullException(nameof(operand2));
                
            // Depends only on the sign of CompareTo.
            return operand1.CompareTo(operand2) > 0;
        }

        public static bool operator <(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            if (operand1 == null) throw new ArgumentNullException(nameof(operand1));
            if (operand2 == null) throw new ArgumentNullException(nameof(operand2));
            
            // Depends only on the sign of CompareTo.
            return operand1.CompareTo(operand2) < 0;
        }

        public static bool operator >=(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            if (operand1 == null) throw new ArgumentNullException(nameof(operand1));
            if (operand2 == null) throw new ArgumentNullException(nameof(operand2));
            
            return operand1.CompareTo(operand2) >= 0;
        }

        public static bool operator <=(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            if (operand1 == null) throw new ArgumentNullException(nameof(operand1));
            if (operand2 == null) throw new ArgumentNullException(nameof(operand2));
            
            return operand1.CompareTo(operand2) <= 0;
        }

        public string Code
        {
            get { return _code; }
            // The setter removes only dashes, unlike the text constructor, so a value that still
            // carries a THS prefix fails the six-character length check.
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException(nameof(value));

                var value_minus_prefix_suffix = value.Replace("-", "");
                if (value_minus_prefix_suffix.Length != 6)
                    throw new ArgumentOutOfRangeException(nameof(value), "TORLANOR Product Codes are 6 digits in length");

                for (var i = 0; i < 6; i++)
                {
                    if (!Char.IsDigit(value_minus_prefix_suffix[i]))
                        throw new ArgumentOutOfRangeException(nameof(value),
                            "TORLANOR Product Codes only consists of numbers");
                }

                _code = value_minus_prefix_suffix;
            }
        }

        public static bool operator ==(TORLANORProductCode p1, TORLANORProductCode p2)
        {
            // A null left operand with a non-null right is unequal, and a non-null left defers to
            // Equals, which returns false for a null right.
            if (ReferenceEquals(p1, null) && ReferenceEquals(p2, null))
                return true;

            if (ReferenceEquals(p1, null))
                return false;

            return p1.Equals(p2);
        }

        public static bool operator !=(TORLANORProductCode p1, TORLANORProductCode p2)
        {
            if (null == p1 && null == p2)
            {
                return false;
            }
            if (null == p1)
            {
                return true;
            }
            return p1.Equals(p2) == false;
        }

        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }
            var code = obj as TORLANORProductCode;
            // Ignoring case changes nothing here, because every path that sets the stored code
            // admits digits only.
            return code != null && _code.Equals(code._code, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Hashes the same string that both Equals overloads compare, so equal codes hash
            // alike.
            return _code.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            var code = (obj as TORLANORProductCode);
            if (code != null)
                return CompareTo(code);

            // Any argument that is not a product code, including null, gets -1, so this instance
            // sorts before it.
            return -1;
        }

        public override string ToString()
        {
            // Example: a stored "123456" prints as "123-456", and passing that text back to the
            // string constructor yields an equal code.
            return _code.Substring(0, 3) + "-" + _code.Substring(3, 3);
        }

        public int CompareTo(TORLANORProductCode other)
        {
            if (other == null)
            {
                return -1;
            }
            
            // For two equal-length ASCII digit strings, ordinal comparison follows numeric order:
            // "123456" against "124000" first differs at index 2, where '3' is below '4', so the
            // result is negative.
            return String.Compare(_code, other._code, StringComparison.Ordinal);
        }

        public bool Equals(TORLANORProductCode other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            return string.CompareOrdinal(_code, other._code) == 0;
        }
    }
}
