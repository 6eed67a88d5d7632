/*
 * Holds a settable flag for each ILightUp member, each false until a caller sets it, except
 * CurrentTemperature, which has no setter and always reports false.
 */
using TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces;

namespace TCLogger
{
    internal class LightUpStatus : ILightUp
    {
        #region ILightUp Members
        public bool DownloadLogger { get; set; }

        public bool FactoryReset { get; set; }

        public bool InitialiseAndStart { get; set; }

        public bool InitialiseDefaults { get; set; }

        public bool InitialiseExisting { get; set; }

        public bool LoggerSettings { get; set; }

        public bool ReadingTrim { get; set; }

        /// <summary>
        /// Read-only, so no caller can turn this one on through this class.
        /// </summary>
        public bool CurrentTemperature
        {
            get { return false; }
        }

        public bool Start { get; set; }

        public bool Status { get; set; }

        public bool Stop { get; set; }

        #endregion
    }
}
