using System;
using System.Text;
using TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Packets;

namespace TORLANOR.ThermaDataLogger.StainlessSteel.Protocol.Types
{
    /// <summary>
    /// Class to represent valid TORLANOR Product Codes that
    /// are used to represent our parts.
    /// </summary>
    public class TORLANORProductCode : IComparable, IComparable<TORLANORProductCode>, IEquatable<TORLANORProductCode>
    {
        /// <summary>
        /// Internal Member for Code
        /// </summary>
        private string _code;

        /// <summary>
        /// Initializes a new instance of the <see cref="TORLANORProductCode"/> class.
        /// </summary>
        /// <param name="code">TORLANOR Product Code</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public TORLANORProductCode(string code)
        {
            // Null and empty are both rejected with ArgumentNullException, so callers cannot tell
            // the two apart from the exception type.
            if (string.IsNullOrEmpty(code))
            {
                throw new ArgumentNullException("code");
            }

            // Dashes are stripped anywhere in the string, so "123-456", "12-34-56" and "123456"
            // all give the same code.
            string cleaned = code.Replace("-", "");
            // Only a leading "THS" triggers this, but the Replace then removes every "THS" in the
            // string. Case matters, so "ths" is kept and then fails the digit check.
            if (cleaned.StartsWith("THS"))
            {
                cleaned = cleaned.Replace("THS", "");
            }

            // The length is checked after the prefix and dashes are removed, so "THS-123-456"
            // passes as 123456.
            if (cleaned.Length != 6)
            {
                throw new ArgumentOutOfRangeException("code", "TORLANOR Product Codes are 6 digits in length");
            }

            for (int i = 0; i < 6; i++)
            {
                // Char.IsDigit accepts any Unicode decimal digit, not only ASCII 0 to 9.
                if (!Char.IsDigit(cleaned[i]))
                {
                    throw new ArgumentOutOfRangeException("code", "TORLANOR Product Codes only consists of numbers (0,1,2,3,4,5,6,7,8,9)");
                }
            }

            // The code is stored without dashes. ToString puts the single dash back after the
            // third digit.
            _code = cleaned;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TORLANORProductCode"/> class by converting from
        /// a byte array.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="offset">Offset.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        /// <exception cref="System.ArgumentException"></exception>
        public TORLANORProductCode(byte[] source, int offset)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // This check is covered by the next one whenever offset is zero or more. A negative
            // offset is not rejected here and will fail on indexing instead.
            if (source.Length < 6)
            {
                throw new ArgumentOutOfRangeException("source", "Must be at least 6 bytes in length");
            }

            // Six bytes must exist from offset onward. For example, offset 10 needs Length of at
            // least 16.
            if (source.Length < (6 + offset))
            {
                throw new ArgumentOutOfRangeException("source", "Must be at least 6 bytes in past the offset passed in");
            }

            for (int i = 0; i < 6; i++)
            {
                // Each byte is treated as a single character, so only the bytes for ASCII '0' to
                // '9' pass. A value over 127 becomes a Latin-1 character, which is never a digit.
                if (!Char.IsDigit((char)source[offset + i]))
                {
                    // The arguments here are in (message, paramName) order, so "source" becomes
                    // the message and the text becomes the parameter name.
                    throw new ArgumentException("source", "Byte at digit " + i.ToString() + " in the product code isn't a valid value");
                }
            }

            // The six checked bytes are copied in order. No prefix is ever read from the byte
            // form.
            StringBuilder buff = new StringBuilder();
            buff.Append((char)source[offset + 0]);
            buff.Append((char)source[offset + 1]);
            buff.Append((char)source[offset + 2]);
            buff.Append((char)source[offset + 3]);
            buff.Append((char)source[offset + 4]);
            buff.Append((char)source[offset + 5]);

            _code = buff.ToString();
        }

        /// <summary>
        /// Static Operator for the Greater Than for comparing two TORLANORProductCode instances
        /// </summary>
        /// <param name="operand1">First Operand</param>
        /// <param name="operand2">Second Operand</param>
        /// <returns>boolean value</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static bool operator >(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            // The casts to Object force reference comparison. Without them this would call the
            // overloaded == and could recurse.
            if ((Object)operand1 == null)
            {
                throw new ArgumentNullException("operand1");
            }

            if ((Object)operand2 == null)
            {
                throw new ArgumentNullException("operand2");
            }

            // Unlike == and !=, the ordering operators throw on a null operand rather than
            // returning false.
            return (operand1.CompareTo(operand2) > 0);
        }

        /// <summary>
        /// Static Operator for the Less Than for comparing two TORLANORProductCode instances
        /// </summary>
        /// <param name="operand1">First Operand</param>
        /// <param name="operand2">Second Operand</param>
        /// <returns>boolean value</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static bool operator <(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            if ((Object)operand1 == null)
            {
                throw new ArgumentNullException("operand1");
            }

            if ((Object)operand2 == null)
            {
                throw new ArgumentNullException("operand2");
            }

