/*
 * Exposes application preferences (theme, update feed, analytics, auto-update and auto-save
 * options) as bindable properties stored in an IConfiguration. Each getter reads its key straight
 * from the configuration, so no value is cached here. Each setter writes through config.SetValue
 * and then raises PropertyChanged, so bound views refresh. All setters except AutoUpdateEnabled's
 * skip both the write and the notification when the value matches the stored one.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using Microsoft.Extensions.Configuration;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public class ApplicationSettings : INotifiableTheme, INotifyPropertyChanged
    {
        /// <summary>
        /// Keys use the configuration colon syntax, so every setting lives under the "Application"
        /// section.
        /// </summary>
        internal static string ThemeEntry = "Application:Theme";
        public static string AutoUpdatedEnabledEntry = "Application:AutoUpdatedEnabledEntry";
        public static string AnalyticsEnabledEntry = "Application:AnalyticsEnabledEntry";
        internal static string AutoSaveRateEntry = "Application:AutoSaveRateEntry";
        internal static string AutoSaveEnabledEntry = "Application:AutoSaveEnabledEntry";
        internal static string AutoSaveDirectoryEntry = "Application:AutoSaveDirectoryEntry";
        public static string UpdateRingEntry = "Application:UpdateRing";

        private readonly IConfiguration config;

        public ApplicationSettings(IConfiguration config)
        {
            this.config = config;
        }

        public bool AutoUpdateEnabled
        {
            get => config.GetValue<bool>(AutoUpdatedEnabledEntry);
            // This setter has no equality check, so it writes and raises PropertyChanged on every
            // assignment, even when the value is unchanged.
            set
            {
                config.SetValue(AutoUpdatedEnabledEntry, value);
                OnPropertyChanged();
            }
        }

        public Theme CurrentTheme
        {
            // When the key is absent or empty, the getter falls back to Theme.Dark, and the update
            // feed falls back to StudioFeed.ReleaseV6.
            get => config.GetValue(ThemeEntry, Theme.Dark);
            set
            {
                // The comparison reads the stored value through the getter, so assigning Dark when
                // nothing is stored counts as unchanged.
                if (value == CurrentTheme)
                    return;

                config.SetValue(ThemeEntry, value);
                OnPropertyChanged();
            }
        }

        public StudioFeed UpdateFeed
        {
            get => config.GetValue(UpdateRingEntry, StudioFeed.ReleaseV6);
            set
            {
                if (value == UpdateFeed)
                    return;

                config.SetValue(UpdateRingEntry, value);
                OnPropertyChanged();
            }
        }

        public bool AnalyticsEnabled
        {
            get => config.GetValue<bool>(AnalyticsEnabledEntry);
            set
            {
                if (value == AnalyticsEnabled)
                    return;

                config.SetValue(AnalyticsEnabledEntry, value);
                OnPropertyChanged();
            }
        }



        public bool AutoSaveEnabled
        {
            get => config.GetValue<bool>(AutoSaveEnabledEntry);
            set
            {
                if (value == AutoSaveEnabled)
                    return;

                config.SetValue(AutoSaveEnabledEntry, value);
                OnPropertyChanged();
            }
        }

        public TimeSpan AutoSaveRate
        {
            // A missing key yields default values: false for the bool settings and TimeSpan.Zero
            // here.
            get => config.GetValue<TimeSpan>(AutoSaveRateEntry);
            set
            {
                if (value == AutoSaveRate)
                    return;

                config.SetValue(AutoSaveRateEntry, value);
                OnPropertyChanged();
            }
        }

        public string AutoSaveDirectory
        {
            // A missing key returns null, so comparing null against an unset directory leaves it
            // untouched.
            get => config.GetValue<string>(AutoSaveDirectoryEntry);
            set
            {
                if (value == AutoSaveDirectory)
                    return;

                config.SetValue(AutoSaveDirectoryEntry, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass no argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
