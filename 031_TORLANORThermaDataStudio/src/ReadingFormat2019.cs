/*
 * Turns raw probe readings into display text and converts temperatures between Celsius and the
 * unit chosen in the display format. The injected display format supplies the decimal places and
 * the temperature unit. Two probe information callbacks, one keyed by probe ID and one by serial
 * number, supply each probe's class, which decides whether a reading is treated as temperature, RH
 * or voltage. The unit and formatting members are exposed through explicit implementations for two
 * add-in view interfaces, and the formatting ones route through the IMSReadingFormat2 view of this
 * object. When a needed callback is null, the formatting methods return an empty string.
 */
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using TORLANOR.ThermaDataStudio.Standard;
using MSDataSource.AddInViews.Standard;


namespace TORLANOR.ThermaDataStudio
{
    /// <summary>
    /// Holds no state of its own beyond the three references set in the constructor; every answer
    /// is read from the display format or the callbacks at call time.
    /// </summary>
    public class ReadingFormat2019 : IMSReadingFormat2, MSDataSource.AddInViews.Standard.IMSReadingFormat, MSDataViewer.AddInViews.Standard.IMSReadingFormat
    {
        #region private variables
        /// <summary>
        /// Source of DecimalPlaces and UnitToDisplayTemperatureIn; it is read on every call, never
        /// cached, and never checked for null here.
        /// </summary>
        private readonly IDisplayFormat _df;
        private readonly Document.GetProbeInformationDelegate _getProbeInformationDelegate;
        private readonly Document.GetProbeInformationStringDelegate _getProbeInformationStringDelegate;
        #endregion

        #region constructors
        /// <summary>
        /// Format an instance of the Reading object for display
        /// </summary>
        public ReadingFormat2019(Document.GetProbeInformationDelegate getProbeInformationDelegate, Document.GetProbeInformationStringDelegate getProbeInformationStringDelegate, IDisplayFormat df, bool ignoreResources = false)
        {

            // Either delegate may be null; the methods that use one test for that first and return
            // an empty string.
            _getProbeInformationDelegate = getProbeInformationDelegate;
            _getProbeInformationStringDelegate = getProbeInformationStringDelegate;
            _df = df;
        }

        #endregion

        #region IMSReadingFormat Members

        int MSDataViewer.AddInViews.Standard.IMSReadingFormat.NumberOfDecimalPlaces
        {
            get
            {
                return _df.DecimalPlaces;
            }
        }


        string MSDataViewer.AddInViews.Standard.IMSReadingFormat.Units
        {
            get
            {
                // Unit text follows the display format; any unit value other than the three listed
                // falls back to the Celsius text.
                switch (_df.UnitToDisplayTemperatureIn)
                {
                    case TemperatureDisplayUnit.Celsius:
                        return EmbeddedStrings.UnitsC;
                    case TemperatureDisplayUnit.Fahrenheit:
                        return EmbeddedStrings.UnitsF;
                    case TemperatureDisplayUnit.Kelvin:
                        return EmbeddedStrings.UnitsK;
                    default:
                        return EmbeddedStrings.UnitsC;
                }
            }
        }

        MSDataViewer.AddInViews.Standard.UnitsType MSDataViewer.AddInViews.Standard.IMSReadingFormat.UnitsAsEnum
        {
            get
            {
                // Mirrors Units but returns the viewer's enum, with the same Celsius fallback.
                switch (_df.UnitToDisplayTemperatureIn)
                {
                    case TemperatureDisplayUnit.Celsius:
                        return MSDataViewer.AddInViews.Standard.UnitsType.Celsius;
                    case TemperatureDisplayUnit.Fahrenheit:
                        return MSDataViewer.AddInViews.Standard.UnitsType.Fahrenheit;
                    case TemperatureDisplayUnit.Kelvin:
                        return MSDataViewer.AddInViews.Standard.UnitsType.Kelvin;
                    default:
                        return MSDataViewer.AddInViews.Standard.UnitsType.Celsius;
                }
            }
        }

        /// <summary>
        /// Same answer as the viewer interface's version; both read the display format directly.
        /// </summary>
        int MSDataSource.AddInViews.Standard.IMSReadingFormat.NumberOfDecimalPlaces
        {
            get
            {
                return _df.DecimalPlaces;
            }
        }

