// Stands in for System.Windows.Media.Colors (WPF) under mono: the named colours code below WPF screens uses (017's graph).
namespace System.Windows.Media
{
    public static class Colors
    {
        public static Color Black => Color.FromArgb(255, 0, 0, 0);

        public static Color DarkViolet => Color.FromArgb(255, 148, 0, 211);

        public static Color MediumBlue => Color.FromArgb(255, 0, 0, 205);

        public static Color Orange => Color.FromArgb(255, 255, 165, 0);

        public static Color Pink => Color.FromArgb(255, 255, 192, 203);

        public static Color Violet => Color.FromArgb(255, 238, 130, 238);

        public static Color White => Color.FromArgb(255, 255, 255, 255);

        public static Color Yellow => Color.FromArgb(255, 255, 255, 0);
    }
}
