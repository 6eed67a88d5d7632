namespace TORLANOR.ThermaDataStudio.MK1Logger2018Support
{
	using System;
	using System.Windows.Forms;
	using TORLANOR.ThermaDataStudio.CommonInterfaces2;

	/// <summary>
	/// A temperature entry box: the value is shown and edited in DisplayUnits (°C or °F), within
	/// nudMin..nudMax (held in °C, taken from InputType's alarm limits) and, where set and not Disabled,
	/// above LowLimitCantGoBelow and below HighLimitCantGoAbove.
	/// </summary>
	public class MK1LoggerNumericUpDown : UserControl
	{
		private readonly Box _nud;
		private readonly Label _units;
		private ReadingValueUnitsOrSpecialEnum _displayUnits = ReadingValueUnitsOrSpecialEnum.DegreesC;
		private ILoggerTypeSensorInformation _inputType;
		private decimal _nudMax = 85m;
		private decimal _nudMin = -40m;
		private ReadingValue _lowLimitCantGoBelow;
		private ReadingValue _highLimitCantGoAbove;
		private ReadingValue _value;
		private bool _valueSetByCode;

		public MK1LoggerNumericUpDown()
		{
			_nud = new Box { DecimalPlaces = 1, Increment = 0.1m, Dock = DockStyle.Fill };
			_units = new Label { Dock = DockStyle.Right, Width = 24, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
			_nud.ValueChanged += (s, e) => { if (!_valueSetByCode) ValueChanged?.Invoke(this, e); };
			Controls.Add(_nud);
			Controls.Add(_units);
			UpdateRange();
		}

		public event EventHandler ValueChanged;

		public ReadingValueUnitsOrSpecialEnum DisplayUnits
		{
			get { return _displayUnits; }
			set
			{
				var current = Value;
				_displayUnits = value;
				UpdateRange();
				Value = current;
			}
		}

		public ILoggerTypeSensorInformation InputType
		{
			get { return _inputType; }
			set
			{
				_inputType = value;
				if (value != null)
				{
					_nudMin = value.MinimumAlarmLimitInC;
					_nudMax = value.MaximumAlarmLimitInC;
					_nud.DecimalPlaces = value.MaxNoDecimalPlacesToShow;
				}
				UpdateRange();
			}
		}

		/// <summary>Highest value allowed, in °C.</summary>
		public decimal nudMax
		{
			get { return _nudMax; }
			set { _nudMax = value; UpdateRange(); }
		}

		/// <summary>Lowest value allowed, in °C.</summary>
		public decimal nudMin
		{
			get { return _nudMin; }
			set { _nudMin = value; UpdateRange(); }
		}

		public ReadingValue LowLimitCantGoBelow
		{
			get { return _lowLimitCantGoBelow; }
			set { _lowLimitCantGoBelow = value; UpdateRange(); }
		}

		public ReadingValue HighLimitCantGoAbove
		{
			get { return _highLimitCantGoAbove; }
			set { _highLimitCantGoAbove = value; UpdateRange(); }
		}

		/// <summary>
		/// The value in DisplayUnits; a value set in other units is converted, then kept within the range. The object
		/// set, or last given, is given again while the value stays, so settings that compare what they hold see no change.
		/// ValueChanged is raised for the user's edits, not for a value set here. Text still being typed is left as it is.
		/// </summary>
		public ReadingValue Value
		{
			get
			{
				var reading = _nud.Typed;
				if (_value == null || _value.Units != _displayUnits || _value.Reading != reading)
				{
					_value = new ReadingValue(_displayUnits, reading);
				}
				return _value;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				_value = value;
				var v = InDisplayUnits(value);
				_valueSetByCode = true;
				_nud.Value = Math.Max(_nud.Minimum, Math.Min(_nud.Maximum, v));
				_valueSetByCode = false;
			}
		}

		private bool DisplayInF => _displayUnits == ReadingValueUnitsOrSpecialEnum.DegreesF;

		private decimal InDisplayUnits(ReadingValue value)
		{
			if (DisplayInF && value.Units == ReadingValueUnitsOrSpecialEnum.DegreesC)
			{
				return value.Reading * 1.8m + 32m;
			}
			if (!DisplayInF && value.Units == ReadingValueUnitsOrSpecialEnum.DegreesF)
			{
				return (value.Reading - 32m) / 1.8m;
			}
			return value.Reading;
		}

		private void UpdateRange()
		{
			var min = InDisplayUnits(new ReadingValue(ReadingValueUnitsOrSpecialEnum.DegreesC, _nudMin));
			var max = InDisplayUnits(new ReadingValue(ReadingValueUnitsOrSpecialEnum.DegreesC, _nudMax));
			if (_lowLimitCantGoBelow != null && _lowLimitCantGoBelow.Units != ReadingValueUnitsOrSpecialEnum.Disabled)
			{
				min = Math.Max(min, InDisplayUnits(_lowLimitCantGoBelow));
			}
			if (_highLimitCantGoAbove != null && _highLimitCantGoAbove.Units != ReadingValueUnitsOrSpecialEnum.Disabled)
			{
				max = Math.Min(max, InDisplayUnits(_highLimitCantGoAbove));
			}
			min = Math.Round(min, _nud.DecimalPlaces);
			max = Math.Round(max, _nud.DecimalPlaces);
			if (max < min)
			{
				max = min;
			}
			var v = _nud.Value;
			_nud.Minimum = decimal.MinValue;
			_nud.Maximum = decimal.MaxValue;
			_nud.Value = Math.Max(min, Math.Min(max, v));
			_nud.Minimum = min;
			_nud.Maximum = max;
			_units.Text = DisplayInF ? "°F" : "°C";
		}

		/// <summary>
		/// Mono's NumericUpDown leaves ChangingText set when its rewritten text is unchanged, and then takes the user's
		/// next edit for its own; it is cleared after the write, as .NET does.
		/// </summary>
		private class Box : NumericUpDown
		{
			/// <summary>The typed text's value within the range (else the value held), without rewriting the text.</summary>
			public decimal Typed
			{
				get
				{
					var edit = UserEdit;
					UserEdit = false;
					var held = Value;
					UserEdit = edit;
					return edit && decimal.TryParse(Text, out var typed) ? Math.Max(Minimum, Math.Min(Maximum, typed)) : held;
				}
			}

			protected override void UpdateEditText()
			{
				base.UpdateEditText();
				ChangingText = false;
			}
		}
	}
}