        /// <summary>
        /// Identical mapping to the viewer version, exposed through the data-source interface.
        /// </summary>
        string MSDataSource.AddInViews.Standard.IMSReadingFormat.Units
        {
            get
            {
                switch (_df.UnitToDisplayTemperatureIn)
                {
                    case TemperatureDisplayUnit.Celsius:
                        return EmbeddedStrings.UnitsC;
                    case TemperatureDisplayUnit.Fahrenheit:
                        return EmbeddedStrings.UnitsF;
                    case TemperatureDisplayUnit.Kelvin:
                        return EmbeddedStrings.UnitsK;
                    default:
                        return EmbeddedStrings.UnitsC;
                }
            }
        }

        /// <summary>
        /// Same mapping as the viewer's UnitsAsEnum, returning the data-source interface's enum.
        /// </summary>
        MSDataSource.AddInViews.Standard.UnitsType MSDataSource.AddInViews.Standard.IMSReadingFormat.UnitsAsEnum
        {
            get
            {
                switch (_df.UnitToDisplayTemperatureIn)
                {
                    case TemperatureDisplayUnit.Celsius:
                        return MSDataSource.AddInViews.Standard.UnitsType.Celsius;
                    case TemperatureDisplayUnit.Fahrenheit:
                        return MSDataSource.AddInViews.Standard.UnitsType.Fahrenheit;
                    case TemperatureDisplayUnit.Kelvin:
                        return MSDataSource.AddInViews.Standard.UnitsType.Kelvin;
                    default:
                        return MSDataSource.AddInViews.Standard.UnitsType.Celsius;
                }
            }
        }
        #endregion
        /// <summary>
        /// Converts a Reading with temperatures from Celsius to Fahrenheit
        /// </summary>
        /// <param name="probeTypeClass"></param>
        /// <param name="reading"></param>
        /// <param name="convertToSelectedUnits"></param>
        /// <returns></returns>
        public decimal ConvertReading(int ProbeTypeClass, decimal reading, bool convertToSelectedUnits, bool isOffset = false)
        {
            // Only the viewer enum's Temperature, Item and TemperatureType3 classes are converted;
            // the class arrives as an int, and any other value returns the reading unchanged.
            if (ProbeTypeClass == (int)MSDataViewer.AddInViews.Standard.ProbeTypeClass.Temperature || ProbeTypeClass == (int)MSDataViewer.AddInViews.Standard.ProbeTypeClass.Item || ProbeTypeClass == (int)MSDataViewer.AddInViews.Standard.ProbeTypeClass.TemperatureType3)
            {
                // With convertToSelectedUnits true the input is Celsius and the result is in the
                // display unit; with false the reverse happens. A Celsius display unit leaves the
                // value as it is either way.
                switch (_df.UnitToDisplayTemperatureIn)
                {
                    case TemperatureDisplayUnit.Fahrenheit:
                        // Offsets are temperature differences, so only the 9/5 scale applies and
                        // the 32 shift is left out: an offset of 10 becomes 18, and 18 becomes 10
                        // going back.
                        if (isOffset)
                        {
                            if (convertToSelectedUnits)
                            {
                                return reading * (decimal)9.0 / (decimal)5.0;
                            }
                            else
                            {
                                return reading * (decimal)5.0 / (decimal)9.0;
                            }
                        }
                        else
                        {
                            if (convertToSelectedUnits)
                            {
                                // Absolute value: 100 becomes 100 * 9 / 5 + 32 = 212, and 212
                                // turns back into (212 - 32) * 5 / 9 = 100.
                                return reading * (decimal)9.0 / (decimal)5.0 + (decimal)32.0;
                            }
                            else
                            {
                                return (reading - (decimal)32.0) * (decimal)5.0 / (decimal)9.0;
                            }
                        }
                    case TemperatureDisplayUnit.Kelvin:
                        // A Kelvin degree is the same size as a Celsius one, so an offset needs no
                        // change; absolute values shift by 273.15, e.g. 20 becomes 293.15.
                        if (isOffset)
                        {
                            return reading;
                        }
                        if (convertToSelectedUnits)
                        {
                            return reading + (decimal)273.15;
                        }
                        else
                        {
                            return reading - (decimal)273.15;
                        }
                    default:
                        return reading;
                }
            }
            else
            {
                return reading;
            }
        }

        //This does not take into consideration Handling the conversion of the max/min temperatures for the probe
        //It is important to take that into consideration for RH and DI

