namespace FileSupport.Excel.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using TORLANOR.ThermaDataStudio.Extension;
    using TORLANOR.ThermaDataStudio.Extension.Handlers;
    using TORLANOR.ThermaDataStudio.Extension.Interfaces;
    using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;

    /// <summary>
    /// The Excel save options: those of the CSV page without the separator, plus the logs to export.
    /// </summary>
    public class ExcelOptionsForm : CSVOptionsForm
    {
        private readonly CheckedListBox logBox = new() { Width = 360, Height = 100, CheckOnClick = true };

        private readonly List<KeyValuePair<int, Tuple<DateTime, DateTime>>> logs;

        public ExcelOptionsForm(IReadOnlyDictionary<SerialKey, ISensorSettings> sensors, DateTime startTime, DateTime endTime, IDisplayFormat displayFormat, SaveAsOptionsPageResult populateResult, List<KeyValuePair<int, Tuple<DateTime, DateTime>>> logList)
            : base(sensors, startTime, endTime, displayFormat, populateResult)
        {
            this.logs = logList;
            this.SeparatorBox.Visible = false;
            // Hides the control added just before the separator box, which is its label; this
            // relies on that order in the base panel.
            this.Panel.Controls[this.Panel.Controls.IndexOf(this.SeparatorBox) - 1].Visible = false;
            // With no logs neither the Logs label nor the list is added, and LogList stays null.
            if (this.logs.Count > 0)
            {
                this.Panel.Controls.Add(new Label { Text = "Logs", AutoSize = true });
                this.Panel.Controls.Add(this.logBox);
                foreach (KeyValuePair<int, Tuple<DateTime, DateTime>> log in this.logs)
                {
                    // Items start ticked, so every log is exported unless unticked; item i is
                    // logs[i], which LogList relies on.
                    this.logBox.Items.Add("Log " + log.Key + ": " + log.Value.Item1 + " - " + log.Value.Item2, true);
                }
            }
        }

        /// <summary>The ticked logs; null when the document has no logs, so no Log column is written.</summary>
        public List<KeyValuePair<int, Tuple<DateTime, DateTime>>> LogList => this.logs.Count == 0 ? null : this.logBox.CheckedIndices.Cast<int>().Select(i => this.logs[i]).ToList();
    }
}
