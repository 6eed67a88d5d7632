// Stands in for System.Windows.Media.Brushes (WPF) under mono: the named brushes code below WPF screens hands out
// (one shared instance each, as WPF's are).
namespace System.Windows.Media
{
    public static class Brushes
    {
        public static SolidColorBrush Black { get; } = new SolidColorBrush(new Color { A = 255 });

        public static SolidColorBrush Blue { get; } = new SolidColorBrush(new Color { A = 255, B = 255 });

        public static SolidColorBrush Red { get; } = new SolidColorBrush(new Color { A = 255, R = 255 });

        public static SolidColorBrush White { get; } = new SolidColorBrush(new Color { A = 255, R = 255, G = 255, B = 255 });
    }
}
