namespace TORLANOR.ThermaDataStudio.EmailAlerts.Properties
{
    /// <summary>
    /// The add-in's strings and images (no .resx exists): alarm texts, the message template, the
    /// getting-started notes; the ribbon image is blank.
    /// </summary>
    internal static class Resources
    {
        internal static string EntHighAlarm => "entered high alarm";
        internal static string EntLowAlarm => "entered low alarm";
        internal static string LeftHighAlarm => "left high alarm";
        internal static string LeftLowAlarm => "left low alarm";

        /// <summary>{0} probe name, {1} alarm text, {2} reading, {3} reading time.</summary>
        internal static string SMSTemplate => "{0} {1}: {2} at {3}";

        internal static string Getting_Started_Text => "To send alarm e-mails: choose the server on the Server page, enter the addresses on the Destinations page and choose which alarms send e-mail on the Filters page.";
        internal static string Getting_Started_Text_TORLANOR => "ThermaData Studio can e-mail you when a probe enters or leaves an alarm. Choose the server on the Server page, enter the addresses on the Destinations page and choose which alarms send e-mail on the Filters page.";

        internal static System.Drawing.Bitmap Email_Alert_Studio_Software_2018 => new System.Drawing.Bitmap(32, 32);
        internal static byte[] TORSAVIO_Help => new byte[0];
        internal static byte[] TORLANOR_Help => new byte[0];
    }
}
