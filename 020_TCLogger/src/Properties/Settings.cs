using System.Configuration;

namespace TCLogger.Properties
{
    /// <summary>
    /// The add-in's settings; each can be changed in the application's configuration file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = new Settings();

        /// <summary>
        /// The address the Information page's internet check asks for.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1/blank.aspx")]
        public string ConnectivityCheckUrl => (string)this["ConnectivityCheckUrl"];
    }
}
