using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using HidLibrary;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataStudio.FourInputLogger.USBOperations;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
	/// <summary>
	/// Lets the user pick, per input, the reading the logger should show now (the live reading shifted by a trim
	/// of -3 to 3 °C); OK sends the four trims with SetTrimOperation.
	/// </summary>
	internal class ReadingTrim : XtraForm
	{
		private readonly IHidDevice instrument;
		private readonly ComboBoxEdit[] inputs = new ComboBoxEdit[4];

		public ReadingTrim(GetTrimOperation.GetTrimOperationReturnValue current, IMSReadingFormat2 format, IHidDevice instrument)
		{
			this.instrument = instrument;
			Text = "Reading Trim";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ClientSize = new Size(320, 190);

			var live = new[] { current.StatusPacket.Sensor1Live, current.StatusPacket.Sensor2Live, current.StatusPacket.Sensor3Live, current.StatusPacket.Sensor4Live };
			var trims = new[] { current.TrimSettings.TrimSensorOneInC, current.TrimSettings.TrimSensorTwoInC, current.TrimSettings.TrimSensorThreeInC, current.TrimSettings.TrimSensorFourInC };
			for (var i = 0; i < 4; i++)
			{
				Controls.Add(new LabelControl { Text = "Input " + (i + 1) + " reference value", Location = new Point(12, 15 + i * 32), Size = new Size(140, 20) });
				inputs[i] = new ComboBoxEdit { Location = new Point(160, 12 + i * 32), Size = new Size(148, 20) };
				inputs[i].FillWithItems(live[i], trims[i], format);
				Controls.Add(inputs[i]);
			}

			var ok = new SimpleButton { Text = "OK", Location = new Point(152, 150), Size = new Size(75, 25) };
			ok.Click += Ok_Click;
			var cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(233, 150), Size = new Size(75, 25) };
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		private void Ok_Click(object sender, EventArgs e)
		{
			using (var setter = new USBOperationProgress<SetTrimOperation.SetTrimOperationReturnValue>(new SetTrimOperation(instrument,
				inputs[0].SelectedItem as ReadingTrimComboDropDown, inputs[1].SelectedItem as ReadingTrimComboDropDown,
				inputs[2].SelectedItem as ReadingTrimComboDropDown, inputs[3].SelectedItem as ReadingTrimComboDropDown)))
			{
				if (setter.ShowDialog() == DialogResult.OK && setter.Result != null && setter.Result.Succeeded)
				{
					DialogResult = DialogResult.OK;
					return;
				}

				MessageBox.Show("Failed to set the reading trim" + Environment.NewLine + setter.Result?.FailureText, "Reading Trim");
			}
		}

		/// <summary>
		/// How far apart two trims are, whichever is larger.
		/// </summary>
		internal static decimal Diff(decimal a, decimal b)
		{
			return Math.Abs(a - b);
		}

		/// <summary>
		/// One choice of a trim: shows the reading the untrimmed value gives with this trim added.
		/// </summary>
		internal class ReadingTrimComboDropDown
		{
			private readonly decimal untrimmedInC;
			private readonly IMSReadingFormat2 format;

			public ReadingTrimComboDropDown(decimal untrimmedInC, decimal trimValue, IMSReadingFormat2 format)
			{
				this.untrimmedInC = untrimmedInC;
				this.format = format;
				TrimValue = trimValue;
			}

			public decimal TrimValue { get; }

			/// <summary>
			/// In the display units, to the display's decimal places (as the status dialog prints readings).
			/// </summary>
			public override string ToString()
			{
				var reading = untrimmedInC + TrimValue;
				var places = "F" + format.NumberOfDecimalPlaces;
				if (format.UnitsAsEnum == UnitsType.Fahrenheit)
				{
					return (reading * 1.8m + 32m).ToString(places, System.Globalization.CultureInfo.InvariantCulture) + " \u00B0F";
				}
				return reading.ToString(places, System.Globalization.CultureInfo.InvariantCulture) + " \u00B0C";
			}
		}
	}
}
