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
    using TORLANOR.ThermaDataStudio.Extension.Utils;

    using FileSupport.Excel.PageResults;

    /// <summary>
    /// The CSV save options: time range, sensors, row order and the separator.
    /// </summary>
    public class CSVOptionsForm : Form
    {
        protected readonly FlowLayoutPanel Panel = new() { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true, WrapContents = false };

        private readonly DateTimePicker startPicker = new() { Format = DateTimePickerFormat.Custom, Width = 220 };

        private readonly DateTimePicker endPicker = new() { Format = DateTimePickerFormat.Custom, Width = 220 };

        private readonly CheckedListBox sensorList = new() { Width = 360, Height = 120, CheckOnClick = true };

        private readonly CheckBox newestToOldestBox = new() { Text = "Newest to oldest", AutoSize = true };

        private readonly ComboBox separatorBox = new() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };

        private readonly List<SerialKey> sensorKeys;

        public CSVOptionsForm(IReadOnlyDictionary<SerialKey, ISensorSettings> sensors, DateTime startTime, DateTime endTime, IDisplayFormat displayFormat, SaveAsOptionsPageResult populateResult)
        {
            this.Text = "Save As Options";
            this.Width = 420;
            this.Height = 460;
            this.StartPosition = FormStartPosition.CenterParent;
            this.startPicker.CustomFormat = this.endPicker.CustomFormat = displayFormat.GetTimeDescriptionForDateTime();
            // A result that was never filled in (cancelled before) carries no times: the document's are used.
            bool populated = populateResult != null && populateResult.StartTime.DateTime >= DateTimePicker.MinimumDateTime;
            this.startPicker.Value = populated ? populateResult.StartTime.DateTime : startTime;
            this.endPicker.Value = populated ? populateResult.EndTime.DateTime : endTime;
            this.sensorKeys = sensors.Keys.ToList();
            foreach (KeyValuePair<SerialKey, ISensorSettings> sensor in sensors)
            {
                this.sensorList.Items.Add(sensor.Value.SensorName + " (" + sensor.Key.ToSerialNumberString() + ")", populateResult?.SensorSubSet?.Contains(sensor.Key) ?? true);
            }
            this.newestToOldestBox.Checked = populateResult?.NewestToOldest ?? false;
            this.separatorBox.Items.AddRange(new object[] { "Comma", "Semicolon", "Tab" });
            this.separatorBox.SelectedItem = (populateResult as CSVSaveAsOptionsPageResult)?.Seporator ?? "Comma";
            if (this.separatorBox.SelectedIndex < 0)
            {
                this.separatorBox.SelectedIndex = 0;
            }

            Button ok = new() { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new() { Text = "Cancel", DialogResult = DialogResult.Cancel };
            this.AcceptButton = ok;
            this.CancelButton = cancel;
            this.Panel.Controls.AddRange(new Control[]
            {
                new Label { Text = "Start time", AutoSize = true }, this.startPicker,
                new Label { Text = "End time", AutoSize = true }, this.endPicker,
                new Label { Text = "Sensors", AutoSize = true }, this.sensorList,
                this.newestToOldestBox,
                new Label { Text = "Separator", AutoSize = true }, this.separatorBox
            });
            FlowLayoutPanel buttons = new() { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            this.Controls.Add(this.Panel);
            this.Controls.Add(buttons);
        }

        public DateTime StartTime => this.startPicker.Value;

        public DateTime EndTime => this.endPicker.Value;

        /// <summary>Sensors are chosen one by one, so no whole instrument is chosen.</summary>
        public List<SerialKey> InstrumentSerialList => null;

        public List<SerialKey> SensorSerialList => this.sensorList.CheckedIndices.Cast<int>().Select(i => this.sensorKeys[i]).ToList();

        public bool NewestToOldest => this.newestToOldestBox.Checked;

        public string Separator => (string)this.separatorBox.SelectedItem;

        protected ComboBox SeparatorBox => this.separatorBox;
    }
}
