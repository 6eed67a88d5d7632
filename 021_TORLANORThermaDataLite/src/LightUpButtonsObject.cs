/*
 * Reports which logger actions are available. Most answers come from one caller-supplied
 * predicate, while Start, Stop and InitialiseAndStart are always off.
 */
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;
using System;

namespace TORLANOR.ThermaDataLite
{
    public class LightUpButtonsObject : ILightUp
    {
        /// <summary>
        /// The predicate is invoked on every property read, so the answers follow the current state
        /// rather than a snapshot taken at construction.
        /// </summary>
        private readonly Func<bool> _isEnabled;

        public LightUpButtonsObject(Func<bool> isEnabled)
        {
            _isEnabled = isEnabled;
        }

        public bool CurrentTemperature => _isEnabled();
        /// <summary>
        /// Fixed at false whatever the predicate returns.
        /// </summary>
        public bool Start => false;
        public bool Stop => false;
        public bool LoggerSettings => _isEnabled();
        public bool ReadingTrim => _isEnabled();
        public bool FactoryReset => _isEnabled();
        public bool InitialiseExisting => _isEnabled();
        public bool InitialiseDefaults => _isEnabled();
        public bool InitialiseAndStart => false;
        public bool DownloadLogger => _isEnabled();
        public bool Status => _isEnabled();
    }
}
