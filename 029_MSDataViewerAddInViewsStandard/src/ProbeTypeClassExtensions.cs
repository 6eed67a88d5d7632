/*
 * Decides whether a probe class should be shown, whether it is held as the enum or as its int
 * value.
 */
namespace MSDataViewer.AddInViews.Standard
{
    public static class ProbeTypeClassExtensions 
    {
        public static bool IsDisplayable(this ProbeTypeClass value)
        {
            switch (value)
            {
                case ProbeTypeClass.SpecialItemVoltage:
                case ProbeTypeClass.SpecialItemHumidity:
                case ProbeTypeClass.SpecialItemTemperature:
                case ProbeTypeClass.Temperature:
                case ProbeTypeClass.Humidity:
                case ProbeTypeClass.Voltage:
                    return true;
                // Only these two classes are hidden; every other value, including ones not listed,
                // counts as displayable.
                case ProbeTypeClass.Unknown:
                case ProbeTypeClass.TemperatureDoNotDisplay:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// The same for a probe class held as int, as IProbeInformation.ProbeTypeClass is.
        /// </summary>
        public static bool IsDisplayable(this int value)
        {
            // Any int is cast without a range check, so an undefined value falls to the default
            // and is displayable.
            return ((ProbeTypeClass)value).IsDisplayable();
        }
    }

}
