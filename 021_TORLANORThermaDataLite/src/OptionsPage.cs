/*
 * Holds what one options page needs, and satisfies both IOptionsPage2 interfaces through the same
 * public members. These are the caption, the title, the WPF element, the identifying Guid and the
 * minimum size.
 */
using System.Drawing;
using System.Windows;
using Point = System.Drawing.Point;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataStudio.AddInViews;

namespace TORLANOR.ThermaDataLite
{
    class OptionsPage : MSDataSource.AddInViews.IOptionsPage2, TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage2
    {
        /// <summary>
        /// Fixed at construction and exposed without a setter, unlike the other four members, which
        /// callers may replace.
        /// </summary>
        readonly Point _minimumSize;

        public Point MinimumSize
        {
            get { return _minimumSize; }
        }

        public OptionsPage(string value, FrameworkElement thePage, System.Guid theGuid, string title, Point minSize)
        {
            _minimumSize = minSize;
            Caption = value;
            page = thePage;
            Title = title;
            pageReference = theGuid;
        }

        public string Caption { get; set; }
        public System.Guid pageReference { get; set; }
        public FrameworkElement page { get; set; }
        public string Title { get; set; }
    }
}
