/*
 * Builds a segmented progress-bar fill as a DrawingBrush from five bound values: a brush, a
 * last-tile flag, a width, a height and a progress value. Tiles 6 wide are laid every 8 units
 * across the width, red or green depending on progress, and a leftover strip may be filled with
 * the supplied brush. ConvertBack returns null, so the binding only works one way.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace TCLogger
{
    public class ProgressBarBrushConverter2 : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Type d = typeof(double);
            // Returns null unless there are exactly five non-null values typed Brush, bool,
            // double, double, double, in that order.
            if (values == null || values.Length != 5 || values[0] == null || values[1] == null || values[2] == null || values[3] == null || values[4] == null ||
                !typeof(Brush).IsAssignableFrom(values[0].GetType()) || !typeof(bool).IsAssignableFrom(values[1].GetType()) || !d.IsAssignableFrom(values[2].GetType()) || !d.IsInstanceOfType(values[3]) || !d.IsInstanceOfType(values[4]))
            {
                return null;
            }

            Brush redBrush = new SolidColorBrush(Colors.Red);
            Brush greenBrush = new SolidColorBrush(Colors.Green);
            Brush progressBrush = (Brush)values[0];
            bool lastTile = (bool)values[1];
            double actualWidth = (double)values[2];
            double actualHeight = (double)values[3];
            double progress = (double)values[4];

            // Zero, negative, infinite or NaN sizes return null, so the absolute viewbox and
            // viewport below are only built from finite positive sizes.
            if (actualWidth <= 0.0 || Double.IsInfinity(actualWidth) || Double.IsNaN(actualWidth) || actualHeight <= 0.0 || Double.IsInfinity(actualHeight) || Double.IsNaN(actualHeight))
            {
                return null;
            }

            DrawingBrush drawingBrush = new DrawingBrush() { Viewbox = new System.Windows.Rect(0.0, 0.0, actualWidth, actualHeight), Viewport = new System.Windows.Rect(0.0, 0.0, actualWidth, actualHeight), ViewboxUnits = BrushMappingMode.Absolute, ViewportUnits = BrushMappingMode.Absolute, TileMode = TileMode.None, Stretch = Stretch.None };
            DrawingGroup drawingGroup = new DrawingGroup();
            DrawingContext drawingContext = drawingGroup.Open();

            double x;
            // A tile is drawn only if its right edge lies strictly inside the width; width 20
            // draws tiles at x 0 and 8, then stops at x 16, leaving a remainder of 4.
            for (x = 0.0; x + 6.0 < actualWidth; x += 8.0)
            {
                // A tile is red while its left edge is below a tenth of progress; progress 500
                // makes the tiles from x 0 to 48 red.
                drawingContext.DrawRectangle(x < 0.1 * progress ? redBrush : greenBrush, null, new System.Windows.Rect(x, 0.0, 6.0, actualHeight));
            }

            double remainder = actualWidth - x;
            // The leftover strip is filled only when this is not the last tile and progress equals
            // the width to within 0.00001.
            if (!lastTile && remainder > 0.0 && Math.Abs(actualWidth - progress) < 0.00001)
            {
                drawingContext.DrawRectangle(progressBrush, null, new System.Windows.Rect(x, 0.0, remainder, actualHeight));
            }

            drawingContext.Close();
            drawingBrush.Drawing = drawingGroup;

            return drawingBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) { return null; }
    }
}
