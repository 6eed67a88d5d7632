/*
 * Shows the temperature unit, decimal places, date format and time format choices as radio
 * buttons, and hands the user's picks to a callback. The Load handler fills the buttons from the
 * IDisplayFormat it was given and then hides the two-decimal option if the capability check says
 * no. GlobalOKButtonPressed reads the buttons back and passes all four values to updateUnits, but
 * only once Load has run.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Helpers;
using TORLANOR.ThermaDataStudio.Win32.Properties;

namespace TORLANOR.ThermaDataStudio
{
	/// <summary>
	/// Summary description for OptionsUnits.
	/// </summary>
	internal partial class OptionsUnits : XtraUserControl
	{
		/// <summary>
		/// Read only in the Load handler, to set the starting state of the radio buttons.
		/// </summary>
		readonly IDisplayFormat format;
		readonly Action<TemperatureDisplayUnit?, int?, TimeFormat?, DateFormat?> updateUnits;
		Func<bool> Is2DPCapable;

		/// <summary>
		/// Stays false until Load runs, so a global OK before then does not send the blank button
		/// state to updateUnits.
		/// </summary>
		private bool isInitialised;

        internal OptionsUnits(IDisplayFormat format, Action<TemperatureDisplayUnit?, int?, TimeFormat?, DateFormat?> updateUnits, Func<bool> is2DPCapable)
        {
            this.format = format;
            this.updateUnits = updateUnits;
	        Is2DPCapable = is2DPCapable;

			InitializeComponent();
		}

		public void GlobalOKButtonPressed()
		{
			if (!isInitialised) return;
			updateUnits(GetTemperatureDisplayUnit(), GetDecimalPlaces(),
				GetTimeFormat(), GetDateFormat());
		}

		/// <summary>
		/// Anything other than Fahrenheit counts as Celsius, so this never returns null.
		/// </summary>
		private TemperatureDisplayUnit? GetTemperatureDisplayUnit() => rbFahrenheit.Checked
			? TemperatureDisplayUnit.Fahrenheit
			: (TemperatureDisplayUnit?)TemperatureDisplayUnit.Celsius;
		
		
		/// <summary>
		/// Returns null when no button is checked, for example when format.DecimalPlaces was 3 and
		/// SetDecimalPlaces matched no case.
		/// </summary>
		private int? GetDecimalPlaces()
		{
			if (rbNoDP.Checked) return 0;
			if (rbOneDP.Checked) return 1;
			if (rbTwoDP.Checked) return 2;
			return null;
		}
		private DateFormat GetDateFormat() => rbDMY.Checked ? DateFormat.DayMonthYear : DateFormat.MonthDayYear;
		private TimeFormat GetTimeFormat() => rbTwelveHour.Checked ? TimeFormat.Twelve : TimeFormat.TwentyFour;


		void Options___Units_Load(object sender, EventArgs e)
		{
			isInitialised = true;
			banner.Text = Resources.Management;
			SetTemperatureUnits(format.UnitToDisplayTemperatureIn);
			SetDecimalPlaces(format.DecimalPlaces);
			SetDateFormat(format.DateFormat);
			SetTimeFormat(format.TimeFormat);
			// This must come after SetDecimalPlaces, because it may move a checked two-place
			// choice down to one.
			Set2DPCapable();
		}

		private void SetTemperatureUnits(TemperatureDisplayUnit val)
		{
			switch (val)
			{
				case TemperatureDisplayUnit.Fahrenheit :
					rbFahrenheit.Checked = true;
					break;
				case TemperatureDisplayUnit.Celsius:
				// Default, and any value not listed, shows as Celsius.
				case TemperatureDisplayUnit.Default:
				default:
					rbCelsius.Checked = true;
					break;
			}
		}

		/// <summary>
		/// Values outside 0 to 2 leave all three buttons unchecked.
		/// </summary>
		private void SetDecimalPlaces(int val)
		{
			switch (val)
			{
				case 0:
					rbNoDP.Checked = true;
					break;
				case 1:
					rbOneDP.Checked = true;
					break;
				case 2:
					rbTwoDP.Checked = true;
					break;
			}
		}
		private void SetDateFormat(DateFormat val)
		{
			if (val == DateFormat.DayMonthYear)
			{
				rbDMY.Checked = true;
				return;
			}
			rbMDY.Checked = true;
		}


	    private void SetTimeFormat(TimeFormat val)
		{
			if (val == TimeFormat.Twelve)
			{
				rbTwelveHour.Checked = true;
				return;
			}
			rbTwentyFourHour.Checked = true;
		}

		/// <summary>
		/// When the callback returns false, a saved value of 2 becomes 1 and the two-place button
		/// is hidden, so it can't be chosen.
		/// </summary>
		private void Set2DPCapable()
		{
			var isCapable = Is2DPCapable();
			if (isCapable) return;

			if (rbTwoDP.Checked)
				rbOneDP.Checked = true;

			rbTwoDP.Visible = false;
		}
	}
}
