/*
 * Holds the SMS add-in's per-user settings through the .NET configuration API: the recipient
 * numbers, the choice between the legacy HTTP interface and the platform interface, and the
 * credentials and sender for each. One shared instance is reached through Default. The account and
 * options pages read from it when they are built and assign to it in their SaveChanges methods.
 * Assigned values reach disk only when Save is called on that instance.
 */
namespace ClickatellSMS.Properties
{
    /// <summary>
    /// The add-in's user settings (no .settings file exists). ClickatellURL is the server of the
    /// legacy HTTP interface; ClickatellPlatform selects the platform interface instead.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes from different threads go
        /// through a lock.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// Unlike the other settings, this one has no DefaultSettingValue. SMSOptions replaces the
        /// whole collection on save rather than editing it in place.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        public System.Collections.Specialized.StringCollection TextNos
        {
            get => (System.Collections.Specialized.StringCollection)this[nameof(TextNos)];
            set => this[nameof(TextNos)] = value;
        }

        /// <summary>
        /// The default text "False" is converted into the bool that the getter casts to.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("False")]
        public bool ClickatellPlatform
        {
            get => (bool)this[nameof(ClickatellPlatform)];
            set => this[nameof(ClickatellPlatform)] = value;
        }

        /// <summary>
        /// This value forms the start of the legacy send URL, whose template adds "/http" itself,
        /// so the server is given without a trailing slash; the default has none.
        /// </summary>
        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("https://api.clickatell.com")]
        public string ClickatellURL
        {
            get => (string)this[nameof(ClickatellURL)];
            set => this[nameof(ClickatellURL)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string ClickatellUser
        {
            get => (string)this[nameof(ClickatellUser)];
            set => this[nameof(ClickatellUser)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string ClickatellPassword
        {
            get => (string)this[nameof(ClickatellPassword)];
            set => this[nameof(ClickatellPassword)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string ClickatellAPI
        {
            get => (string)this[nameof(ClickatellAPI)];
            set => this[nameof(ClickatellAPI)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string ClickatellAPIKey
        {
            get => (string)this[nameof(ClickatellAPIKey)];
            set => this[nameof(ClickatellAPIKey)] = value;
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string ClickatellFromAddress
        {
            get => (string)this[nameof(ClickatellFromAddress)];
            set => this[nameof(ClickatellFromAddress)] = value;
        }
    }
}
