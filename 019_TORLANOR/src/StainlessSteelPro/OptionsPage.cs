/*
 * Holds the data for one options page handed to the host through IOptionsPage2: a caption, title,
 * WPF element, identifying Guid and minimum size, all set in the constructor; MinimumSize is
 * read-only while the rest stay settable.
 */
using MSDataSource.AddInViews;
using System.Drawing;
using System.Windows;
using System;
using Point = System.Drawing.Point;

namespace TORLANOR.StainlessSteelPro
{
    internal class OptionsPage : IOptionsPage2
    {
        readonly Point _minimumSize;

        public OptionsPage(string value, FrameworkElement thePage, Guid theGuid, string title, Point minSize)
        {
            _minimumSize = minSize;
            Caption = value;
            page = thePage;
            Title = title;
            pageReference = theGuid;
        }
        public Point MinimumSize { get { return _minimumSize; } }

        public string Caption { get; set; }
        public Guid pageReference { get; set; }
        public FrameworkElement page { get; set; }
        public string Title { get; set; }
    }
}
