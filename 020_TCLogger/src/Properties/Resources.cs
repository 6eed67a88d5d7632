/*
 * Fixed strings for the add-in's menus, tooltips and messages. Each image property returns a blank
 * 32 by 32 bitmap, and the help document is an empty byte array. Every property is computed on
 * each read rather than cached.
 */
using System.Drawing;

namespace TCLogger.Properties
{
    /// <summary>
    /// The add-in's strings, and blank images in place of its art.
    /// </summary>
    internal static class Resources
    {
        internal static string ConfigureReadingTrim => "Configure the reading trim of the logger";

        /// <summary>
        /// An ampersand before a letter marks that letter as the access key when the text is shown
        /// in a menu.
        /// </summary>
        internal static string ControlCategoryString => "&ThermaData TC|&Control";

        internal static string DefaultSettings => "&Default Settings";

        internal static string ExistingSettings => "&Existing Settings";

        internal static string FactoryResetTitle => "Factory Reset";

        internal static string From => "Download the data from the logger into a new document";

        internal static string GetStatus => "Get the status of the logger";

        internal static string InitialiseDataSource => "Return the logger to its factory settings";

        internal static string InitialiseDefaults => "Initialise the logger with default settings";

        internal static string InitialisedOK => "Initialised OK";

        internal static string LoggerProductName => "ThermaData";

        internal static string LoggerSettings => "&Logger Settings";

        internal static string ManageSettings => "Manage the settings of the logger";

        internal static string Restart => "Initialise the logger to restart with its existing settings";

        /// <summary>
        /// The ampersand sits before the t, so t is the access key rather than S.
        /// </summary>
        internal static string SR___atStop => "S&top";

        internal static string SR___stop => "Stop the logger";

        internal static string StartMenu => "&Start";

        internal static string StatusMenu => "St&atus";

        /// <summary>
        /// The two \n characters put a blank line between the warning and the question.
        /// </summary>
        internal static string StopLogger_Warning_Text => "Stopping the logger ends this log: it cannot be restarted without being initialised.\n\nDo you wish to stop the logger?";

        internal static string StopLogger_Warning_Title => "Stop Logger";

        internal static string SuccessfullyFactoryReset => "The logger was successfully factory reset.";

        internal static string SuccessfullyReinitialised => "The logger was successfully re-initialised.";

        internal static string ThisFactoryReset => "&Factory Reset";

        internal static string ThisReadingTrim => "&Reading Trim";

        internal static string ThisStart => "Start the logger";

        /// <summary>
        /// A new Bitmap is made on every read, so each caller gets its own image to keep or
        /// dispose, and repeated reads each allocate a fresh one.
        /// </summary>
        internal static Bitmap TCLogger_GetData => new Bitmap(32, 32);

        internal static Bitmap TCLogger_InitDefault => new Bitmap(32, 32);

        internal static Bitmap TCLogger_InitExisting => new Bitmap(32, 32);

        internal static Bitmap TCLogger_ReadingTrim => new Bitmap(32, 32);

        internal static Bitmap TCLogger_Stop => new Bitmap(32, 32);

        internal static Bitmap TCLogger_configuration_user => new Bitmap(32, 32);

        internal static Bitmap TCLogger_factoryreset => new Bitmap(32, 32);

        internal static Bitmap TCLogger_settings => new Bitmap(32, 32);

        internal static Bitmap TCLogger_start => new Bitmap(32, 32);

        internal static Bitmap TCLogger_status => new Bitmap(32, 32);

        internal static Bitmap tclogger => new Bitmap(32, 32);

        internal static Bitmap tclogger_washout => new Bitmap(32, 32);

        internal static Bitmap torsavio_thermadata_tc_loggers => new Bitmap(32, 32);

        internal static Bitmap torsavio_thermadata_tc_loggers_2 => new Bitmap(32, 32);

        /// <summary>The help document: none ships with this build.</summary>
        internal static byte[] TORLANOR_Help => new byte[0];
    }
}
