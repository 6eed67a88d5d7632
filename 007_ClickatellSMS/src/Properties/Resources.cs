/*
 * Supplies fixed strings for the SMS add-in. These are the four alarm-change phrases, a composite
 * format for the message text, a query-string template for the legacy HTTP send, captions and
 * error texts, and the country prefixes and display layouts for phone numbers. Every member is an
 * expression-bodied property, so each read yields the literal again, or a new empty array for the
 * byte arrays.
 */
namespace ClickatellSMS.Properties
{
    /// <summary>
    /// The add-in's strings (no .resx exists): alarm texts, the message and URL templates, and the
    /// country prefixes and layouts used to show phone numbers. Numbers are stored without the
    /// leading "+".
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// One of these four fills {1} of SMSTemplate. For example, probe "Fridge", EntHighAlarm,
        /// reading 8.5 and time 10:00 give "Fridge entered high alarm: 8.5 at 10:00".
        /// </summary>
        internal static string EntHighAlarm => "entered high alarm";
        internal static string EntLowAlarm => "entered low alarm";
        internal static string LeftHighAlarm => "left high alarm";
        internal static string LeftLowAlarm => "left low alarm";

        /// <summary>{0} probe name, {1} alarm text, {2} reading, {3} reading time.</summary>
        internal static string SMSTemplate => "{0} {1}: {2} at {3}";

        /// <summary>{0} server, {1} user, {2} API id, {3} password, {4} number, {5} text (the legacy HTTP interface).</summary>
        internal static string SendSMSViaClickatellURL => "{0}/http/sendmsg?user={1}&api_id={2}&password={3}&to={4}&text={5}";

        internal static string ClickatellAPIErrorShort => "The SMS could not be sent";
        internal static string FromClickatell => "Clickatell SMS";
        internal static string ContactClickatell => "The SMS service refused the message. Please check the account details or contact Clickatell.";
        internal static string Options => "SMS - Options";
        internal static string Account => "SMS - Account";
        /// <summary>
        /// Each read returns a fresh zero-length array, so there is no help content to open.
        /// </summary>
        internal static byte[] TORSAVIO_Help => new byte[0];
        internal static byte[] TORLANOR_Help => new byte[0];

        internal static string Underscore => "_";
        internal static string InternationalCallPrefix => "+";
        /// <summary>
        /// Worked example: formatting with "555", "123" and "4567" gives "+1 (555) 123-4567". Each
        /// layout writes the "+" and the country code itself, so callers pass only the remaining
        /// digit groups.
        /// </summary>
        internal static string NANPFormatString => "+1 ({0}) {1}-{2}";
        internal static string UKPhoneFormat => "+44 {0} {1} {2}";
        /// <summary>
        /// The UK prefixes are 44 followed by the leading digits named after "UK" without the 0;
        /// for example, UK0113Prefix is "44113".
        /// </summary>
        internal static string UK02XPrefix => "442";
        internal static string UK03XPrefix => "443";
        internal static string UK0113Prefix => "44113";
        internal static string UK0114Prefix => "44114";
        internal static string UK115Prefix => "44115";
        internal static string UK116Prefix => "44116";
        internal static string UK117Prefix => "44117";
        internal static string UK121Prefix => "44121";
        internal static string UK131Prefix => "44131";
        internal static string UK141Prefix => "44141";
        internal static string UK151Prefix => "44151";
        internal static string UK161Prefix => "44161";
        internal static string UK191Prefix => "44191";
        internal static string FrenchPhoneNumberFormat => "+33 {0} {1} {2} {3} {4}";
        internal static string DanishPhoneNumberFormat => "+45 {0} {1} {2} {3}";
        internal static string NorwegianPhoneNumberFormat => "+47 {0} {1} {2} {3}";
        internal static string SwissPhoneNumberFormat => "+41 {0} {1} {2} {3}";
        /// <summary>
        /// AusLL0 to AusLL9 leave out 614, which is AustraliaMobilePrefix, so a number matches at
        /// most one of the two groups.
        /// </summary>
        internal static string AusLL0 => "610";
        internal static string AusLL1 => "611";
        internal static string AusLL2 => "612";
        internal static string AusLL3 => "613";
        internal static string AusLL5 => "615";
        internal static string AusLL6 => "616";
        internal static string AusLL7 => "617";
        internal static string AusLL8 => "618";
        internal static string AusLL9 => "619";
        internal static string AustralianLandLineNumberFormat => "+61 {0} {1} {2}";
        internal static string AustraliaMobilePrefix => "614";
        /// <summary>
        /// The literal 4 before {0} puts back the digit that the 614 prefix takes up, so {0} gets
        /// only the digits after it.
        /// </summary>
        internal static string AustralianMobilePhoneNumberFormat => "+61 4{0} {1} {2}";
        internal static string BrazialianPhoneNumberFormat => "+55 ({0}) {1}-{2}";
    }
}
