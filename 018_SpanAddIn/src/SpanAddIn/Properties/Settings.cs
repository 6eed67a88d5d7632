/*
 * Holds the span window's user-scoped settings through ApplicationSettingsBase, reached through a
 * single synchronized Default instance. Each property reads and writes the base indexer under its
 * own name. Changed values persist only after Save is called.
 */
using System.Configuration;
using System.Drawing;

namespace SpanAddIn.Properties
{
    /// <summary>
    /// The span window's user settings: transparency, and where and how big it was last.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes made from several threads are
        /// serialized.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Transparent
        {
            get { return (bool)this[nameof(Transparent)]; }
            set { this[nameof(Transparent)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("100, 100")]
        public Point FormLocation
        {
            get { return (Point)this[nameof(FormLocation)]; }
            set { this[nameof(FormLocation)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("300, 120")]
        public Size FormSize
        {
            get { return (Size)this[nameof(FormSize)]; }
            set { this[nameof(FormSize)] = value; }
        }
    }
}
