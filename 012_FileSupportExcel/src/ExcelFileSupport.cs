namespace FileSupport.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Text.Json;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using TORLANOR.ThermaDataStudio.Extension;
    using TORLANOR.ThermaDataStudio.Extension.ExtensionClasses;
    using TORLANOR.ThermaDataStudio.Extension.Handlers;
    using TORLANOR.ThermaDataStudio.Extension.Interfaces;
    using TORLANOR.ThermaDataStudio.Extension.Interfaces.Host;
    using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
    using TORLANOR.ThermaDataStudio.Extension.Utils;

    using FileSupport.Excel.Forms;
    using FileSupport.Excel.PageResults;

    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Logging;
    /// <summary>
    /// The excel file support.
    /// </summary>
    public class ExcelFileSupport : ExtensionBase, IFileSupportExtension
    {
        private IFileSupportExtensionHost host;

        private readonly List<SupportedFileTypes> fileTypes = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelFileSupport"/> class.
        /// </summary>
        /// <param name="loggerFactory">
        /// The logger factory.
        /// </param>
        /// <param name="configuration">
        /// The configuration.
        /// </param>
        /// <param name="displayFormat">
        /// The display Format.
        /// </param>
        /// <param name="build">
        /// The build.
        /// </param>
        public ExcelFileSupport(
            ILoggerFactory loggerFactory,
            IConfiguration configuration,
            IDisplayFormat displayFormat,
            BuildType build)
            : base(loggerFactory, configuration, displayFormat, build)
        {
        }

        /// <summary>
        /// Gets hints about peculiarities of this extension using SearchToPlaceHint
        /// </summary>
        public IEnumerable<SearchToPlaceHint> Hints => new List<SearchToPlaceHint>();

        /// <summary>
        /// Gets a list of all supported file types. The Document Manager will display these in the open dialog.
        /// </summary>
        public IReadOnlyList<SupportedFileTypes> SupportedFileTypes => this.fileTypes;

        /// <summary>
        /// Initialise the extension.
        /// </summary>
        /// <param name="hostIn">
        /// The host.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// Thrown when the host is not a file support host.
        /// </exception>
        public override Task InitialiseExtensionAsync(IStudioExtensionHost hostIn)
        {
            // The host must be a file-support host, because saving relies on its sensor and
            // reading queries.
            this.host = hostIn as IFileSupportExtensionHost;

            if (this.host is null)
            {
                throw new NotSupportedException();
            }

            // All three types are registered as write-only, since OpenFile always throws.
            this.fileTypes.Add(new SupportedFileTypes() { CanRead = false, CanWrite = true, Description = "Microsoft Excel Workbook", Extension = "xls" });
            this.fileTypes.Add(new SupportedFileTypes() { CanRead = false, CanWrite = true, Description = "Microsoft Excel 2007 Workbook", Extension = "xlsx" });
            this.fileTypes.Add(new SupportedFileTypes() { CanRead = false, CanWrite = true, Description = "Comma-Separated Values", Extension = "csv" });

            return Task.Delay(0);
        }

        /// <summary>
        /// Execute the given hint
        /// </summary>
        /// <param name="hintID">The ID of the hint to execute</param>
        public override Task ExecuteSearchHintAsync(Guid hintID)
        {
            return Task.Delay(0);
        }

        /// <summary>
        /// Gets the weighting of this extension's help.
        /// </summary>
        /// <param name="audience">The target audience to use to tailor the file</param>
        public override int GetHelpWeighting(BuildType audience)
        {
            return 10000;
        }

        /// <summary>
        /// Opening files is not supported by this extension.
        /// </summary>
        /// <param name="documentID">
        /// The document id.
        /// </param>
        /// <param name="filename">
        /// The path + file name to the file that needs to be opened.
        /// </param>
        /// <param name="earliest">
        /// The earliest point of data to plot.
        /// </param>
        /// <param name="latest">
        /// The latest point of data to plot.
        /// </param>
        /// <exception cref="NotSupportedException">
        /// Always thrown.
        /// </exception>
        public bool OpenFile(Guid documentID, string filename, DateTimeOffset earliest, DateTimeOffset latest)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Save the visible data in a document to the given file with the chosen options. Unchosen
        /// options still need to be accommodated. E.g. if user doesn't choose to save the log readings,
        /// but instead, chooses sensors, this must be accommodated. Future versions of TDS may potentially
        /// select all options from file by default.
        /// </summary>
        /// <param name="documentID">
        /// The document id to use to access the tables in the database. It will contain the PoP
        /// which can then be used to access all the data for the chart display as it exists.
        /// </param>
        /// <param name="result">
        /// The result from the result of the file options page.
        /// </param>
        public bool SaveFile(Guid documentID, SaveAsOptionsPageResult result)
        {
            // Readings are fetched only for the start and end times the user chose; everything
            // else is filtered in the exporter.
            DocumentExcelExporter.SaveExcelFile(documentID, this.host, this.DisplayFormat, this.host.GetReadingsBetween(documentID, result.StartTime, result.EndTime), result);

            return true;
        }

        /// <summary>
        /// Shows the options page for the chosen file type and returns the chosen settings.
        /// </summary>
        /// <param name="windowHandle">
        /// The window handle.
        /// </param>
        /// <param name="documentId">
        /// The document ID.
        /// </param>
        /// <param name="fileExtension">
        /// The file extension.
        /// </param>
        /// <param name="startTime">
        /// The start time.
        /// </param>
        /// <param name="endTime">
        /// The end time.
        /// </param>
        /// <param name="populateResult">
        /// The populate result.
        /// </param>
        /// <returns>
        /// The <see cref="SaveAsOptionsPageResult"/>.
        /// </returns>
        public SaveAsOptionsPageResult ShowSaveAsOptionsPage(nint windowHandle, Guid documentId, string fileExtension, DateTime startTime, DateTime endTime, SaveAsOptionsPageResult populateResult)
        {
            List<KeyValuePair<int, Tuple<DateTime, DateTime>>> logList = new();

            if (!string.IsNullOrWhiteSpace(fileExtension))
            {
                // fileExtension may arrive as "ext|json", where the JSON is a list of log
                // id/time-range pairs; the part before the pipe becomes the real extension.
                if (fileExtension.Contains("|"))
                {
                    string jsonIn = fileExtension.Split('|')[1];
                    fileExtension = fileExtension.Split('|')[0];
                    if (!string.IsNullOrEmpty(jsonIn))
                    {
                        // A malformed JSON payload makes the deserializer throw here, before any
                        // dialog is shown.
                        logList = JsonSerializer.Deserialize<List<KeyValuePair<int, Tuple<DateTime, DateTime>>>>(jsonIn);
                    }
                }
            }


            // A populateResult that is not a CSV result becomes null here, and a fresh result is
            // created if the user confirms.
            CSVSaveAsOptionsPageResult pageResult = populateResult as CSVSaveAsOptionsPageResult;
            IReadOnlyDictionary<SerialKey, ISensorSettings> serialKeyAndSensorSettings = this.host.RequestSensorInformationForDocument(documentId);

            if (fileExtension == "csv") // If csv, we show csv options so the user can select a separator
            {
                using CSVOptionsForm form = new(serialKeyAndSensorSettings, startTime, endTime, this.DisplayFormat, pageResult);
                DialogResult result = form.ShowDialog(Control.FromHandle(windowHandle));
                if (result == DialogResult.OK)
                {
                    // A newly created result has an empty file name, so the caller has to set the
                    // target file before SaveFile runs, because the exporter picks the format from
                    // that name.
                    pageResult ??= new CSVSaveAsOptionsPageResult(string.Empty);

                    pageResult.StartTime = form.StartTime;
                    pageResult.EndTime = form.EndTime;

                    pageResult.InstrumentSubSet = form.InstrumentSerialList;
                    pageResult.SensorSubSet = form.SensorSerialList;

                    // The separator is only set on the CSV path; on the Excel path below it stays
                    // unset, which GetSeparator treats as comma.
                    pageResult.Seporator = form.Separator;

                    pageResult.NewestToOldest = form.NewestToOldest;
                }
            }
            else // For all other types of Excel (xls & xlsx) we show Excel options to select Logs
            {
                using ExcelOptionsForm form = new(serialKeyAndSensorSettings, startTime, endTime, this.DisplayFormat, populateResult, logList);
                DialogResult result = form.ShowDialog(Control.FromHandle(windowHandle));
                if (result == DialogResult.OK)
                {
                    // The Excel dialog still produces a CSV result, because that is the only
                    // concrete result type this extension creates.
                    pageResult ??= new CSVSaveAsOptionsPageResult(string.Empty);

                    pageResult.StartTime = form.StartTime;
                    pageResult.EndTime = form.EndTime;

                    pageResult.InstrumentSubSet = form.InstrumentSerialList;
                    pageResult.SensorSubSet = form.SensorSerialList;

                    // LogsSubSet is set only here, so CSV exports never get a Log column.
                    pageResult.LogsSubSet = form.LogList;

                    pageResult.NewestToOldest = form.NewestToOldest;
                }
            }
            // If the dialog is cancelled, whatever was passed in (or an empty result) is returned
            // unchanged rather than null.
            return pageResult ?? new CSVSaveAsOptionsPageResult(string.Empty); // Returning at least some value so file type download can work
        }

        /// <summary>
        /// A protected helper method to execute the Dispose logic.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Gets the file that describes how to use this extension.
        /// </summary>
        /// <param name="audience">The target audience to use to tailor the file</param>
        /// <returns>
        /// An empty help file.
        /// </returns>
        public override byte[] GetHelpFile(BuildType audience)
        {
            return new byte[0];
        }

        /// <summary>
        /// Gets the faq file that describes frequently asked questions for this extension.
        /// </summary>
        /// <param name="audience">The target audience to use to tailor the file</param>
        /// <returns>
        /// An empty string.
        /// </returns>
        public override string GetFAQContent(BuildType audience)
        {
            return string.Empty;
        }
    }
}
