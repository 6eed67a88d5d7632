/*
 * Supplies the fixed English labels of a log summary display as static read-only properties. Each
 * getter returns the same literal on every call, with no resource lookup and no change by culture,
 * so every caller sees identical text in every locale.
 */
namespace LogSummary.Forms
{
    /// <summary>
    /// The summary's strings in plain form: no DataSummary.resx exists, so these are the English
    /// texts its names describe.
    /// </summary>
    public class DataSummary
    {
        /// <summary>
        /// The texts are returned exactly as written, trailing colons included. A caller that puts
        /// a value after a prompt adds its own spacing.
        /// </summary>
        public static string LogTitle => "Log Summary";

        public static string DataSummaryGroupBoxTitle => "Data Summary";

        public static string LogStartedAtPrompt => "Log started at:";

        public static string LogEndedAtPrompt => "Log ended at:";

        public static string LogDurationPrompt => "Log duration:";

        public static string SampleIntervalPrompt => "Sample interval:";

        public static string NoOfSamplesPrompt => "Number of samples:";

        public static string MaxPrompt => "Maximum:";

        public static string MinPrompt => "Minimum:";

        public static string MeanAvgPrompt => "Mean average:";

        public static string AlarmSummary => "Alarm Summary";

        public static string HighAlarmLevelPrompt => "High alarm level:";

        public static string OverAlarmFoundPrompt => "Over alarm found:";

        /// <summary>
        /// Goes by the text it returns: the count prompt for over alarms, which sits beside the
        /// found prompt above.
        /// </summary>
        public static string NoOverAlarmsFoundPrompt => "Number of over alarms:";

        public static string LowAlarmLevelPrompt => "Low alarm level:";

        public static string UnderAlarmsFoundPrompt => "Under alarm found:";

        public static string NoUnderAlarmsPrompt => "Number of under alarms:";

        public static string OverTemperatureAlarmsGroupBoxTitle => "Over Temperature Alarms";

        public static string UnderTemperatureAlarmsGroupBoxTitle => "Under Temperature Alarms";

        public static string AdditionalInformationGroupBoxTitle => "Additional Information";

        public static string UserNotesGroupBoxTitle => "User Notes";

        /// <summary>
        /// These are bare one-letter suffixes with no space and no plural form. Any duration text
        /// built from them gets its number formatting and joining from the caller, with CommaSpace
        /// as the separator this class offers.
        /// </summary>
        public static string Days_Short => "d";

        public static string Hours_Short => "h";

        public static string Minutes_Short => "m";

        public static string Seconds_Short => "s";

        public static string CommaSpace => ", ";
    }
}
