/*
 * Lets the user build a list of .msdb files and merge their probes and readings into one new file.
 * The add and delete buttons edit a DataTable bound to the grid, and the merge button then asks
 * for an output path. It loads every listed source into a Document, gathers each source's logger
 * notes and sums the expected reading count. A BackgroundWorker then copies probe types, probes
 * and readings into a fresh Document, reporting progress, and saves it. On success the form opens
 * the result through the injected callback and closes with OK.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Standard;
using TORLANOR.ThermaDataStudio.Win32.Properties;
using DevExpress.Utils;
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using DataViewerPipelineCommon.Standard;
using DataViewerPipelineCommon;
using MSDataSource.AddInViews.Standard;
using MSDataViewer.AddInViews.Standard;

namespace TORLANOR.ThermaDataStudio
{
	/// <summary>
	/// Shows as a dialog with two layouts: the file list with its buttons, and a progress panel
	/// that ToggleViews swaps in during a merge.
	/// </summary>
	internal class MergeFilesForm : XtraForm
	{
	    /// <summary>
	    /// Called with the output path once the background merge finishes without error, so the
	    /// caller can open the merged file.
	    /// </summary>
	    public Action<string> openfileFunc { get; set; }

	    /// <summary>
	    /// Summed in buttonMerge_Click as readings times probes for each loaded source; DoWork
	    /// divides by it to turn the count of written readings into a percentage.
	    /// </summary>
	    private int _totalNumberOfReadings = 0;
		private string _outputFileName;
		private bool _overwrite;

		/// <summary>
		/// Fix up potential \\ issues for UNC Paths as file names are passed as ODBC strings with \\ used as a control character
		/// </summary>
		/// <param name="fn"></param>
		/// <returns></returns>
		internal static string FixUNCPaths(string fn)
		{
			// For example "\\server\share\a.msdb" becomes "\\\\server\share\a.msdb", while a drive
			// path such as "C:\a.msdb" is returned unchanged.
			if (fn.StartsWith(@"\\"))
			{
				return @"\\" + fn;
			}

			return fn;
		}

		/// <summary>
		/// Set when DoWork starts and cleared in RunWorkerCompleted; DoWork returns at once if it
		/// is already set.
		/// </summary>
		private bool _busy;

		Func<List<IStudioExtension>> getAddIns;

		/// <summary>
		/// Backs the grid; column 2 is FullPath, which MFRowExists reads by index, so the column
		/// order from InitMF must be kept.
		/// </summary>
		private DataTable mergeFiles;

		private readonly ILoggerFactory logFactory;

		private IDisplayFormat displayFormat;

		private readonly IFormFactory ff;
		private readonly IConfiguration appConfig;

		private IContainer components;
		private SimpleButton buttonAdd;
		private SimpleButton buttonDelete;
		private SimpleButton buttonMerge;
		private SimpleButton buttonCancel;
		private BackgroundWorker backgroundWorker1;
		private Panel panel1;
		private LabelControl label1;
		private ProgressBar progressBar1;
		private SimpleButton buttonOK;
		private GridControl gridControl1;
		private GridView gridView1;
		private GridColumn Filename;
		private GridColumn DateCreatedModified;
		private GridColumn FullPath;
		private TablePanel tablePanel1;
		private TablePanel tablePanel2;

        /// <summary>
        /// Construct the form
        /// </summary>
        /// <param name="openFileFunc"></param>
        /// <param name="getAddInsParameter"></param>
        /// <param name="logFactory"></param>
        public MergeFilesForm(Action<string> openFileFunc,
			Func<List<IStudioExtension>> getAddInsParameter, ILoggerFactory logFactory,
			IDisplayFormat displayFormat,
			IFormFactory ff, IConfiguration appConfig)
		{
			// InitMF must run before the grid is bound below, or the DataSource would be set to
			// null.
			InitializeComponent();

		    this.openfileFunc = openFileFunc;

			this.getAddIns = getAddInsParameter;

			this.logFactory = logFactory;

			// Delete needs at least one row and Merge needs at least two, so both start disabled
			// on an empty list.
			this.buttonDelete.Enabled = false;
			this.buttonMerge.Enabled = false;

			this.buttonOK.Visible = false;

			backgroundWorker1.WorkerReportsProgress = true;

			this.displayFormat = displayFormat;

			this.ff = ff;
			this.appConfig = appConfig;

			InitMF();

			this.gridControl1.DataSource = this.mergeFiles;
		}

		private void MergeFilesForm_Load(object sender, EventArgs e)
		{

		}

		private void InitMF()
		{
		    this.mergeFiles = new DataTable("MergeFiles_");

            this.mergeFiles.Columns.Add("Filename");
			this.mergeFiles.Columns.Add("DateCreatedModified");
            this.mergeFiles.Columns.Add("FullPath");
		}

		private int MFCount()
		{
			return this.mergeFiles.Rows.Count;
		}

        private void MFAddRow(string filename, string date, string fullpath)
		{
            this.mergeFiles.Rows.Add(filename, date, fullpath);
		}

        /// <summary>
        /// Compares against the full path, ignoring case, so two files with the same name in
        /// different folders are both allowed.
        /// </summary>
        private bool MFRowExists(string filename)
		{
            foreach (DataRow dr in this.mergeFiles.Rows)
			{
                if (dr.ItemArray[2].ToString().Equals(filename, StringComparison.InvariantCultureIgnoreCase))
	            {
		            return true;
	            }
			}

            return false;
		}

		/// <summary>
		/// Builds description|pattern pairs for the open dialog: an all-supported entry, the
		/// application's database type, and all files.
		/// </summary>
		private string GetOfdFilter()
		{
		    var possibleFiles = new StringBuilder();

            possibleFiles.Append(Resources.ApplicationName + " Database(*.msdb)|*.msdb|");
            possibleFiles.Append("All Files|*.*");
            return @"All Supported Formats(*.msdb,|*.msdb|" + possibleFiles.ToString();
		}

		/// <summary>
		/// Files already in the list, matched by full path, are not added again; they are collected
		/// and reported in one warning after the rest are added.
		/// </summary>
		private void buttonAdd_Click(object sender, EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = GetOfdFilter();
			ofd.CheckFileExists = true;
			ofd.CheckPathExists = true;
			ofd.Multiselect = true;
			ofd.Title = Resources.MergeFilesForm_buttonAdd_Click_Choose_Files_to_merge;

			using (ofd)
			{
				if (ofd.ShowDialog(this) == DialogResult.OK)
				{
					var existingFiles = new List<string>();
					foreach (string fileName in ofd.FileNames)
					{
						// add the selected filenames to the list view, ensuring we don't display pre-existing entries
						if (this.MFRowExists(fileName))
						{
							existingFiles.Add(fileName);
						}
						else
						{
							// add the file here
	                        this.MFAddRow(Path.GetFileName(fileName),
								displayFormat.FormatDateTime(File.GetLastWriteTime(fileName)),
								fileName);
						}
					}

					if (existingFiles.Count > 0)
					{
						var stringBuilder = new StringBuilder();
						stringBuilder.AppendLine(@"The following items already exist in the list:");
						stringBuilder.AppendLine();
						foreach (var s in existingFiles)
						{
							stringBuilder.AppendLine(s);
						}

						stringBuilder.AppendLine();

						XtraMessageBox.Show(stringBuilder.ToString(), @"Warning");
					}

	                // Recomputed after every add so the button states match the row count, e.g.
	                // one file enables Delete but not Merge.
	                this.buttonDelete.Enabled = (this.MFCount() > 0);
	                this.buttonMerge.Enabled = (this.MFCount() > 1);
				}

				// The grid is rebound even when the dialog was cancelled.
				this.gridControl1.DataSource = this.mergeFiles;
			}
		}

		/// <summary>
		/// Any answer other than No removes the selected rows. Deleting through the grid view
		/// removes them from the bound DataTable, so MFCount sees the new count.
		/// </summary>
		private void buttonDelete_Click(object sender, EventArgs e)
		{
			if (gridView1.GetSelectedRows().Length > 0)
			{
				// Confirm action
				if (XtraMessageBox.Show(
					    $@"Are you sure you want to remove {gridView1.GetSelectedRows().Length} items?" +
					    Environment.NewLine +
					    Environment.NewLine, @"Confirmation",
					    MessageBoxButtons.YesNo) != DialogResult.No)
				{
                    this.gridView1.DeleteSelectedRows();

                    this.buttonDelete.Enabled = (this.MFCount() > 0);
                    this.buttonMerge.Enabled = (this.MFCount() > 1);
                }
			}
			else
			{
				XtraMessageBox.Show(@"No items have been selected!", @"Error");
			}
		}

		/// <summary>
		/// Filled on the UI thread in buttonMerge_Click and read by DoWork on the worker thread;
		/// the loaded sources stay open for the whole merge.
		/// </summary>
		private List<Document> documents = new List<Document>();
		/// <summary>
		/// Each source adds one block from GenerateNotesString; DoWork stores the joined text as
		/// the merged file's notes.
		/// </summary>
		private StringBuilder notesForTarget = new StringBuilder();

		/// <summary>
		/// Nothing happens if the save dialog is cancelled. Otherwise every listed .msdb is loaded
		/// first, so the reading total is known before the worker starts.
		/// </summary>
		private void buttonMerge_Click(object sender, EventArgs e)
		{
			if (!this.SelectOutputFile(out this._outputFileName, out this._overwrite))
			{
				return;
			}

			this.documents.Clear();

			foreach (DataRow dr in this.mergeFiles.Rows)
			{
				// Only paths ending in "msdb", ignoring case, are loaded; other rows stay in the
				// list but add no data.
				if (dr["FullPath"].ToString().ToLowerInvariant().EndsWith("msdb"))
				{
                    // Doubled backslashes collapse to single ones. "C:\\data\\a.msdb" becomes
                    // "C:\data\a.msdb"; a UNC path "\\server\x.msdb" first becomes
                    // "\server\x.msdb", and the check below restores its leading "\\".
                    string msdb = dr["FullPath"].ToString().Replace(@"\\", @"\");
                    if (dr["FullPath"].ToString().StartsWith(@"\\") && !msdb.StartsWith(@"\\"))
                    {
                        msdb = @"\" + msdb;
                    }

                    // A source that fails to load is reported and skipped; the merge goes on with
                    // the others.
                    try
                    {
	                    var sourceDocument = new Document(
		                    _displayFormat: this.displayFormat,
		                    colour: Color.Blue,
		                    getWallValues: null,
		                    getAdditionalInformation: null,
		                    forms: ff,
		                    logger: logFactory.CreateLogger<Document>(), appConfig);
	                    sourceDocument.Load(msdb, UpdateLoadingCallback: null);

	                    this.notesForTarget.AppendLine(GenerateNotesString(msdb, new LogAdditionalInformation3(
		                    sourceDocument.GetAddInSettings(SpecialGuids.LogAdditionalInformation))));

						this.documents.Add(sourceDocument);
	                    // For example 1000 readings on 4 probes adds 4000 to the total.
	                    _totalNumberOfReadings +=
		                    (int)(sourceDocument.NumberOfReadings * sourceDocument.RequestListOfProbes().Count);
                    }
                    catch (Exception ex)
                    {
                        XtraMessageBox.Show(ex.ToString(), @"Error during merge");
                    }

				}
			}

			this.ToggleViews(showProgressBar: true);

			// The completion and progress handlers are attached here, while DoWork is attached in
			// InitializeComponent.
			this.backgroundWorker1.DoWork += backgroundWorker1_DoWork;
            this.backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;
            this.backgroundWorker1.ProgressChanged += backgroundWorker1_ProgressChanged;

            var list = new string[this.MFCount()];
            int i = 0;

            foreach (DataRow dr in this.mergeFiles.Rows)
            {
                list[i] = dr["FullPath"].ToString();
                i++;
            }

            // RunWorkerAsync throws InvalidOperationException if the worker is already running, so
            // it is only called when idle.
            if (!this.backgroundWorker1.IsBusy)
            {
                this.backgroundWorker1.RunWorkerAsync(list);
            }

		}

		/// <summary>
		/// Toggle between simple buttons and progress bar 
		/// </summary>
		/// <param name="showProgressBar"></param>
		private void ToggleViews(bool showProgressBar)
		{
			this.tablePanel2.Visible = !showProgressBar;
			this.panel1.Visible = showProgressBar;

			// Heights are given at 96 DPI and scaled to the current DPI; at 144 DPI the progress
			// view is 150 × 1.5 = 225 pixels tall.
			this.Height = (int)((showProgressBar ?  150 : 482) * (DeviceDpi / 96.0d));
		}

		/// <summary>
		/// Only visible after a failed merge; it brings back the file list so the user can try
		/// again.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			this.ToggleViews(showProgressBar: false);

			this.buttonOK.Visible = false;
		}

		/// <summary>
		/// Runs on the worker thread and touches no controls; progress reaches the UI only through
		/// ReportProgress. An exception thrown here reaches RunWorkerCompleted as e.Error.
		/// </summary>
		private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
		{
			if (_busy)
			{
				return;
			}

			_busy = true;

			var readingWritten = 0;
			BackgroundWorker w = (BackgroundWorker)sender;

			// With 4000 readings one step is 40. Below 100 readings integer division gives 0,
			// which is raised to 1 so progress still advances.
			var onePercentOfReadings = _totalNumberOfReadings / 100;
			if (onePercentOfReadings < 1)
			{
				onePercentOfReadings = 1;
			}

			var lastProgressUpdateVal = 0;

			var newOne = new Document(
				_displayFormat: this.displayFormat,
				colour: Color.Blue,
				getWallValues: null,
				getAdditionalInformation: null,
				forms: ff,
				logger: logFactory.CreateLogger<Document>(), appConfig);
			newOne.IsReadOnly = false;

			var newLal = new LogAdditionalInformation3();
			newLal.Notes = notesForTarget.ToString();
			newOne.SetAddInSettings(SpecialGuids.LogAdditionalInformation, newLal.Serialize());

			// Becomes true if any sensor in any source has a name other than SENSOR 1 to 4,
			// ignoring case. Then probes keep their names; otherwise each name gets a port suffix
			// from its serial number.
			bool listMatches = false;
			foreach (var d in documents)
			{
				foreach (var probe in d.GetSensorInformation())
				{
					var sensorName = probe.Value.SensorName.ToUpperInvariant();
					if (string.CompareOrdinal(sensorName, "SENSOR 1") != 0 &&
					    string.CompareOrdinal(sensorName, "SENSOR 2") != 0 &&
					    string.CompareOrdinal(sensorName, "SENSOR 3") != 0 &&
					    string.CompareOrdinal(sensorName, "SENSOR 4") != 0)
					{
						listMatches = true;
					}
				}
			}

			// for each document find the probes, serial numbers and types
			foreach (var doc in documents)
			{
				try
				{
					// Map each source's type and probe ids to the ids created in the merged
					// document; they are rebuilt for each source so ids from one file never
					// resolve against another.
					ConcurrentDictionary<int, int> typeIdTranslate = new ConcurrentDictionary<int, int>();
					ConcurrentDictionary<int, int> probeIdTranslate = new ConcurrentDictionary<int, int>();

					foreach (var p in doc.GetListOfProbeTypes(false))
					{
						typeIdTranslate[p.iProbeTypeID] = newOne.AddNewProbeType(
							null, 
							p.TypeName, 
							p.MaximumNoDecimalPlaces,
							p.ProbeImage,
							p.ViewerMayAlterTrim, 
							p.ViewerMayAlterAlarmLimits, 
							p.isGuaranteedSimultaneous, 
							p.ViewerMayAlterName,
							true).Value;
					}

					// Every probe of the source is added to the merged document, so probes from
					// different files stay separate even if they share a name.
					foreach (var p in doc.RequestListOfProbes())
					{
						// A probe whose type was not in the listed types gets an "Unknown probe"
						// type, but only when the type id is negative. A missing non-negative id
						// makes the lookup below throw, and the catch then ends the merge with an
						// error.
						if (!typeIdTranslate.ContainsKey(p.ProbeType.iProbeTypeID))
						{
							if (p.ProbeType.iProbeTypeID < 0)
							{
								using (var ms = new MemoryStream(new byte[0]))
								{
									typeIdTranslate[p.ProbeType.iProbeTypeID] = newOne.AddNewProbeType(null,
										"Unknown probe",
										1,
										ms,
										false, false,
										false,
										false,
										true).Value;
								}
							}
						}

						if (listMatches)
						{
							probeIdTranslate[p.iProbeID] = newOne.AddNewProbe(
								null,
								p.Name, 
								p.SerialNumber,
								(MSDataViewer.AddInViews.Standard.IProbeTypeInformation)newOne.GetProbeType(
									typeIdTranslate[p.ProbeType.iProbeTypeID],
									false),
								p.LastReading, 
								p.LastReadingTime, 
								p.HighLimit, 
								p.LowLimit, 
								p.Offset,
								p.LastCalibrationDate, 
								(MSDataSource.AddInViews.Standard.ProbeTypeClass)p.ProbeTypeClass, 
								false,
								true,
								false, false, false).Value;

							continue;
						}

						// With a name "Sensor 1" and a StripProbeIndex result X, the merged name
						// becomes "Sensor 1[X]"; an empty result leaves the name as it is.
						string name = p.Name;
						
						string portName = StripProbeIndex(p.SerialNumber);

						if (!string.IsNullOrEmpty(portName))
						{
							name = $"{p.Name}[{portName}]";
						}

						probeIdTranslate[p.iProbeID] = newOne.AddNewProbe(
							null,
							name, 
							p.SerialNumber,
							(MSDataViewer.AddInViews.Standard.IProbeTypeInformation)newOne.GetProbeType(
								typeIdTranslate[p.ProbeType.iProbeTypeID],
								false),
							p.LastReading, 
							p.LastReadingTime, 
							p.HighLimit, 
							p.LowLimit, 
							p.Offset,
							p.LastCalibrationDate, 
							(MSDataSource.AddInViews.Standard.ProbeTypeClass)p.ProbeTypeClass, 
							false,
							true,
							false, false, false).Value;
					}

					// Each row's timestamp is decoded once and shared by every reading in that
					// row; readings are written under the translated probe id.
					var rows = doc.GetNumberOfRows();

					Trace.WriteLine("Processing " + rows.ToString() + " rows");

					for (var row = 0; row < rows; row++)
					{
						var t = doc.GetRow(row);

						var newWhen = this.MakeDateTime(t.GetDateTime());
						foreach (var probeId in probeIdTranslate.Keys)
						{
							var value = t.GetReadingForProbe(probeId);
							if (value != null)
							{
								newOne.AddReading(probeIdTranslate[probeId], value.Value, newWhen, 0);
								readingWritten++;

								// Reports roughly once per step. With a step of 40 and 4000
								// readings, the 41st reading moves lastProgressUpdateVal to 40 and
								// reports 41 × 100 / 4000 = 1 percent. Values over 100 are capped.
								if (readingWritten > lastProgressUpdateVal + onePercentOfReadings)
								{
									lastProgressUpdateVal += onePercentOfReadings;
									var progressUpdate = (readingWritten * 100) / _totalNumberOfReadings;

									if (progressUpdate > 100)
									{
										progressUpdate = 100;
									}

									if (w.WorkerReportsProgress)
									{

										w.ReportProgress(progressUpdate);
									}
								}
							}
							else
							{
								// A probe with no value in this row is skipped and nothing is
								// written for it.
								if (Debugger.IsAttached)
								{
									Debugger.Break();
								}
							}
						}
					}
				}
				catch
				{
					if(Debugger.IsAttached)
						Debugger.Break();
					// The rethrow ends DoWork, so later sources are not processed and the file is
					// not saved; RunWorkerCompleted then shows the error.
					throw;
				}
			}

			// Written only after every source is copied; the output path gets the same UNC
			// doubling used for ODBC-style names.
			newOne.Save(FixUNCPaths(this._outputFileName), false);

		}

		/// <summary>
		/// Returns the normalised serial when the whole value parses as a SerialKey. Otherwise it
		/// looks at the last colon: if 1, 2, 3 or 4 follows, it retries with the text up to that
		/// digit, so "S:3x" is tried as "S:3". Any other case gives an empty string.
		/// </summary>
		private string StripProbeIndex(string serialNumber)
		{
			if (SerialKey.TryParse(serialNumber, out var serialKey))
			{
				// serial number is okay to use
				return serialKey.ToSerialNumberString();
			}

			// remove the port for RC5
			var idx = serialNumber.LastIndexOf(':');

			if (idx >= 0)
			{
				if ((serialNumber[idx+1] == '1') ||
				    (serialNumber[idx + 1] == '2') ||
				    (serialNumber[idx + 1] == '3') ||
				    (serialNumber[idx + 1] == '4'))
				{
					if (SerialKey.TryParse(serialNumber.Substring(0, idx) + ":" + serialNumber[idx + 1], out var serialKeyOnePort))
					{
						return serialKeyOnePort.ToSerialNumberString();
					}
				}

				return string.Empty;
			}

			return string.Empty;
		}

		/// <summary>
		/// A DateTime cell holds its value as the text of a DateTime.ToBinary long, which is parsed
		/// and decoded here; any other cell type gives the current time.
		/// </summary>
		private DateTime MakeDateTime(IDataTableRowValue dataTableRowValue)
		{
			if (dataTableRowValue.ItemType == typeof(DateTime))
			{
				return DateTime.FromBinary(long.Parse(dataTableRowValue.ItemValue));
			}

			if (Debugger.IsAttached)
			{
				Debugger.Break();
			}

			return DateTime.Now;
		}

		private static string GetDateTimeString(DateTime value, IDisplayFormat displayFormat)
		{
			return displayFormat.FormatDateTime(value);
		}

		/// <summary>
		/// Builds one block: "[file name]", a blank line, then the logger type, serial, acquisition
		/// time, clock details and unit, each only when set, then "Notes:" and the source's own
		/// notes.
		/// </summary>
		private string GenerateNotesString(string fileName, LogAdditionalInformation logAdditionalInformation)
		{
			var stringBuilder = new StringBuilder();

			stringBuilder.AppendLine("[" + Path.GetFileNameWithoutExtension(fileName) + "]");
			stringBuilder.AppendLine(string.Empty);

			if (!string.IsNullOrEmpty(logAdditionalInformation.LoggerType))
			{
				stringBuilder.Append($@"Logger Type: ");
				stringBuilder.AppendLine(logAdditionalInformation.LoggerType);
			}

			if (!string.IsNullOrEmpty(logAdditionalInformation.LoggerSerialNumber))
			{
				stringBuilder.Append($@"Logger Serial Number: ");
				stringBuilder.AppendLine(logAdditionalInformation.LoggerSerialNumber);
			}

			// DateTimeOffset.MinValue counts as unset. TimeSpan.ToString writes "-" for negative
			// offsets but no sign for positive ones, so "+" is added: +1 hour gives "UTC+01:00:00"
			// and -5 hours gives "UTC-05:00:00".
			if (logAdditionalInformation.AcquisitionTime > DateTimeOffset.MinValue)
			{
				stringBuilder.Append($@"Acquired on ");
				stringBuilder.Append(GetDateTimeString(logAdditionalInformation.AcquisitionTime.DateTime, displayFormat));
				stringBuilder.Append(@", UTC");
				if (logAdditionalInformation.AcquisitionTime.Offset.TotalSeconds >= 0)
				{
					stringBuilder.Append(@"+");
				}

				stringBuilder.AppendLine(logAdditionalInformation.AcquisitionTime.Offset.ToString());
			}

			if (logAdditionalInformation.LoggerInternalClockAtAcquisition > DateTimeOffset.MinValue)
			{
				stringBuilder.Append($@"When logger internal clock read ");
				stringBuilder.AppendLine(GetDateTimeString(logAdditionalInformation.LoggerInternalClockAtAcquisition.DateTime, displayFormat));
				stringBuilder.Append(
					@"The logger time was synchronised to a PC with a timezone setting of UTC");
				if (logAdditionalInformation.LoggerInternalClockAtAcquisition.Offset.TotalSeconds >= 0)
				{
					stringBuilder.Append(@"+");
				}

				stringBuilder.AppendLine(logAdditionalInformation.LoggerInternalClockAtAcquisition.Offset.ToString());
			}

			if (logAdditionalInformation.LogAcquiredByDeviceIn != LogAdditionalInformationAcquiredIn.NotSpecified)
			{
				stringBuilder.Append($@"Log Captured (by logger) in ");
				stringBuilder.AppendLine(MakeString(logAdditionalInformation.LogAcquiredByDeviceIn));
			}

			stringBuilder.AppendLine(@"Notes:");

			stringBuilder.AppendLine(logAdditionalInformation.Notes);

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Any value other than the two named units, including ones added to the enum later, falls
		/// back to "Celsius".
		/// </summary>
		private static string MakeString(LogAdditionalInformationAcquiredIn value)
		{
			switch (value)
			{
				case LogAdditionalInformationAcquiredIn.Celsius:
					return @"Celsius";

				case LogAdditionalInformationAcquiredIn.Fahrenheit:
					return @"Fahrenheit";
			}

			return @"Celsius";
		}

		/// <summary>
		/// Runs on the UI thread. The label changes only when a string user state is passed; a null
		/// state leaves its text as it is.
		/// </summary>
		private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			this.progressBar1.Value = e.ProgressPercentage;
			if (e.UserState != null)
			{
				this.label1.Text = (string)e.UserState;
			}
		}

		/// <summary>
		/// On success the merged file is opened and the dialog closes with OK. On error the message
		/// is shown and the OK button offers a way back to the list. A cancelled run does neither.
		/// _busy is cleared in every case.
		/// </summary>
		private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error == null && !e.Cancelled)
			{
                openfileFunc(_outputFileName);
				this.DialogResult = DialogResult.OK;
			}
			else if (e.Error != null)
			{
				XtraMessageBox.Show(e.Error.ToString(), @"Error during merge");
				this.buttonOK.Visible = true;
			}

			_busy = false;
		}

		/// <summary>
		/// Obtain output file to save the merged file as.
		/// </summary>
		/// <param name="fileName">Resulting filename to save as</param>
		/// <param name="overWriteFile">Resulting value for whether the selected file exists and whether we should overwrite it or not.</param>
		/// <returns>True if user has selected a save file</returns>
		private bool SelectOutputFile(out string fileName, out bool overWriteFile)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = Resources.MSDB_FILE_FILTER;
			saveFileDialog.OverwritePrompt = false;

			using (var sfd = saveFileDialog)
			{
				string tempFilename = string.Empty;
				bool tempOverwrite = false;

				bool? response = null;
				while (response == null)
				{
					if (sfd.ShowDialog() == DialogResult.OK)
					{
						if (File.Exists(sfd.FileName))
						{
							if (XtraMessageBox.Show(this,
								"File exists. Overwrite?",
								"Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
								MessageBoxDefaultButton.Button2) == DialogResult.Yes)
							{
								tempFilename = sfd.FileName;
								tempOverwrite = true;
								response = true;
							}
						}
						else
						{
							tempFilename = sfd.FileName;
							tempOverwrite = true;
							response = true;
						}
					}
					else
					{
						response = false;
					}
				}

				fileName = tempFilename;
				overWriteFile = tempOverwrite;
				return (bool)response;
			}
		}

		/// <summary>
		/// Disposes the designer components along with the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets up both layouts: tablePanel2 holds the read-only grid in a 90% column beside a 10%
		/// button column, and panel1 holds the label, progress bar and OK button. Text and sizes
		/// come from the form's resources.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MergeFilesForm));
			this.buttonAdd = new SimpleButton();
			this.buttonCancel = new SimpleButton();
			this.buttonMerge = new SimpleButton();
			this.buttonDelete = new SimpleButton();
			this.gridControl1 = new GridControl();
			this.gridView1 = new GridView();
			this.Filename = new GridColumn();
			this.DateCreatedModified = new GridColumn();
			this.FullPath = new GridColumn();
			this.backgroundWorker1 = new BackgroundWorker();
			this.panel1 = new Panel();
			this.tablePanel1 = new TablePanel();
			this.label1 = new LabelControl();
			this.buttonOK = new SimpleButton();
			this.progressBar1 = new ProgressBar();
			this.tablePanel2 = new TablePanel();
			((ISupportInitialize)(this.gridControl1)).BeginInit();
			((ISupportInitialize)(this.gridView1)).BeginInit();
			this.panel1.SuspendLayout();
			((ISupportInitialize)(this.tablePanel1)).BeginInit();
			this.tablePanel1.SuspendLayout();
			((ISupportInitialize)(this.tablePanel2)).BeginInit();
			this.tablePanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.tablePanel2.SetColumn(this.buttonAdd, 1);
			this.buttonAdd.Name = "buttonAdd";
			this.tablePanel2.SetRow(this.buttonAdd, 0);
			this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.tablePanel2.SetColumn(this.buttonCancel, 1);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.tablePanel2.SetRow(this.buttonCancel, 3);
			// 
			// buttonMerge
			// 
			resources.ApplyResources(this.buttonMerge, "buttonMerge");
			this.tablePanel2.SetColumn(this.buttonMerge, 1);
			this.buttonMerge.Name = "buttonMerge";
			this.tablePanel2.SetRow(this.buttonMerge, 2);
			this.buttonMerge.Click += new EventHandler(this.buttonMerge_Click);
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.tablePanel2.SetColumn(this.buttonDelete, 1);
			this.buttonDelete.Name = "buttonDelete";
			this.tablePanel2.SetRow(this.buttonDelete, 1);
			this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
			// 
			// gridControl1
			// 
			this.tablePanel2.SetColumn(this.gridControl1, 0);
			this.gridControl1.EmbeddedNavigator.Margin = ((Padding)(resources.GetObject("gridControl1.EmbeddedNavigator.Margin")));
			resources.ApplyResources(this.gridControl1, "gridControl1");
			this.gridControl1.MainView = this.gridView1;
			this.gridControl1.Name = "gridControl1";
			this.tablePanel2.SetRow(this.gridControl1, 0);
			this.tablePanel2.SetRowSpan(this.gridControl1, 5);
			this.gridControl1.ViewCollection.AddRange(new BaseView[] {
			this.gridView1});
			// 
			// gridView1
			// 
			this.gridView1.Columns.AddRange(new GridColumn[] {
			this.Filename,
			this.DateCreatedModified,
			this.FullPath});
			this.gridView1.DetailHeight = 619;
			this.gridView1.FixedLineWidth = 4;
			this.gridView1.GridControl = this.gridControl1;
			this.gridView1.Name = "gridView1";
			this.gridView1.OptionsCustomization.AllowFilter = false;
			this.gridView1.OptionsSelection.MultiSelect = true;
			this.gridView1.OptionsView.ShowGroupPanel = false;
			this.gridView1.VertScrollVisibility = ScrollVisibility.Always;
			// 
			// Filename
			// 
			resources.ApplyResources(this.Filename, "Filename");
			this.Filename.FieldName = "Filename";
			this.Filename.MinWidth = 33;
			this.Filename.Name = "Filename";
			this.Filename.OptionsColumn.AllowEdit = false;
			this.Filename.OptionsColumn.AllowFocus = false;
			this.Filename.OptionsColumn.AllowGroup = DefaultBoolean.False;
			this.Filename.OptionsColumn.AllowIncrementalSearch = false;
			this.Filename.OptionsColumn.AllowMerge = DefaultBoolean.False;
			this.Filename.OptionsColumn.AllowMove = false;
			this.Filename.OptionsColumn.AllowShowHide = false;
			this.Filename.OptionsColumn.AllowSort = DefaultBoolean.False;
			// 
			// DateCreatedModified
			// 
			resources.ApplyResources(this.DateCreatedModified, "DateCreatedModified");
			this.DateCreatedModified.FieldName = "DateCreatedModified";
			this.DateCreatedModified.MinWidth = 33;
			this.DateCreatedModified.Name = "DateCreatedModified";
			this.DateCreatedModified.OptionsColumn.AllowEdit = false;
			this.DateCreatedModified.OptionsColumn.AllowFocus = false;
			this.DateCreatedModified.OptionsColumn.AllowGroup = DefaultBoolean.False;
			this.DateCreatedModified.OptionsColumn.AllowIncrementalSearch = false;
			this.DateCreatedModified.OptionsColumn.AllowMerge = DefaultBoolean.False;
			this.DateCreatedModified.OptionsColumn.AllowMove = false;
			this.DateCreatedModified.OptionsColumn.AllowShowHide = false;
			this.DateCreatedModified.OptionsColumn.AllowSize = false;
			this.DateCreatedModified.OptionsColumn.AllowSort = DefaultBoolean.False;
			this.DateCreatedModified.OptionsColumn.FixedWidth = true;
			// 
			// FullPath
			// 
			resources.ApplyResources(this.FullPath, "FullPath");
			this.FullPath.FieldName = "FullPath";
			this.FullPath.MinWidth = 33;
			this.FullPath.Name = "FullPath";
			this.FullPath.OptionsColumn.AllowEdit = false;
			this.FullPath.OptionsColumn.AllowFocus = false;
			this.FullPath.OptionsColumn.AllowGroup = DefaultBoolean.False;
			this.FullPath.OptionsColumn.AllowIncrementalSearch = false;
			this.FullPath.OptionsColumn.AllowMerge = DefaultBoolean.False;
			this.FullPath.OptionsColumn.AllowMove = false;
			this.FullPath.OptionsColumn.AllowShowHide = false;
			this.FullPath.OptionsColumn.AllowSort = DefaultBoolean.False;
			// 
			// backgroundWorker1
			// 
			this.backgroundWorker1.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tablePanel1);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// tablePanel1
			// 
			resources.ApplyResources(this.tablePanel1, "tablePanel1");
			this.tablePanel1.Columns.AddRange(new TablePanelColumn[] {
			new TablePanelColumn(TablePanelEntityStyle.AutoSize, 25F),
			new TablePanelColumn(TablePanelEntityStyle.Absolute, 150F),
			new TablePanelColumn(TablePanelEntityStyle.Relative, 100F),
			new TablePanelColumn(TablePanelEntityStyle.AutoSize, 25F)});
			this.tablePanel1.Controls.Add(this.label1);
			this.tablePanel1.Controls.Add(this.buttonOK);
			this.tablePanel1.Controls.Add(this.progressBar1);
			this.tablePanel1.Name = "tablePanel1";
			this.tablePanel1.Rows.AddRange(new TablePanelRow[] {
			new TablePanelRow(TablePanelEntityStyle.Absolute, 26F),
			new TablePanelRow(TablePanelEntityStyle.Absolute, 26F),
			new TablePanelRow(TablePanelEntityStyle.Absolute, 40F),
			new TablePanelRow(TablePanelEntityStyle.Absolute, 26F),
			new TablePanelRow(TablePanelEntityStyle.Absolute, 26F)});
			// 
			// label1
			// 
			this.label1.Appearance.Font = ((Font)(resources.GetObject("label1.Appearance.Font")));
			this.label1.Appearance.Options.UseFont = true;
			this.tablePanel1.SetColumn(this.label1, 1);
			this.tablePanel1.SetColumnSpan(this.label1, 2);
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.tablePanel1.SetRow(this.label1, 1);
			// 
			// buttonOK
			// 
			this.tablePanel1.SetColumn(this.buttonOK, 1);
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.tablePanel1.SetRow(this.buttonOK, 3);
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			// 
			// progressBar1
			// 
			this.tablePanel1.SetColumn(this.progressBar1, 1);
			this.tablePanel1.SetColumnSpan(this.progressBar1, 2);
			resources.ApplyResources(this.progressBar1, "progressBar1");
			this.progressBar1.Name = "progressBar1";
			this.tablePanel1.SetRow(this.progressBar1, 2);
			// 
			// tablePanel2
			// 
			this.tablePanel2.Columns.AddRange(new TablePanelColumn[] {
			new TablePanelColumn(TablePanelEntityStyle.Relative, 90F),
			new TablePanelColumn(TablePanelEntityStyle.Relative, 10F)});
			this.tablePanel2.Controls.Add(this.buttonAdd);
			this.tablePanel2.Controls.Add(this.buttonDelete);
			this.tablePanel2.Controls.Add(this.buttonMerge);
			this.tablePanel2.Controls.Add(this.buttonCancel);
			this.tablePanel2.Controls.Add(this.gridControl1);
			resources.ApplyResources(this.tablePanel2, "tablePanel2");
			this.tablePanel2.Name = "tablePanel2";
			this.tablePanel2.Rows.AddRange(new TablePanelRow[] {
			new TablePanelRow(TablePanelEntityStyle.Absolute, 26F),
			new TablePanelRow(TablePanelEntityStyle.Absolute, 26F),
			new TablePanelRow(TablePanelEntityStyle.Absolute, 26F),
			new TablePanelRow(TablePanelEntityStyle.Absolute, 26F),
			new TablePanelRow(TablePanelEntityStyle.Absolute, 26F)});
			// 
			// MergeFilesForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.tablePanel2);
			this.Controls.Add(this.panel1);
			this.IconOptions.ShowIcon = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MergeFilesForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Show;
			this.TopMost = true;
			this.Load += new EventHandler(this.MergeFilesForm_Load);
			((ISupportInitialize)(this.gridControl1)).EndInit();
			((ISupportInitialize)(this.gridView1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((ISupportInitialize)(this.tablePanel1)).EndInit();
			this.tablePanel1.ResumeLayout(false);
			this.tablePanel1.PerformLayout();
			((ISupportInitialize)(this.tablePanel2)).EndInit();
			this.tablePanel2.ResumeLayout(false);
			this.tablePanel2.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
