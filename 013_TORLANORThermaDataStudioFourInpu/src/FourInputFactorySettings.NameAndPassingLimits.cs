using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    partial class FourInputFactorySettings
    {
        public string InstrumentName { get { return string.Empty; } }

        // The four-channel logger has no start or stop on passing a limit.
        public ReadingValue StartWhenPassingLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.NotANumber, 0.0M); } }
        public ReadingValue StopWhenPassingLimit { get { return new ReadingValue(ReadingValueUnitsOrSpecialEnum.NotANumber, 0.0M); } }
    }
}