            return (operand1.CompareTo(operand2) < 0);
        }

        /// <summary>
        /// Static Operator for the Greater Than Equal To for comparing two TORLANORProductCode instances
        /// </summary>
        /// <param name="operand1">First Operand</param>
        /// <param name="operand2">Second Operand</param>
        /// <returns>boolean value</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static bool operator >=(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            if ((Object)operand1 == null)
            {
                throw new ArgumentNullException("operand1");
            }

            if ((Object)operand2 == null)
            {
                throw new ArgumentNullException("operand2");
            }

            return (operand1.CompareTo(operand2) >= 0);
        }

        /// <summary>
        /// Static Operator for the Less Than Equal To for comparing two TORLANORProductCode instances
        /// </summary>
        /// <param name="operand1">First Operand</param>
        /// <param name="operand2">Second Operand</param>
        /// <returns>boolean value</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static bool operator <=(TORLANORProductCode operand1, TORLANORProductCode operand2)
        {
            if ((Object)operand1 == null)
            {
                throw new ArgumentNullException("operand1");
            }

            if ((Object)operand2 == null)
            {
                throw new ArgumentNullException("operand2");
            }

            return (operand1.CompareTo(operand2) <= 0);
        }

        /// <summary>
        /// Gets or sets the 6 digit product code.
        /// </summary>
        /// <value>The product code.</value>
        public string Code
        {
            get 
            { 
                return _code; 
            }
            set
            {

                // Unlike the string constructor, this setter does not strip a "THS" prefix, so
                // "THS123456" is rejected here for its length.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }

                string cleaned = value.Replace("-", "");
                if (cleaned.Length != 6)
                {
                    throw new ArgumentOutOfRangeException("value", "TORLANOR Product Codes are 6 digits in length");
                }

                for (int i = 0; i < 6; i++)
                {
                    if (!Char.IsDigit(cleaned[i]))
                    {
                        throw new ArgumentOutOfRangeException("value", "TORLANOR Product Codes only consists of numbers");
                    }
                }

                _code = cleaned;
            }
        }

        /// <summary>
        /// Returns a value indicating whether the supplied objects are the same
        /// </summary>
        /// <param name="p1">First Product Code to compare</param>
        /// <param name="p2">Second Product Code to compare</param>
        /// <returns>Bool</returns>
        public static bool operator ==(TORLANORProductCode p1, TORLANORProductCode p2)
        {
            // If both are null, return true.
            if ((Object)p1 == null && (Object)p2 == null)
            {
                return true;
            }

            if ((Object)p1 == null)
            {
                return false;
            }

            // A null p2 reaches Equals(object), which returns false.
            return p1.Equals(p2);
        }

        /// <summary>
        /// Returns a value indicating whether the supplied objects are different
        /// </summary>
        /// <param name="p1">First Product Code to compare</param>
        /// <param name="p2">Second Product Code to compare</param>
        /// <returns>Bool</returns>
        public static bool operator !=(TORLANORProductCode p1, TORLANORProductCode p2)
        {
            // If both are null, return false.
            if ((TORLANORProductCode)null == p1 && (TORLANORProductCode)null == p2)
            {
                return false;
            }

            if ((TORLANORProductCode)null == p1)
            {
                return true;
            }

            return !p1.Equals(p2);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(Object obj)
        {
            // The exact runtime type must match, so a subclass instance never equals a base
            // instance even when the codes match.
            if (obj == null ||
                !(this.GetType().Equals(obj.GetType())))
            {
                return false;
            }

            TORLANORProductCode instance = obj as TORLANORProductCode;
            if (instance != null)
            {
                return _code.Equals(instance._code);
            }

            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses the same stored string that Equals compares, so equal codes always
            // hash alike.
            return _code.GetHashCode();
        }

        #region IComparable Members

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns>A signed number indicating the relative values of this instance and the obj parameter.
        /// 	Value
        /// 	Description
        /// 	Less than zero
        /// 	This instance is less than obj.
        /// 	Zero
        /// 	This instance is equal to obj.
        /// 	Greater than zero
        /// 	This instance is greater than obj. </returns>
        public int CompareTo(Object obj)
        {
            // Any non-TORLANORProductCode, including null, sorts as less than this instance.
            TORLANORProductCode instance = obj as TORLANORProductCode;

            if (instance != null)
            {
                return CompareTo(instance);
            }

            return -1;
        }

        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override String ToString()
        {
            // This assumes _code has exactly 6 characters. Both constructors and the setter
            // guarantee that. Example: "123456" gives "123-456".
            return _code.Substring(0, 3) + "-" + _code.Substring(3, 3);
        }

        #region IComparable<TORLANORProductCode> Members

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>A signed number indicating the relative values of this instance and the other parameter.
        /// 	Value
        /// 	Description
        /// 	Less than zero
        /// 	This instance is less than other.
        /// 	Zero
        /// 	This instance is equal to other.
        /// 	Greater than zero
        /// 	This instance is greater than other. </returns>
        public int CompareTo(TORLANORProductCode other)
        {
            // Ordinal comparison of six ASCII digits matches numeric order. A null other throws
            // NullReferenceException.
            return String.Compare(_code, other._code, StringComparison.Ordinal);
        }

        #endregion

        #region IEquatable<TORLANORProductCode> Members

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(TORLANORProductCode other)
        {
            if ((object)other == null)
            {
                return false;
            }

            // Ordinal equality, which for digit-only strings gives the same result as
            // _code.Equals.
            return (String.CompareOrdinal(_code, other._code) == 0);
        }

        #endregion
    }

}