        public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits, bool isOffset)
        {
            // Converts only from Celsius into the display unit; with convertToSelectedUnits false
            // the value comes back as is, whereas the int overload converts back to Celsius.
            if (!convertToSelectedUnits)
            {
                return reading;
            }

            // Only Item, Temperature and classes not listed here fall through to the temperature
            // conversion; TemperatureType3 is returned unchanged here, although the int overload
            // converts it.
            switch (probeClassID)
            {
                case ProbeTypeClass.DigitalOutput:
                    return reading;  
                case ProbeTypeClass.DigitalInput:
                    return reading;
                case ProbeTypeClass.Item:
                    break;  
                case ProbeTypeClass.HumidityTemp:
                    return reading;
                case ProbeTypeClass.Temperature:
                    break;  
                case ProbeTypeClass.RH:
                    return reading; 
                case ProbeTypeClass.Voltage:
                    return reading; 
                case ProbeTypeClass.TemperatureType3:
                    return reading; 
                default:
                    break;
            }

            //only handle temperatures from here on. 

            if (_df.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Celsius)
            {
                return reading;
            }

            if (_df.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Fahrenheit)
            {
                // Offsets and absolute values go through separate TemperatureUtils helpers, chosen
                // by isOffset.
                if (isOffset)
                {
                    return TemperatureUtils.ConvertCelsiusToFahrenheitOffset(reading);
                }
                else
                {
                    return TemperatureUtils.ConvertCelsiusToFahrenheit(reading);
                }
            }

            // Kelvin offsets stay unchanged because both scales share a degree size; a display
            // unit other than Celsius, Fahrenheit or Kelvin passes all three tests and reaches the
            // final return of 0.
            if (_df.UnitToDisplayTemperatureIn == TemperatureDisplayUnit.Kelvin)
            {
                if (isOffset)
                {
                    return reading;
                }
                return TemperatureUtils.ConvertCelsiusToKelvin(reading);
            }

            //should never rearch this place
            return (decimal)0.0;
        }

        /// <summary>
        /// Converts a Reading with temperatures from Celsius to Fahrenheit
        /// </summary> 
        /// <param name="reading"></param>
        /// <param name="convertToSelectedUnits"></param>
        /// <returns></returns>
        public decimal ConvertReading(ProbeTypeClass probeClassID, decimal reading, bool convertToSelectedUnits)
        {
            // Treats the value as an absolute reading, not an offset.
            return ConvertReading(probeClassID, reading, convertToSelectedUnits, false);
        }

        /// <summary>
        /// Converts a Reading with temperatures from Celsius to Fahrenheit
        /// </summary>
        /// <param name="probeTypeClass"></param>
        /// <param name="reading"></param>
        /// <param name="convertToSelectedUnits"></param>
        /// <returns></returns>
        public decimal ConvertReading(MSDataViewer.AddInViews.Standard.ProbeTypeClass probeTypeClass, decimal reading, bool convertToSelectedUnits)
        {
            // Passes the viewer's enum as its int value to the int overload, where isOffset
            // defaults to false and conversion works in both directions.
            return ConvertReading((int)probeTypeClass, reading, convertToSelectedUnits);
        }
        
