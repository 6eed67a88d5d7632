/*
 * Shows a dialog that lets the user narrow an export to a time range and to one of three lists:
 * instruments, sensors or logs. The constructor fills those lists from the document's sensor
 * information and from a JSON add-in setting of log ranges. It also keeps name-to-key maps so that
 * the checked text items can be turned back into keys. Clicking a check box records it in
 * CurrentSelection, and each CheckedChanged handler acts only for that recorded choice, clearing
 * and disabling the other two lists. The caller reads the result properties after OK; a property
 * returns null when its group is not in use.
 */
using DevExpress.Utils.Layout;
using DevExpress.XtraEditors;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using static TORLANOR.ThermaDataStudio.Extension.Utils.DisplayFormatExtensions;

namespace TORLANOR.ThermaDataStudio
{
    internal class SaveAsOptions : XtraForm
    {
        #region Public Properties

        /// <summary>
        /// With the time range in use this returns the copy kept by StartTimeDTP_DateTimeChanged;
        /// otherwise it returns the editor's lower limit, which is the constructor's startTime.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                if (!chkExportAll.Checked && chkTimeRange.Checked)
                {
                    return this._startTime;
                }

                return this.StartTimeDTPMinDate;
            }
        }

        /// <summary>
        /// Mirrors StartTime: it returns the kept _endTime only when the time range is in use, and
        /// otherwise the editor's upper limit, which the constructor sets to endTime.
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                if (!chkExportAll.Checked && chkTimeRange.Checked)
                {
                    return this._endTime;
                }

                return this.EndTimeDTPMaxDate;
            }
        }

        public DateTime StartTimeDTPValue
        {
            get { return this.StartTimeDTP.DateTime; }
            set { this.StartTimeDTP.DateTime = value; }
        }

        public DateTime StartTimeDTPMaxDate
        {
            get { return this.StartTimeDTP.Properties.MaxValue; }
            set { this.StartTimeDTP.Properties.MaxValue = value; }
        }

        public DateTime StartTimeDTPMinDate
        {
            get { return this.StartTimeDTP.Properties.MinValue; }
            set { this.StartTimeDTP.Properties.MinValue = value; }
        }

        public DateTime EndTimeDTPValue
        {
            get { return this.EndTimeDTP.DateTime; }
            set { this.EndTimeDTP.DateTime = value; }
        }

        public DateTime EndTimeDTPMaxDate
        {
            get { return this.EndTimeDTP.Properties.MaxValue; }
            set { this.EndTimeDTP.Properties.MaxValue = value; }
        }

        public DateTime EndTimeDTPMinDate
        {
            get { return this.EndTimeDTP.Properties.MinValue; }
            set { this.EndTimeDTP.Properties.MinValue = value; }
        }

        /// <summary>
        /// Maps each checked description back to its stored log entry by a case-insensitive match
        /// on the text built in the constructor. A null result means no log filter, while an empty
        /// list means the group was in use but nothing was checked.
        /// </summary>
        public List<KeyValuePair<int, Tuple<DateTime, DateTime>>> LogList
        {
            get
            {
                if (gcLogs.Enabled == true && chkLogs.Checked)
                {
                    var returnList = new List<KeyValuePair<int, Tuple<DateTime, DateTime>>>();
                    foreach (var checkedItem in logsListBox.CheckedItems)
                    {
                        returnList.Add
                        (logs
                        .Where(x => x.Key.Equals(checkedItem.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                        .FirstOrDefault().Value);
                    }

                    return returnList;
                }

                return null;
            }
        }

        /// <summary>
        /// Each checked sensor name is looked up in the sensors map, so a name that is not a key
        /// would throw. A null result means no sensor filter.
        /// </summary>
        public List<SerialKey> SensoSerialList
        {
            get
            {
                if (gcSensors.Enabled == true && chkSensors.Checked)
                {
                    var returnList = new List<SerialKey>();
                    foreach (var checkedItem in sensorListBox.CheckedItems)
                    {
                        returnList.Add(sensors[checkedItem.ToString()]);
                    }

                    return returnList;
                }

                return null;
            }
        }

        /// <summary>
        /// Works like SensoSerialList over the serial-number strings, which are unique in the list
        /// because the constructor adds each one once.
        /// </summary>
        public List<SerialKey> InstrumentSerialList
        {
            get
            {
                if (gcInstruments.Enabled == true && chkInstruments.Checked)
                {
                    var returnList = new List<SerialKey>();

                    foreach (var checkedItem in instrumentsListBox.CheckedItems)
                    {
                        returnList.Add(instruments[checkedItem.ToString()]);
                    }

                    return returnList;
                }

                return null;
            }
        }
        #endregion Public Properties

        #region Private Helpers
        /// <summary>
        /// Wraps the extension method so the constructor can pass the same format string to both
        /// editors and to the log descriptions.
        /// </summary>
        private static string GetTimeDescriptionForDateTime(TORLANOR.ThermaDataStudio.Extension.Handlers.IDisplayFormat format)
        {
            return format.GetTimeDescriptionForDateTime();
        }

        /// <summary>
        /// Sets the display format, edit format and both mask settings to one string, so typed text
        /// and shown text follow the same pattern as the log descriptions.
        /// </summary>
        private void SetDateEditFormat(DateEdit control, string formatMask)
        {
            control.Properties.DisplayFormat.FormatString = formatMask;
            control.Properties.EditFormat.FormatString = formatMask;
            control.Properties.EditMask = formatMask;
            control.Properties.MaskSettings.MaskExpression = formatMask;
        }

        #endregion Private Helpers

        #region Private Fields

        private DateTime _startTime;
        private DateTime _endTime;
        private bool _oldestToNewest;
        /// <summary>
        /// Before any check box is clicked this holds the enum's first member, Instruments, so
        /// chkInstruments_CheckedChanged can act without a recorded click.
        /// </summary>
        private Options CurrentSelection;
        /// <summary>
        /// Each entry pairs the description shown in logsListBox with the log number and range it
        /// stands for, and LogList uses it to reverse that mapping.
        /// </summary>
        private List<KeyValuePair<string, KeyValuePair<int, Tuple<DateTime, DateTime>>>> logs = new List<KeyValuePair<string, KeyValuePair<int, Tuple<DateTime, DateTime>>>>();
        /// <summary>
        /// Keyed by the serial-number string shown in instrumentsListBox.
        /// </summary>
        private Dictionary<string, SerialKey> instruments = new Dictionary<string, SerialKey>();
        /// <summary>
        /// Keyed by the sensor name shown in sensorListBox. A repeated name adds a second list
        /// entry, but the map keeps only the last key given for that name.
        /// </summary>
        private Dictionary<string, SerialKey> sensors = new Dictionary<string, SerialKey>();
        #endregion Private Fields

        #region Public Constructor

        public SaveAsOptions(DateTime startTime, DateTime endTime,
           Extension.Handlers.IDisplayFormat displayFormat, Document document
            )
        {
            this.InitializeComponent();

            // At this point the list boxes are still empty, so this call only sets the check
            // boxes. SaveAsOptions_Load calls it again after the lists are filled.
            this.ResetForm();
            this._startTime = startTime;
            this._endTime = endTime;
            this._oldestToNewest = false;
            // Both editors share the same bounds, the document's start and end, so neither can
            // leave the range passed in.
            this.StartTimeDTPMinDate = startTime;
            this.StartTimeDTPMaxDate = endTime;
            this.StartTimeDTPValue = startTime;
            this.EndTimeDTPMinDate = startTime;
            this.EndTimeDTPMaxDate = endTime;
            this.EndTimeDTPValue = endTime;
            SetDateEditFormat(this.StartTimeDTP, GetTimeDescriptionForDateTime(displayFormat));
            SetDateEditFormat(this.EndTimeDTP, GetTimeDescriptionForDateTime(displayFormat));

            // Several sensors can share one instrument key, so an instrument is added only the
            // first time its serial string appears.
            foreach (var info in document.GetSensorInformation())
            {
                sensorListBox.Items.Add(info.Value.SensorName);
                sensors[info.Value.SensorName] = info.Key;
                if (!instrumentsListBox.Items.Contains(info.Key.ToSerialNumberString()))
                {
                    instrumentsListBox.Items.Add(info.Key.ToSerialNumberString());
                    instruments.Add(info.Key.ToSerialNumberString(), info.Key);
                }
            }

            var jsonLogRangesAdditionalInformation = document.GetAddInSettings(SpecialGuids.LogRangesAdditionalInformation);
            // A missing or blank setting, or a stored "null" (no subset), leaves the log list empty,
            // so the logs group stays disabled.
            if (!string.IsNullOrWhiteSpace(jsonLogRangesAdditionalInformation))
            {
                // Each element is a log number paired with its start and end. A JSON "null"
                // deserializes to null, and the ?. check then skips it.
                var logRanges = JsonSerializer.Deserialize<IList<KeyValuePair<int, Tuple<DateTime, DateTime>>>>(jsonLogRangesAdditionalInformation);
                if (logRanges?.Count > 0)
                {
                    foreach (var logRange in logRanges)
                    {
                        var startTimeLog = logRange.Value.Item1.ToString(GetTimeDescriptionForDateTime(displayFormat));
                        var endTimeLog = logRange.Value.Item2.ToString(GetTimeDescriptionForDateTime(displayFormat));
                        // For example, log 3 gives "Log 3 [start to end]", with both times in the
                        // same format as the editors. This text is the lookup key that LogList
                        // matches later.
                        var logDescription = $"Log {logRange.Key} [{startTimeLog} to {endTimeLog}]";
                        if (!logsListBox.Items.Contains(logDescription))
                        {
                            logsListBox.Items.Add(logDescription);
                        }

                        var keyValue = new KeyValuePair<string, KeyValuePair<int, Tuple<DateTime, DateTime>>>(logDescription, logRange);

                        // KeyValuePair and Tuple compare by their contents, so a repeated log with
                        // the same description and range is stored once.
                        if (!logs.Contains(keyValue))
                        {
                            this.logs.Add(keyValue);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns the dialog to its initial state: export everything, no time range, and no item
        /// checked in any list.
        /// </summary>
        private void ResetForm()
        {
            chkExportAll.Checked = true;
            chkTimeRange.Checked = false;
            chkInstruments.Checked = false;
            chkSensors.Checked = false;
            chkLogs.Checked = false;
            for (var i = 0; i < instrumentsListBox.Items.Count; i++)
            {
                this.instrumentsListBox.SetItemCheckState(i, CheckState.Unchecked);
            }

            for (var i = 0; i < sensorListBox.Items.Count; i++)
            {
                this.sensorListBox.SetItemCheckState(i, CheckState.Unchecked);
            }
            for (var i = 0; i < logsListBox.Items.Count; i++)
            {
                this.logsListBox.SetItemCheckState(i, CheckState.Unchecked);
            }
        }


        #endregion Public Constructor
        #region Private Methods

        /// <summary>
        /// The editors stay disabled unless a time range is chosen, which matches the condition
        /// that StartTime and EndTime use.
        /// </summary>
        private void chkTimeRange_CheckedChanged(object sender, EventArgs e)
        {
            this.StartTimeDTP.Enabled = chkTimeRange.Checked;
            this.EndTimeDTP.Enabled = chkTimeRange.Checked;
        }

        /// <summary>
        /// Clears and disables the two options other than the one named, keeping the three list
        /// choices exclusive. Any other value leaves everything as it is.
        /// </summary>
        private void ResetOptions(Options doNotReset)
        {
            switch (doNotReset)
            {
                case Options.Instruments:
                    ResetSelection(chkSensors, sensorListBox);
                    ResetSelection(chkLogs, logsListBox);
                    break;

                case Options.Sensors:
                    ResetSelection(chkInstruments, instrumentsListBox);
                    ResetSelection(chkLogs, logsListBox);
                    break;

                case Options.Logs:
                    ResetSelection(chkInstruments, instrumentsListBox);
                    ResetSelection(chkSensors, sensorListBox);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Unchecks the group's check box, clears every checked item and disables the list. The
        /// indexes are gathered first and then unchecked in a second pass. IndexOf finds the first
        /// equal item, so repeated text always resolves to its first position.
        /// </summary>
        private void ResetSelection(CheckEdit chk, CheckedListBox clb)
        {
            chk.Checked = false;

            var indexesToReset = new List<int>();
            foreach (var item in clb.Items)
            {
                if (clb.GetItemChecked(clb.Items.IndexOf(item)))
                {
                    indexesToReset.Add(clb.Items.IndexOf(item));
                }
            }

            foreach (var index in indexesToReset)
            {
                clb.SetItemChecked(index, false);
            }

            clb.Enabled = false;
        }

        /// <summary>
        /// Acts only when CheckEdit_Click has recorded Instruments, so when ResetOptions unchecks
        /// the other boxes their handlers return at once. It enables the list and clears the other
        /// two. If the box was just unchecked, ResetSelection clears and disables the list again.
        /// </summary>
        private void chkInstruments_CheckedChanged(object sender, EventArgs e)
        {
            if (CurrentSelection == Options.Instruments)
            {
                ResetOptions(Options.Instruments);
                this.instrumentsListBox.Enabled = true;
                // When there is only one instrument it is checked for the user, because there is
                // nothing to choose between.
                if (this.instrumentsListBox.Items.Count == 1)
                {
                    this.instrumentsListBox.SetItemChecked(0, true);
                }

                if ((sender as CheckEdit).Checked == false)
                {
                    ResetSelection(chkInstruments, instrumentsListBox);
                }
            }
        }

        /// <summary>
        /// Same flow as chkInstruments_CheckedChanged, applied to the sensor list.
        /// </summary>
        private void chkSensors_CheckedChanged(object sender, EventArgs e)
        {
            if (CurrentSelection == Options.Sensors)
            {
                ResetOptions(Options.Sensors);
                this.sensorListBox.Enabled = true;
                if (this.sensorListBox.Items.Count == 1)
                {
                    this.sensorListBox.SetItemChecked(0, true);
                }

                if ((sender as CheckEdit).Checked == false)
                {
                    ResetSelection(chkSensors, sensorListBox);
                }
            }
        }

        /// <summary>
        /// Same flow as chkInstruments_CheckedChanged, applied to the log list.
        /// </summary>
        private void chkLogs_CheckedChanged(object sender, EventArgs e)
        {
            if (CurrentSelection == Options.Logs)
            {
                ResetOptions(Options.Logs);
                this.logsListBox.Enabled = true;
                if (this.logsListBox.Items.Count == 1)
                {
                    this.logsListBox.SetItemChecked(0, true);
                }

                if ((sender as CheckEdit).Checked == false)
                {
                    ResetSelection(chkLogs, logsListBox);
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;

            this.Close();
        }

        /// <summary>
        /// A list group is enabled only when export-all is off and the list has more than one
        /// entry. For example, with 1 instrument and 4 sensors, unchecking export-all enables
        /// gcSensors but leaves gcInstruments disabled.
        /// </summary>
        private void chkExportAll_CheckedChanged_1(object sender, EventArgs e)
        {
            this.gcTimeRange.Enabled = !chkExportAll.Checked;
            this.gcInstruments.Enabled = this.instrumentsListBox.Items.Count > 1 ? !chkExportAll.Checked : false;
            this.gcSensors.Enabled = this.sensorListBox.Items.Count > 1 ? !chkExportAll.Checked : false;
            this.gcLogs.Enabled = this.logsListBox.Items.Count > 1 ? !chkExportAll.Checked : false;
        }

        /// <summary>
        /// Converts the click point and each direct child's client area to screen coordinates and
        /// tests them against each other, considering only disabled children. A hit on one of the
        /// group panels turns off export-all and checks that group's box.
        /// </summary>
        private void SaveAsOptions_MouseDown(object sender, MouseEventArgs e)
        {
            foreach (Control cb in Controls)
            {
                if (cb.RectangleToScreen(cb.ClientRectangle).Contains(this.PointToScreen(e.Location)) && !cb.Enabled)
                {

                    if (cb == this.gcTimeRange)
                    {
                        chkExportAll.Checked = false;
                        chkTimeRange.Checked = true;
                    }

                    if (cb == this.gcInstruments)
                    {
                        chkExportAll.Checked = false;
                        chkInstruments.Checked = true;
                    }

                    if (cb == this.gcSensors)
                    {
                        chkExportAll.Checked = false;
                        chkSensors.Checked = true;
                    }

                    if (cb == this.gcLogs)
                    {
                        chkExportAll.Checked = false;
                        chkLogs.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a copy of the editor value for StartTime, which returns it only while the time
        /// range is in use.
        /// </summary>
        private void StartTimeDTP_DateTimeChanged(object sender, EventArgs e)
        {
            this._startTime = StartTimeDTPValue;
        }

        private void EndTimeDTP_DateTimeChanged(object sender, EventArgs e)
        {
            this._endTime = EndTimeDTPValue;
        }

        /// <summary>
        /// Records which list option the user clicked, by control name. The name strings must match
        /// the Name values set in InitializeComponent.
        /// </summary>
        private void CheckEdit_Click(object sender, EventArgs e)
        {
            var control = sender as CheckEdit;
            if (control != null)
            {
                switch (control.Name)
                {
                    case "chkInstruments":
                        CurrentSelection = Options.Instruments;
                        break;

                    case "chkSensors":
                        CurrentSelection = Options.Sensors;
                        break;

                    case "chkLogs":
                        CurrentSelection = Options.Logs;
                        break;
                }
            }
        }

        /// <summary>
        /// The three mutually exclusive list filters. Time range is not one of them, so it can be
        /// combined with any of the three.
        /// </summary>
        private enum Options
        {
            Instruments,
            Sensors,
            Logs
        }

        /// <summary>
        /// Runs after the constructor has filled the lists, so the item-check loops in ResetForm
        /// now have items to clear.
        /// </summary>
        private void SaveAsOptions_Load(object sender, EventArgs e)
        {
            this.ResetForm();
        }
        #endregion Private Methods

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private SimpleButton btnOK;
        private CheckEdit chkInstruments;
        private PanelControl panelControl2;
        private CheckedListBox instrumentsListBox;
        private CheckedListBox sensorListBox;
        private CheckEdit chkExportAll;
        private CheckEdit chkSensors;
        private PanelControl panelControl3;
        private PanelControl panelControl5;
        private LabelControl lblGeneral;
        private PanelControl panelControl6;
        private CheckEdit chkTimeRange;
        private LabelControl lblEndTime;
        private LabelControl lblStartTime;
        private DateEdit StartTimeDTP;
        private TablePanel tablePanel1;
        private TablePanel tablePanel2;
        private PanelControl panelControl11;
        /// <summary>
        /// The gc panels wrap each option's check box and list. Their Enabled state is set by
        /// chkExportAll_CheckedChanged_1, and LogList and the serial-list properties read it.
        /// </summary>
        private PanelControl gcTimeRange;
        private PanelControl gcLogs;
        private CheckEdit chkLogs;
        private PanelControl panelControl4;
        private CheckedListBox logsListBox;
        private PanelControl gcSensors;
        private PanelControl gcInstruments;
        private PanelControl panelControl1;
        private TablePanel tablePanel3;
        private DateEdit EndTimeDTP;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the four-column layout: General and Time Range on the left, then Instruments,
        /// Sensors and Logs. It also wires the handlers. The list boxes and date editors start
        /// disabled, and the check-box Name values set here are the strings that CheckEdit_Click
        /// matches.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.chkExportAll = new DevExpress.XtraEditors.CheckEdit();
            this.sensorListBox = new System.Windows.Forms.CheckedListBox();
            this.instrumentsListBox = new System.Windows.Forms.CheckedListBox();
            this.chkInstruments = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.chkTimeRange = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl5 = new DevExpress.XtraEditors.PanelControl();
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.EndTimeDTP = new DevExpress.XtraEditors.DateEdit();
            this.lblStartTime = new DevExpress.XtraEditors.LabelControl();
            this.lblEndTime = new DevExpress.XtraEditors.LabelControl();
            this.StartTimeDTP = new DevExpress.XtraEditors.DateEdit();
            this.lblGeneral = new DevExpress.XtraEditors.LabelControl();
            this.panelControl6 = new DevExpress.XtraEditors.PanelControl();
            this.chkSensors = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.tablePanel3 = new DevExpress.Utils.Layout.TablePanel();
            this.panelControl11 = new DevExpress.XtraEditors.PanelControl();
            this.gcTimeRange = new DevExpress.XtraEditors.PanelControl();
            this.gcLogs = new DevExpress.XtraEditors.PanelControl();
            this.chkLogs = new DevExpress.XtraEditors.CheckEdit();
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            this.logsListBox = new System.Windows.Forms.CheckedListBox();
            this.gcSensors = new DevExpress.XtraEditors.PanelControl();
            this.gcInstruments = new DevExpress.XtraEditors.PanelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.chkExportAll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkInstruments.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkTimeRange.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).BeginInit();
            this.panelControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EndTimeDTP.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EndTimeDTP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StartTimeDTP.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StartTimeDTP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl6)).BeginInit();
            this.panelControl6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkSensors.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).BeginInit();
            this.tablePanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl11)).BeginInit();
            this.panelControl11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcTimeRange)).BeginInit();
            this.gcTimeRange.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcLogs)).BeginInit();
            this.gcLogs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkLogs.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            this.panelControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcSensors)).BeginInit();
            this.gcSensors.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcInstruments)).BeginInit();
            this.gcInstruments.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.tablePanel3.SetColumn(this.btnOK, 2);
            this.btnOK.Dock = System.Windows.Forms.DockStyle.Top;
            this.btnOK.Location = new System.Drawing.Point(208, 12);
            this.btnOK.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.btnOK.Name = "btnOK";
            this.tablePanel3.SetRow(this.btnOK, 0);
            this.btnOK.Size = new System.Drawing.Size(138, 30);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "Ok";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // chkExportAll
            // 
            this.chkExportAll.Location = new System.Drawing.Point(7, 10);
            this.chkExportAll.Margin = new System.Windows.Forms.Padding(12, 3, 12, 3);
            this.chkExportAll.Name = "chkExportAll";
            this.chkExportAll.Properties.Caption = "Export all";
            this.chkExportAll.Size = new System.Drawing.Size(223, 20);
            this.chkExportAll.TabIndex = 0;
            this.chkExportAll.CheckedChanged += new System.EventHandler(this.chkExportAll_CheckedChanged_1);
            // 
            // sensorListBox
            // 
            this.sensorListBox.CheckOnClick = true;
            this.sensorListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sensorListBox.Enabled = false;
            this.sensorListBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.sensorListBox.FormattingEnabled = true;
            this.sensorListBox.Location = new System.Drawing.Point(8, 14);
            this.sensorListBox.Name = "sensorListBox";
            this.sensorListBox.Size = new System.Drawing.Size(176, 114);
            this.sensorListBox.TabIndex = 2;
            // 
            // instrumentsListBox
            // 
            this.instrumentsListBox.CheckOnClick = true;
            this.instrumentsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instrumentsListBox.Enabled = false;
            this.instrumentsListBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.instrumentsListBox.FormattingEnabled = true;
            this.instrumentsListBox.Location = new System.Drawing.Point(8, 14);
            this.instrumentsListBox.Name = "instrumentsListBox";
            this.instrumentsListBox.Size = new System.Drawing.Size(176, 114);
            this.instrumentsListBox.TabIndex = 1;
            // 
            // chkInstruments
            // 
            this.chkInstruments.Location = new System.Drawing.Point(12, 6);
            this.chkInstruments.Name = "chkInstruments";
            this.chkInstruments.Properties.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.chkInstruments.Properties.Appearance.Options.UseFont = true;
            this.chkInstruments.Properties.Caption = "Instruments";
            this.chkInstruments.Size = new System.Drawing.Size(94, 20);
            this.chkInstruments.TabIndex = 1;
            this.chkInstruments.CheckedChanged += new System.EventHandler(this.chkInstruments_CheckedChanged);
            this.chkInstruments.Click += new System.EventHandler(this.CheckEdit_Click);
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.instrumentsListBox);
            this.panelControl2.Location = new System.Drawing.Point(3, 16);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Padding = new System.Windows.Forms.Padding(6, 12, 6, 6);
            this.panelControl2.Size = new System.Drawing.Size(192, 136);
            this.panelControl2.TabIndex = 0;
            // 
            // chkTimeRange
            // 
            this.chkTimeRange.Location = new System.Drawing.Point(10, 5);
            this.chkTimeRange.Name = "chkTimeRange";
            this.chkTimeRange.Properties.Caption = "Time Range";
            this.chkTimeRange.Size = new System.Drawing.Size(88, 20);
            this.chkTimeRange.TabIndex = 1;
            this.chkTimeRange.CheckedChanged += new System.EventHandler(this.chkTimeRange_CheckedChanged);
            // 
            // panelControl5
            // 
            this.panelControl5.Controls.Add(this.tablePanel1);
            this.panelControl5.Location = new System.Drawing.Point(3, 15);
            this.panelControl5.Name = "panelControl5";
            this.panelControl5.Padding = new System.Windows.Forms.Padding(6, 12, 6, 6);
            this.panelControl5.Size = new System.Drawing.Size(241, 72);
            this.panelControl5.TabIndex = 0;
            // 
            // tablePanel1
            // 
            this.tablePanel1.AutoSize = true;
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 60F)});
            this.tablePanel1.Controls.Add(this.EndTimeDTP);
            this.tablePanel1.Controls.Add(this.lblStartTime);
            this.tablePanel1.Controls.Add(this.lblEndTime);
            this.tablePanel1.Controls.Add(this.StartTimeDTP);
            this.tablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel1.Location = new System.Drawing.Point(8, 14);
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F)});
            this.tablePanel1.Size = new System.Drawing.Size(225, 50);
            this.tablePanel1.TabIndex = 4;
            // 
            // EndTimeDTP
            // 
            this.tablePanel1.SetColumn(this.EndTimeDTP, 1);
            this.EndTimeDTP.EditValue = new System.DateTime(1987, 3, 31, 0, 0, 0, 0);
            this.EndTimeDTP.Enabled = false;
            this.EndTimeDTP.Location = new System.Drawing.Point(93, 28);
            this.EndTimeDTP.Name = "EndTimeDTP";
            this.EndTimeDTP.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.EndTimeDTP.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.EndTimeDTP.Properties.DisplayFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.EndTimeDTP.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.EndTimeDTP.Properties.EditFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.EndTimeDTP.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.EndTimeDTP.Properties.MaskSettings.Set("mask", "dd/MM/yyyy HH:mm:ss");
            this.EndTimeDTP.Properties.MinValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.tablePanel1.SetRow(this.EndTimeDTP, 1);
            this.EndTimeDTP.Size = new System.Drawing.Size(129, 20);
            this.EndTimeDTP.TabIndex = 19;
            this.EndTimeDTP.DateTimeChanged += new System.EventHandler(this.EndTimeDTP_DateTimeChanged);
            // 
            // lblStartTime
            // 
            this.tablePanel1.SetColumn(this.lblStartTime, 0);
            this.lblStartTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStartTime.Location = new System.Drawing.Point(3, 3);
            this.lblStartTime.Name = "lblStartTime";
            this.tablePanel1.SetRow(this.lblStartTime, 0);
            this.lblStartTime.Size = new System.Drawing.Size(84, 19);
            this.lblStartTime.TabIndex = 0;
            this.lblStartTime.Text = "Start time";
            // 
            // lblEndTime
            // 
            this.tablePanel1.SetColumn(this.lblEndTime, 0);
            this.lblEndTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblEndTime.Location = new System.Drawing.Point(3, 28);
            this.lblEndTime.Name = "lblEndTime";
            this.tablePanel1.SetRow(this.lblEndTime, 1);
            this.lblEndTime.Size = new System.Drawing.Size(84, 19);
            this.lblEndTime.TabIndex = 1;
            this.lblEndTime.Text = "End time";
            // 
            // StartTimeDTP
            // 
            this.StartTimeDTP.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tablePanel1.SetColumn(this.StartTimeDTP, 1);
            this.StartTimeDTP.EditValue = "06/04/1982";
            this.StartTimeDTP.Enabled = false;
            this.StartTimeDTP.Location = new System.Drawing.Point(93, 3);
            this.StartTimeDTP.Name = "StartTimeDTP";
            this.StartTimeDTP.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.StartTimeDTP.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.StartTimeDTP.Properties.DisplayFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.StartTimeDTP.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.StartTimeDTP.Properties.EditFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.StartTimeDTP.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.StartTimeDTP.Properties.MaskSettings.Set("mask", "dd/MM/yyyy HH:mm:ss");
            this.StartTimeDTP.Properties.MinValue = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.tablePanel1.SetRow(this.StartTimeDTP, 0);
            this.StartTimeDTP.Size = new System.Drawing.Size(129, 20);
            this.StartTimeDTP.TabIndex = 2;
            this.StartTimeDTP.DateTimeChanged += new System.EventHandler(this.StartTimeDTP_DateTimeChanged);
            // 
            // lblGeneral
            // 
            this.lblGeneral.Location = new System.Drawing.Point(11, 9);
            this.lblGeneral.Name = "lblGeneral";
            this.lblGeneral.Size = new System.Drawing.Size(37, 13);
            this.lblGeneral.TabIndex = 1;
            this.lblGeneral.Text = "General";
            // 
            // panelControl6
            // 
            this.panelControl6.Controls.Add(this.chkExportAll);
            this.panelControl6.Location = new System.Drawing.Point(3, 16);
            this.panelControl6.Margin = new System.Windows.Forms.Padding(3, 10, 3, 10);
            this.panelControl6.Name = "panelControl6";
            this.panelControl6.Padding = new System.Windows.Forms.Padding(6, 10, 6, 6);
            this.panelControl6.Size = new System.Drawing.Size(241, 37);
            this.panelControl6.TabIndex = 0;
            // 
            // chkSensors
            // 
            this.chkSensors.Location = new System.Drawing.Point(12, 6);
            this.chkSensors.Name = "chkSensors";
            this.chkSensors.Properties.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.chkSensors.Properties.Appearance.Options.UseFont = true;
            this.chkSensors.Properties.Caption = "Sensors";
            this.chkSensors.Size = new System.Drawing.Size(72, 20);
            this.chkSensors.TabIndex = 1;
            this.chkSensors.CheckedChanged += new System.EventHandler(this.chkSensors_CheckedChanged);
            this.chkSensors.Click += new System.EventHandler(this.CheckEdit_Click);
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.sensorListBox);
            this.panelControl3.Location = new System.Drawing.Point(3, 16);
            this.panelControl3.Name = "panelControl3";
            this.panelControl3.Padding = new System.Windows.Forms.Padding(6, 12, 6, 6);
            this.panelControl3.Size = new System.Drawing.Size(192, 136);
            this.panelControl3.TabIndex = 0;
            // 
            // tablePanel2
            // 
            this.tablePanel2.AutoSize = true;
            this.tablePanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 25F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 20F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 35F)});
            this.tablePanel2.Controls.Add(this.tablePanel3);
            this.tablePanel2.Controls.Add(this.panelControl11);
            this.tablePanel2.Controls.Add(this.gcTimeRange);
            this.tablePanel2.Controls.Add(this.gcLogs);
            this.tablePanel2.Controls.Add(this.gcSensors);
            this.tablePanel2.Controls.Add(this.gcInstruments);
            this.tablePanel2.Controls.Add(this.panelControl1);
            this.tablePanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel2.Location = new System.Drawing.Point(0, 0);
            this.tablePanel2.Margin = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.tablePanel2.Name = "tablePanel2";
            this.tablePanel2.Padding = new System.Windows.Forms.Padding(5);
            this.tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 65F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 26F)});
            this.tablePanel2.Size = new System.Drawing.Size(998, 213);
            this.tablePanel2.TabIndex = 10;
            // 
            // tablePanel3
            // 
            this.tablePanel3.AutoSize = true;
            this.tablePanel2.SetColumn(this.tablePanel3, 3);
            this.tablePanel3.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 30F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 30F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40F)});
            this.tablePanel3.Controls.Add(this.btnOK);
            this.tablePanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanel3.Location = new System.Drawing.Point(647, 160);
            this.tablePanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tablePanel3.Name = "tablePanel3";
            this.tablePanel2.SetRow(this.tablePanel3, 2);
            this.tablePanel3.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 100F)});
            this.tablePanel3.Size = new System.Drawing.Size(346, 48);
            this.tablePanel3.TabIndex = 18;
            // 
            // panelControl11
            // 
            this.tablePanel2.SetColumn(this.panelControl11, 0);
            this.panelControl11.Controls.Add(this.lblGeneral);
            this.panelControl11.Controls.Add(this.panelControl6);
            this.panelControl11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl11.Location = new System.Drawing.Point(5, 5);
            this.panelControl11.Margin = new System.Windows.Forms.Padding(0);
            this.panelControl11.Name = "panelControl11";
            this.tablePanel2.SetRow(this.panelControl11, 0);
            this.panelControl11.Size = new System.Drawing.Size(247, 65);
            this.panelControl11.TabIndex = 17;
            // 
            // gcTimeRange
            // 
            this.gcTimeRange.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tablePanel2.SetColumn(this.gcTimeRange, 0);
            this.gcTimeRange.Controls.Add(this.chkTimeRange);
            this.gcTimeRange.Controls.Add(this.panelControl5);
            this.gcTimeRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcTimeRange.Location = new System.Drawing.Point(5, 70);
            this.gcTimeRange.Margin = new System.Windows.Forms.Padding(0);
            this.gcTimeRange.Name = "gcTimeRange";
            this.tablePanel2.SetRow(this.gcTimeRange, 1);
            this.tablePanel2.SetRowSpan(this.gcTimeRange, 2);
            this.gcTimeRange.Size = new System.Drawing.Size(247, 138);
            this.gcTimeRange.TabIndex = 16;
            // 
            // gcLogs
            // 
            this.gcLogs.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tablePanel2.SetColumn(this.gcLogs, 3);
            this.gcLogs.Controls.Add(this.chkLogs);
            this.gcLogs.Controls.Add(this.panelControl4);
            this.gcLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcLogs.Location = new System.Drawing.Point(647, 5);
            this.gcLogs.Margin = new System.Windows.Forms.Padding(0);
            this.gcLogs.Name = "gcLogs";
            this.tablePanel2.SetRow(this.gcLogs, 0);
            this.tablePanel2.SetRowSpan(this.gcLogs, 2);
            this.gcLogs.Size = new System.Drawing.Size(346, 155);
            this.gcLogs.TabIndex = 15;
            // 
            // chkLogs
            // 
            this.chkLogs.Location = new System.Drawing.Point(12, 6);
            this.chkLogs.Name = "chkLogs";
            this.chkLogs.Properties.Appearance.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.chkLogs.Properties.Appearance.Options.UseFont = true;
            this.chkLogs.Properties.Caption = "Logs";
            this.chkLogs.Size = new System.Drawing.Size(54, 20);
            this.chkLogs.TabIndex = 1;
            this.chkLogs.CheckedChanged += new System.EventHandler(this.chkLogs_CheckedChanged);
            this.chkLogs.Click += new System.EventHandler(this.CheckEdit_Click);
            // 
            // panelControl4
            // 
            this.panelControl4.Controls.Add(this.logsListBox);
            this.panelControl4.Location = new System.Drawing.Point(3, 16);
            this.panelControl4.Name = "panelControl4";
            this.panelControl4.Padding = new System.Windows.Forms.Padding(6, 12, 6, 6);
            this.panelControl4.Size = new System.Drawing.Size(340, 136);
            this.panelControl4.TabIndex = 0;
            // 
            // logsListBox
            // 
            this.logsListBox.CheckOnClick = true;
            this.logsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logsListBox.Enabled = false;
            this.logsListBox.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.logsListBox.FormattingEnabled = true;
            this.logsListBox.Location = new System.Drawing.Point(8, 14);
            this.logsListBox.Name = "logsListBox";
            this.logsListBox.Size = new System.Drawing.Size(324, 114);
            this.logsListBox.TabIndex = 2;
            // 
            // gcSensors
            // 
            this.gcSensors.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tablePanel2.SetColumn(this.gcSensors, 2);
            this.gcSensors.Controls.Add(this.chkSensors);
            this.gcSensors.Controls.Add(this.panelControl3);
            this.gcSensors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcSensors.Location = new System.Drawing.Point(450, 5);
            this.gcSensors.Margin = new System.Windows.Forms.Padding(0);
            this.gcSensors.Name = "gcSensors";
            this.tablePanel2.SetRow(this.gcSensors, 0);
            this.tablePanel2.SetRowSpan(this.gcSensors, 2);
            this.gcSensors.Size = new System.Drawing.Size(198, 155);
            this.gcSensors.TabIndex = 14;
            // 
            // gcInstruments
            // 
            this.gcInstruments.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.gcInstruments.Appearance.Options.UseBackColor = true;
            this.gcInstruments.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tablePanel2.SetColumn(this.gcInstruments, 1);
            this.gcInstruments.Controls.Add(this.chkInstruments);
            this.gcInstruments.Controls.Add(this.panelControl2);
            this.gcInstruments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcInstruments.Location = new System.Drawing.Point(252, 5);
            this.gcInstruments.Margin = new System.Windows.Forms.Padding(0);
            this.gcInstruments.Name = "gcInstruments";
            this.tablePanel2.SetRow(this.gcInstruments, 0);
            this.tablePanel2.SetRowSpan(this.gcInstruments, 2);
            this.gcInstruments.Size = new System.Drawing.Size(198, 155);
            this.gcInstruments.TabIndex = 13;
            // 
            // panelControl1
            // 
            this.panelControl1.AutoSize = true;
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.tablePanel2.SetColumn(this.panelControl1, 3);
            this.panelControl1.Location = new System.Drawing.Point(650, 37);
            this.panelControl1.Name = "panelControl1";
            this.tablePanel2.SetRow(this.panelControl1, 0);
            this.panelControl1.Size = new System.Drawing.Size(0, 0);
            this.panelControl1.TabIndex = 12;
            // 
            // SaveAsOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(998, 213);
            this.Controls.Add(this.tablePanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(48, 22, 48, 22);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveAsOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Save As Options";
            this.Load += new System.EventHandler(this.SaveAsOptions_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SaveAsOptions_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.chkExportAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkInstruments.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkTimeRange.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).EndInit();
            this.panelControl5.ResumeLayout(false);
            this.panelControl5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            this.tablePanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EndTimeDTP.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EndTimeDTP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StartTimeDTP.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StartTimeDTP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl6)).EndInit();
            this.panelControl6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkSensors.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            this.tablePanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).EndInit();
            this.tablePanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl11)).EndInit();
            this.panelControl11.ResumeLayout(false);
            this.panelControl11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcTimeRange)).EndInit();
            this.gcTimeRange.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcLogs)).EndInit();
            this.gcLogs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkLogs.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            this.panelControl4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcSensors)).EndInit();
            this.gcSensors.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcInstruments)).EndInit();
            this.gcInstruments.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
