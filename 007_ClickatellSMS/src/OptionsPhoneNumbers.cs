/*
 * Wraps one phone number as the digits after its international prefix and renders it for display
 * in a per-country grouping. The constructor strips the Underscore and InternationalCallPrefix
 * resource strings, and the Number setter stores the result and raises PropertyChanged. The Is*
 * properties test the leading characters. ToString, also exposed through View, tries the country
 * checks in a fixed order, slices the number into fixed-width groups for the first match and fills
 * a format string; UK numbers go through FormatUKPhoneNumber to choose the group widths. Any
 * failure while slicing falls back to the prefix resource followed by the raw digits.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace ClickatellSMS
{
    /// <summary>
    /// Implements INotifyPropertyChanged so a bound view is told when Number is replaced.
    /// </summary>
    public class OptionsPhoneNumbers : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Number; the Is* properties and every formatting slice read it
        /// directly.
        /// </summary>
        private string number;

        /// <summary>
        /// Both Replace calls run in order, so every occurrence of either resource string is
        /// removed before the setter runs; a null phoneNo throws before anything is stored.
        /// </summary>
        public OptionsPhoneNumbers(string phoneNo)
        {
            Number = phoneNo.Replace(Properties.Resources.Underscore, string.Empty).Replace(Properties.Resources.InternationalCallPrefix,string.Empty);

        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Recomputed by ToString on each read, so it follows the current Number without storage of
        /// its own.
        /// </summary>
        public string View => ToString();

        public string Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                // Raising only when a handler is attached avoids invoking a null delegate when
                // nothing has subscribed.
                if (!(PropertyChanged is null))
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(this.Number)));
            }
        }
        /// <summary>
        /// Each country check is an ordinal prefix test on the stored digits, e.g. "12125551234"
        /// starts with "1"; a number can satisfy several checks, and the order in ToString decides
        /// which one applies.
        /// </summary>
        public bool IsNANP => number.StartsWith("1", StringComparison.OrdinalIgnoreCase);

        public bool IsUK => number.StartsWith("44", StringComparison.OrdinalIgnoreCase);

        public bool IsFrance => number.StartsWith("33", StringComparison.OrdinalIgnoreCase);

        public bool IsDenmark => number.StartsWith("45", StringComparison.OrdinalIgnoreCase);

        public bool IsSwitzerland => number.StartsWith("41", StringComparison.OrdinalIgnoreCase);

        public bool IsNorway => number.StartsWith("47", StringComparison.OrdinalIgnoreCase);

        public bool IsPoland => number.StartsWith("48", StringComparison.OrdinalIgnoreCase);
        public bool IsBrazil => number.StartsWith("55", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// True when the number begins with any of the nine AusLL resource prefixes; it is
        /// consulted only after all the earlier country checks in ToString fail.
        /// </summary>
        public bool IsAustraliaLandline => number.StartsWith(Properties.Resources.AusLL0, StringComparison.OrdinalIgnoreCase) ||
                                               number.StartsWith(Properties.Resources.AusLL1, StringComparison.OrdinalIgnoreCase) ||
                                               number.StartsWith(Properties.Resources.AusLL2, StringComparison.OrdinalIgnoreCase) ||
                                               number.StartsWith(Properties.Resources.AusLL3, StringComparison.OrdinalIgnoreCase) ||
                                               number.StartsWith(Properties.Resources.AusLL5, StringComparison.OrdinalIgnoreCase) ||
                                               number.StartsWith(Properties.Resources.AusLL6, StringComparison.OrdinalIgnoreCase) ||
                                               number.StartsWith(Properties.Resources.AusLL7, StringComparison.OrdinalIgnoreCase) ||
                                               number.StartsWith(Properties.Resources.AusLL8, StringComparison.OrdinalIgnoreCase) ||
                                               number.StartsWith(Properties.Resources.AusLL9, StringComparison.OrdinalIgnoreCase);

        public bool IsAustraliaMobile => number.StartsWith(Properties.Resources.AustraliaMobilePrefix, StringComparison.OrdinalIgnoreCase);

        public override string ToString()
        {
            // Every Substring below assumes a minimum length; a shorter number throws
            // ArgumentOutOfRangeException, which the empty catch turns into the fallback return at
            // the end.
            try
            {
                // Checks run top to bottom and the first true one wins, so moving a branch can
                // change which format a number receives.
                if (IsNANP)
                {
                    // Skips the leading 1 and splits three, three and four digits: "12125551234"
                    // gives "212", "555", "1234"; characters after index 10 are not shown.
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.NANPFormatString, number.Substring(1, 3), number.Substring(4, 3), number.Substring(7, 4));
                }
                else if (IsUK)
                {
                    return FormatUKPhoneNumber();
                }
                else if (IsFrance)
                {
                    // Skips the two-digit code, then takes one digit and four pairs, so at least
                    // eleven characters are needed.
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.FrenchPhoneNumberFormat,
                                                                                    number.Substring(2, 1),
                                                                                    number.Substring(3, 2),
                                                                                    number.Substring(5, 2),
                                                                                    number.Substring(7, 2),
                                                                                    number.Substring(9, 2));

                }
                else if (IsDenmark)
                {
                    // Four pairs after the two-digit code, so at least ten characters are needed.
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.DanishPhoneNumberFormat,
                                                                                    number.Substring(2, 2),
                                                                                    number.Substring(4, 2),
                                                                                    number.Substring(6, 2),
                                                                                    number.Substring(8, 2));

                }
                else if (IsNorway)
                {
                    // Same slicing as the Danish branch, filled into a different format resource.
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.NorwegianPhoneNumberFormat,
                                                                                    number.Substring(2, 2),
                                                                                    number.Substring(4, 2),
                                                                                    number.Substring(6, 2),
                                                                                    number.Substring(8, 2));
                }
                else if (IsSwitzerland)
                {
                    // Groups of two, three, two and two after the code, so at least eleven
                    // characters are needed.
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.SwissPhoneNumberFormat,
                                                                                    number.Substring(2, 2),
                                                                                    number.Substring(4, 3),
                                                                                    number.Substring(7, 2),
                                                                                    number.Substring(9, 2));

                }
                else if (IsPoland)
                {
                    // The format string is inline here rather than a resource; three groups of
                    // three after "48" need eleven characters.
                    return string.Format(CultureInfo.CurrentCulture, "+48 {0} {1} {2}",
                                                                                    number.Substring(2, 3),
                                                                                    number.Substring(5, 3),
                                                                                    number.Substring(8, 3));
                }
                else if (IsAustraliaLandline)
                {
                    // Starts at index 2 with one digit, then two groups of four, so at least
                    // eleven characters are needed.
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.AustralianLandLineNumberFormat,
                                                                      number.Substring(2, 1),
                                                                      number.Substring(3, 4),
                                                                      number.Substring(7, 4));

                }
                else if (IsAustraliaMobile)
                {
                    // Starts at index 3, one character later than the landline branch, and takes
                    // two, three and three digits; eleven characters are needed.
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.AustralianMobilePhoneNumberFormat,
                                                                                    number.Substring(3, 2),
                                                                                    number.Substring(5, 3),
                                                                                    number.Substring(8, 3));
                }
                else if (IsBrazil)
                {
                    // After the two-digit code it takes two, four and four digits, so at least
                    // twelve characters are needed.
                    return string.Format(CultureInfo.CurrentCulture, Properties.Resources.BrazialianPhoneNumberFormat,
                                                                                    number.Substring(2, 2), // DDD
                                                                                    number.Substring(4, 4),
                                                                                    number.Substring(8, 4));

                }
            }
            catch (Exception)
            {
            }
            // Reached when no check matches or a slice threw; the prefix resource the constructor
            // removed is put back in front of the unformatted digits.
            return Properties.Resources.InternationalCallPrefix + number;
        }

        private string FormatUKPhoneNumber()
        {
            // The defaults split the digits after "44" into four, three and three;
            // threeDigitNumberStartIndex is used as the length of the second group, not as an
            // index. Example: "447911123456" gives "7911", "123", "456".
            int middleNoOfDigits = 4;
            int threeDigitNumberStartIndex = 3;
            int lastNoOfDigits = 3;

            // For the UK02X or UK03X prefixes the split becomes two, four and four, e.g.
            // "442071234567" gives "20", "7123", "4567".
            if (Number.StartsWith(Properties.Resources.UK02XPrefix, StringComparison.OrdinalIgnoreCase) || Number.StartsWith(Properties.Resources.UK03XPrefix, StringComparison.OrdinalIgnoreCase))
            {
                middleNoOfDigits = 2;
                threeDigitNumberStartIndex = 4;
                lastNoOfDigits = 4;
            }

            // Tested after the block above, so when a number matches both, these three, three and
            // four widths win; Number and number read the same field.
            if (Number.StartsWith(Properties.Resources.UK0113Prefix, StringComparison.OrdinalIgnoreCase) || Number.StartsWith(Properties.Resources.UK0114Prefix, StringComparison.OrdinalIgnoreCase) || Number.StartsWith(Properties.Resources.UK115Prefix, StringComparison.OrdinalIgnoreCase) || Number.StartsWith(Properties.Resources.UK116Prefix, StringComparison.OrdinalIgnoreCase) || Number.StartsWith(Properties.Resources.UK117Prefix, StringComparison.OrdinalIgnoreCase) || number.StartsWith(Properties.Resources.UK121Prefix, StringComparison.OrdinalIgnoreCase) || Number.StartsWith(Properties.Resources.UK131Prefix, StringComparison.OrdinalIgnoreCase) || Number.StartsWith(Properties.Resources.UK141Prefix, StringComparison.OrdinalIgnoreCase) || Number.StartsWith(Properties.Resources.UK151Prefix, StringComparison.OrdinalIgnoreCase) || Number.StartsWith(Properties.Resources.UK161Prefix, StringComparison.OrdinalIgnoreCase) || Number.StartsWith(Properties.Resources.UK191Prefix, StringComparison.OrdinalIgnoreCase))
            {
                middleNoOfDigits = 3;
                threeDigitNumberStartIndex = 3;
                lastNoOfDigits = 4;
            }
            // Each slice starts where the previous one ends, at 2, 2 + middle and 2 + middle +
            // second. All three width sets add to ten, so twelve characters are needed or the
            // catch in ToString takes over.
            return string.Format(CultureInfo.CurrentCulture, Properties.Resources.UKPhoneFormat, number.Substring(2, middleNoOfDigits), number.Substring(2 + middleNoOfDigits, threeDigitNumberStartIndex), number.Substring(2 + middleNoOfDigits + threeDigitNumberStartIndex, lastNoOfDigits));
        }
    }
}