        /// <summary>
        /// Format a reading for display purposes. One would expect the value that has been read to be >= 0
        /// </summary>
        /// 
        public string FormatForDisplay(string serialNo, decimal reading, bool convert, bool isOffset)
        {
            // Serial-number lookup: returns empty when the serial callback is missing, the reading
            // is above 10000, or no probe matches. Unlike the probe ID version it has no
            // AUDIT/DISABLED/ERROR bands and no -1 shortcut, so large negative values are
            // formatted as numbers.
            if (_getProbeInformationStringDelegate == null)
            {
                return string.Empty;
            }
            if (reading > 10000)
            {
                return string.Empty;
            }
            // The lookup is made with its second argument false, as in the probe ID methods.
            IProbeInformation3 pi = _getProbeInformationStringDelegate.Invoke(serialNo, false);
            if (pi == null)
            {
                return string.Empty; 
            }
            if (isOffset)
            {
                ReadingOffset ro = null;
                // The class picks the reading type. DigitalOutput and Voltage format as voltage,
                // and DigitalInput and RH format as RH. Item, HumidityTemp, Temperature and any
                // unlisted class format as temperature. TemperatureType3 gets no type, so ro stays
                // null and the result is an empty string.
                switch (pi.NativeClass)
                {
                    case ProbeTypeClass.DigitalOutput:
                        ro = new ReadingOffset(reading, ReadingType.Voltage);
                        break;
                    case ProbeTypeClass.DigitalInput:
                        ro = new ReadingOffset(reading, ReadingType.RH);
                        break;
                    case ProbeTypeClass.Item:
                        ro = new ReadingOffset(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.HumidityTemp:
                        ro = new ReadingOffset(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.Temperature:
                        ro = new ReadingOffset(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.RH:
                        ro = new ReadingOffset(reading, ReadingType.RH);
                        break;
                    case ProbeTypeClass.Voltage:
                        ro = new ReadingOffset(reading, ReadingType.Voltage);
                        break;
                    case ProbeTypeClass.TemperatureType3:
                        break;
                    default:
                        ro = new ReadingOffset(reading, ReadingType.Temperature);
                        break;
                }
                if (ro == null)
                {
                    return string.Empty;
                }
                else
                {
                    return ro.ToString(_df);
                }
            }
            else
            {
                Reading r = null;
                // Same class mapping as the offset branch, including the empty result for
                // TemperatureType3.
                switch (pi.NativeClass)
                {
                    case ProbeTypeClass.DigitalOutput:
                        r = new Reading(reading, ReadingType.Voltage);
                        break;
                    case ProbeTypeClass.DigitalInput:
                        r = new Reading(reading, ReadingType.RH);
                        break;
                    case ProbeTypeClass.Item:
                        r = new Reading(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.HumidityTemp:
                        r = new Reading(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.Temperature:
                        r = new Reading(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.RH:
                        r = new Reading(reading, ReadingType.RH);
                        break;
                    case ProbeTypeClass.Voltage:
                        r = new Reading(reading, ReadingType.Voltage);
                        break;
                    case ProbeTypeClass.TemperatureType3:
                        break;
                    default:
                        r = new Reading(reading, ReadingType.Temperature);
                        break;
                }
                if (r == null)
                {
                    return string.Empty;
                }
                else
                {
                    return r.ToString(_df);
                }
            }
        }

        /// <summary>
        /// nb  the specific unit need not be the same as the units that the probe was set to acquire in but generally is
        /// </summary>
        /// <param name="probeID"></param>
        /// <returns></returns>
        public string GetUnitsForProbe(int probeID)
        {
            // Starts empty so classes the switch doesn't match, such as Item or HumidityTemp,
            // return an empty string.
            string units = string.Empty;

            if (_getProbeInformationDelegate == null)
            {
                return string.Empty;
            }
            IProbeInformation2 pi = _getProbeInformationDelegate.Invoke(probeID, false);
            if (pi != null)
            {
                // The lookup result is cast to the viewer's IProbeInformation to read its
                // ProbeTypeClass as an int, which is compared against the viewer enum values.
                switch (((MSDataViewer.AddInViews.Standard.IProbeInformation)pi).ProbeTypeClass)
                {
                    case (int)MSDataViewer.AddInViews.Standard.ProbeTypeClass.Temperature:
                        // Temperature units follow the display format, with the Celsius text for
                        // any other unit value.
                        switch (_df.UnitToDisplayTemperatureIn)
                        {
                            case TemperatureDisplayUnit.Celsius:
                                return EmbeddedStrings.UnitsC;
                            case TemperatureDisplayUnit.Fahrenheit:
                                return EmbeddedStrings.UnitsF;
                            case TemperatureDisplayUnit.Kelvin:
                                return EmbeddedStrings.UnitsK;
                            default:
                                return EmbeddedStrings.UnitsC;
                        }
                    // RH and voltage units come from fixed strings and ignore the display format.
                    case (int)MSDataViewer.AddInViews.Standard.ProbeTypeClass.RH:
                        units = EmbeddedStrings.UnitsRH;
                        break;
                    case (int)MSDataViewer.AddInViews.Standard.ProbeTypeClass.Voltage:
                        units = EmbeddedStrings.Volts;
                        break;
                        //no handling of combined probes here
                }
            }
            return units;
        }

        string MSDataViewer.AddInViews.Standard.IMSReadingFormat.FormatForDisplay(int probeID, decimal reading, bool convert)
        {
            // Routes through the IMSReadingFormat2 view of this object with the same three
            // arguments.
            return ((IMSReadingFormat2)this).FormatForDisplay(probeID,reading,convert);
        }

        string MSDataViewer.AddInViews.Standard.IMSReadingFormat.FormatForDisplay(int probeID, decimal reading, bool convert, bool isOffset)
        {
            // Forwards to the IMSReadingFormat2 four-argument formatter below.
            return ((IMSReadingFormat2)this).FormatForDisplay(probeID, reading, convert, isOffset);

        }

        #region IMSReadingFormat Members

        string IMSReadingFormat2.FormatForDisplay(int probeID, decimal reading, bool convert, bool isOffset)
        {
            if (_getProbeInformationDelegate == null)
            {
                return string.Empty;
            }
            if (reading > 10000)
            {
                return string.Empty;
            }

            // Very negative values are status markers, tested from the lowest threshold up so each
            // band gets its own label: -8000 gives AUDIT, -7000 gives DISABLED, -6000 gives ERROR,
            // while -5000 itself is formatted as a number.
            if (reading < -7700)
            {
                return "AUDIT";
            }
            if (reading < -6600)
            {
                return "DISABLED";
            }
            if (reading < -5000)
            {
                return "ERROR";
            }

            // Probe ID -1 skips the lookup and is formatted as a temperature.
            if (probeID == -1)
            {
                if (isOffset)
                {
                    return new ReadingOffset(reading, ReadingType.Temperature).ToString(_df);
                }
                else
                {
                    return new Reading(reading, ReadingType.Temperature).ToString(_df);
                }
            }
            // A probe the callback doesn't find gives an empty string.
            IProbeInformation3 pi = _getProbeInformationDelegate.Invoke(probeID, false);
            if (pi == null)
            {
                return string.Empty;
            }
            if (isOffset)
            {
                ReadingOffset ro = null;
                // Every class, TemperatureType3 included, gets a reading type here, unlike the
                // serial-number overload; DigitalOutput formats as voltage and DigitalInput as RH.
                switch (pi.NativeClass)
                {
                    case ProbeTypeClass.DigitalOutput:
                        ro = new ReadingOffset(reading, ReadingType.Voltage);
                        break;
                    case ProbeTypeClass.DigitalInput:
                        ro = new ReadingOffset(reading, ReadingType.RH);
                        break;
                    case ProbeTypeClass.Item:
                        ro = new ReadingOffset(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.HumidityTemp:
                        ro = new ReadingOffset(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.Temperature:
                        ro = new ReadingOffset(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.RH:
                        ro = new ReadingOffset(reading, ReadingType.RH);
                        break;
                    case ProbeTypeClass.Voltage:
                        ro = new ReadingOffset(reading, ReadingType.Voltage);
                        break;
                    case ProbeTypeClass.TemperatureType3:
                        ro = new ReadingOffset(reading, ReadingType.Temperature);
                        break;
                    default:
                        ro = new ReadingOffset(reading, ReadingType.Temperature);
                        break;
                }
                if (ro == null)
                {
                    return string.Empty;
                }
                else
                {
                    return ro.ToString(_df);
                }
            }
            else
            {
                Reading r = null;
                // Same mapping as the offset branch, formatted as an absolute reading.
                switch (pi.NativeClass)
                {
                    case ProbeTypeClass.DigitalOutput:
                        r = new Reading(reading, ReadingType.Voltage);
                        break;
                    case ProbeTypeClass.DigitalInput:
                        r = new Reading(reading, ReadingType.RH);
                        break;
                    case ProbeTypeClass.Item:
                        r = new Reading(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.HumidityTemp:
                        r = new Reading(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.Temperature:
                        r = new Reading(reading, ReadingType.Temperature);
                        break;
                    case ProbeTypeClass.RH:
                        r = new Reading(reading, ReadingType.RH);
                        break;
                    case ProbeTypeClass.Voltage:
                        r = new Reading(reading, ReadingType.Voltage);
                        break;
                    case ProbeTypeClass.TemperatureType3:
                        r = new Reading(reading, ReadingType.Temperature);
                        break;
                    default:
                        r = new Reading(reading, ReadingType.Temperature);
                        break;
                }
                if (r == null)
                {
                    return string.Empty;
                }
                else
                {
                    return r.ToString(_df);
                }
            }
        }

        string MSDataSource.AddInViews.Standard.IMSReadingFormat.FormatForDisplay(int probeID, decimal reading, bool convert)
        {
            // Data-source callers get absolute formatting, with isOffset fixed to false.
            return ((IMSReadingFormat2)this).FormatForDisplay(probeID, reading, convert,false);
        }

        #endregion
    }
}
