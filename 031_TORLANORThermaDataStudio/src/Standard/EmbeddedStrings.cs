/*
 * Holds user-facing messages, file names, dialog filters and number and date format patterns as
 * static string fields, so other code can read each text by name. Some entries are sentence pieces
 * that keep their leading or trailing spaces so they read correctly when concatenated around a
 * value, such as OpenFile1 and OpenFile2 around a file name. Format patterns come in matching
 * families for zero, one and two decimal places. Each family also has a text for a missing reading
 * that keeps the same dash layout as the digit pattern.
 */
namespace TORLANOR.ThermaDataStudio.Standard
{
    using System;
    /// <summary>
    /// The fields are static and not readonly, so assigning one changes the text every caller sees
    /// for the rest of the run.
    /// </summary>
    internal static class EmbeddedStrings
    {
        internal static String About_Version_Prompt = "Version :";
        internal static String AboutPrompt = "About";
        internal static String Addins = "Loading addins...";
        internal static String Anyway = "The current session contains no readings. Save anyway?";
        internal static String ApplicationName = "ThermaData® Studio";
        internal static String As = "Save data as ";
        internal static String AutosaveComplete = "Autosave complete";
        /// <summary>
        /// The .msdb extension matches the patterns in Files and MSDB_FILE_FILTER, so those filters
        /// also list the autosave file.
        /// </summary>
        internal static String AutosaveFileName = "autosave.msdb";
        internal static String Ave = "Ave";
        /// <summary>
        /// The lines are split with \r\n, giving a four-line tooltip; ButtonExpandTooltipText
        /// differs only in its first line.
        /// </summary>
        internal static String ButtonCollapseTooltipText = "Expand the Ribbon (Ctrl+F1)\r\nShow or hide the Ribbon.\r\nWhen the Ribbon is hidden, only\r\nthe tab names are shown.";
        internal static String ButtonExpandTooltipText = "Minimize the Ribbon (Ctrl+F1)\r\nShow or hide the Ribbon.\r\nWhen the Ribbon is hidden, only\r\nthe tab names are shown.";
        internal static String CancelRestore = "Cancel";
        internal static String CancelRestoreString = "Exit the application.";
        internal static String COMMIT = "COMMIT";
        internal static String Complete = "Saving readings: complete";
        /// <summary>
        /// The text uses the description|pattern pairs of file dialog filters; here one pair is
        /// followed by two more separators.
        /// </summary>
        internal static String CSV_FILE_FILTER = "Comma Seperated Values (*.csv)|*.csv||";
        internal static String DataFolder = "Data";
        internal static String DateTime = "Date/Time";
        internal static String Degrees = "Degrees:";
        internal static String DifferentFile = "Please select different file.";
        internal static String Document_Save_Unable_to_save_document__The_document_is_in_use_by_another_application = "Unable to save document. The document is in use by another application";
        internal static String Error = "Error";
        internal static String ErrorLogName = "errorLog.txt";
        internal static String F = "Please select or create location for autosave file.";
        internal static String File = "Save To Current File";
        /// <summary>
        /// Holds two description|pattern pairs: database files first, then every file through *.*.
        /// </summary>
        internal static String Files = "ThermaData® Studio Database(*.msdb)|*.msdb|All Files|*.*";
        internal static String FindResources = "Contact TORLANOR, find online resources";
        /// <summary>
        /// Custom DateTime format: "HH" is the 24-hour clock, so 13:05 and 01:05 give different
        /// text.
        /// </summary>
        internal static String Hhmmss = "dd/MM/yyyy HH:mm:ss";
        internal static String In = "Select a file you want the data to be saved in.";
        internal static String It = "You have some unsaved data. Do you want to save it?";
        internal static String Item = "Special Item";
        internal static String LastAutosave = "ThermaData® Studio ended unexpectedly. You can recover all the data up to the last autosave.";
        internal static String Lost = "Unsaved readings will be lost.";
        internal static String MainForm_Load = "Restore Data";
        internal static String Management = "Units Management";
        internal static String Max = "Max";
        internal static String MergeFilesForm_buttonAdd_Click_Choose_Files_to_merge = "Choose Files to merge";
        internal static String MergeFilesForm_buttonAdd_Click_Date = "Date";
        internal static String MergeFilesForm_buttonAdd_Click_File_is_already_in_the_list = "File is already in the list";
        internal static String MergeFilesForm_buttonAdd_Click_FileName = "FileName";
        internal static String MergeFilesForm_buttonAdd_Click_FullPath = "FullPath";
        internal static String Min = "Min";
        /// <summary>
        /// A DateTime custom format in which the quoted words are literal and H is the unpadded
        /// 24-hour value: 9:05 gives "9 hours 05 minutes".
        /// </summary>
        internal static String Minutes = "H 'hours' mm 'minutes'";
        internal static String MSDB_FILE_FILTER = "ThermaData® Studio Database(*.msdb)|*.msdb";
        /// <summary>
        /// Always shows two decimals, rounded: 3.456 gives "3.46" and 0.5 gives "0.50".
        /// </summary>
        internal static String n000 = "0.00";
        /// <summary>
        /// Begins with a space so it can follow a file name directly.
        /// </summary>
        internal static String Name = " is a reserved file name.";
        internal static String Nbi = "SelectionButton";
        internal static String NewFile = "Save As New File";
        internal static String NoData = "Current session contains no data.";
        internal static String NUMBER_OF_PROBES = "Number Of Probes: ";
        internal static String Of = " of ";
        /// <summary>
        /// Each part ends with a space but none begins with one, so a value placed between two
        /// parts needs its own trailing space.
        /// </summary>
        internal static String OffsetStringPart1 = "The offset value of ";
        internal static String OffsetStringPart2 = "causes the reading of ";
        internal static String OffsetStringPart3 = "to display as ";
        /// <summary>
        /// "#" shows a digit only when needed and "0" always shows one: 12.34 gives "12.3" and 0.04
        /// gives "0.0".
        /// </summary>
        internal static String OneDPNoReading = "---.-";
        internal static String OneDPReading = "##0.0";
        internal static String OneDPReadingZero = "0.0";
        /// <summary>
        /// These pieces go around a file name: the first ends with a space and the second starts
        /// with one.
        /// </summary>
        internal static String OpenFile1 = "File ";
        internal static String OpenFile2 = " was successfully opened.";
        internal static String Pipeline = "Pipeline";
        internal static String Readings = "Saving readings: ";
        internal static String Ready = "Ready";
        internal static String RelativeHumidityUnits = " %rh";
        internal static String RestoreData = "Restore Data";
        internal static String RestoreDataOption1 = "Open latest autosave file";
        internal static String RestoreDataOption2 = "Open selected file";
        internal static String RestoreDataOption3 = "Start new session (All unsaved data would be lost)";
        internal static String RestoreDataText = "Last session was closed incorrectly. Do you want to:";
        internal static String RestoreSessionString = "Restore autosaved data from previous session.";
        internal static String RestoreSessionTabTitle = "Restore Data";
        internal static String Saved = "Data was successfully saved";
        internal static String Saving = "Proceed Without Saving";
        internal static String Span = "Span";
        internal static String SR_____ = ": ";
        internal static String SR___Autosave = "Autosave";
        internal static String SR___AutosaveColon = "Autosave: ";
        internal static String SR___Data = "Data";
        internal static String SR___n = "";
        internal static String SR___space = " ";
        internal static String StartNewSessionString = "All autosaved data will be lost.";
        internal static String StartNewSessionTabTitle = "Start New Session";
        internal static String T = "Save Data";
        internal static String Text = "-";
        internal static String ThisData = "ThermaData® Studio has unsaved data. What action do you wish to take with this data?";
        internal static String TName = "Autosave Data";
        /// <summary>
        /// Two-decimal family: 5 gives "5.00" and 123.456 gives "123.46".
        /// </summary>
        internal static String TwoDPNoReading = "---.--";
        internal static String TwoDPReading = "##0.00";
        internal static String TwoDPReadingZero = "0.00";
        /// <summary>
        /// The Celsius and Fahrenheit texts have no leading space while K, %rh and V do, so
        /// appending gives "21.5°C" but "294.6 K".
        /// </summary>
        internal static String UnitsC = "°C";
        internal static String UnitsF = "°F";
        internal static String UnitsK = " K";
        /// <summary>
        /// Holds the same text as RelativeHumidityUnits.
        /// </summary>
        internal static String UnitsRH = " %rh";
        internal static String Volts = " V";
        /// <summary>
        /// The spreadsheet filters use the same description|pattern layout as CSV_FILE_FILTER.
        /// </summary>
        internal static String XLS_FILE_FILTER = "Microsoft Excel Workbook (*.xls)|*.xls||";
        internal static String XLSX_FILE_FILTER = "Microsoft Excel 2007 Workbook (*.xlsx)|*.xlsx||";
        /// <summary>
        /// Zero-decimal family: 12.6 gives "13" and 0.4 gives "0".
        /// </summary>
        internal static String ZeroDPNoReading = "---";
        internal static String ZeroDPReading = "##0";
        internal static String ZeroDPReadingZero = "0";
    }
}
