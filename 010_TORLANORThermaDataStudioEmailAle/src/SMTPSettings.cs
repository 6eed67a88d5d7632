using AegisImplicitMail;
using Microsoft.Win32;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    /// <summary>
    /// The e-mail server the alarms are sent through, as saved by the Server page; kept for the
    /// current user under Software\TORLANOR Ltd\ThermaData Studio\Email.
    /// </summary>
    internal static class SMTPSettings
    {
        private const string SettingsKey = @"Software\TORLANOR Ltd\ThermaData Studio\Email";

        public static string Host { get => Get(nameof(Host), string.Empty); set => Set(nameof(Host), value); }

        public static int Port { get => Get(nameof(Port), 25); set => Set(nameof(Port), value); }

        public static string EmailUsername { get => Get(nameof(EmailUsername), string.Empty); set => Set(nameof(EmailUsername), value); }

        public static string EmailPassword { get => Get(nameof(EmailPassword), string.Empty); set => Set(nameof(EmailPassword), value); }

        public static string MailFrom { get => Get(nameof(MailFrom), string.Empty); set => Set(nameof(MailFrom), value); }

        public static SslMode EnableSSL { get => (SslMode)Get(nameof(EnableSSL), (int)SslMode.None); set => Set(nameof(EnableSSL), (int)value); }

        public static bool GMailAuthenticated { get => Get(nameof(GMailAuthenticated), 0) != 0; set => Set(nameof(GMailAuthenticated), value ? 1 : 0); }

        private static T Get<T>(string name, T defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
            {
                return (T)key.GetValue(name, defaultValue);
            }
        }

        private static void Set(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
            {
                key.SetValue(name, value ?? string.Empty);
            }
        }
    }
}
