// Stand-in for SciChart's SciChart.Charting.ThemeManager (SciChart is a chart renderer, not served): a plain stand-in with what 017 calls.
using System.Collections.Concurrent;
using System.Windows;
using SciChart.Charting.Themes;

namespace SciChart.Charting
{
    /// <summary>
    /// Named themes (resource dictionaries) and the theme each surface uses. A surface's theme is
    /// kept by name; the dictionaries come from this assembly's themes or from AddTheme.
    /// </summary>
    public static class ThemeManager
    {
        private static readonly ConcurrentDictionary<string, ResourceDictionary> themes = new ConcurrentDictionary<string, ResourceDictionary>();
        private static readonly ConcurrentDictionary<DependencyObject, string> themeOf = new ConcurrentDictionary<DependencyObject, string>();

        public static IThemeProvider ThemeProvider { get; private set; } = new ThemeProvider(null);

        public static void AddTheme(string name, ResourceDictionary theme)
        {
            themes[name] = theme;
        }

        public static IThemeProvider GetThemeProvider(string name)
        {
            if (!themes.TryGetValue(name, out ResourceDictionary theme))
            {
                theme = new ResourceDictionary { Source = new System.Uri("/SciChart.Charting;component/themes/" + name.ToLowerInvariant() + ".xaml", System.UriKind.Relative) };
                themes[name] = theme;
            }
            return new ThemeProvider(theme);
        }

        public static string GetTheme(DependencyObject element)
        {
            return themeOf.TryGetValue(element, out string name) ? name : null;
        }

        public static void SetTheme(DependencyObject element, string name)
        {
            themeOf[element] = name;
            ThemeProvider = GetThemeProvider(name);
        }
    }
}
