using System;
using System.Windows;
using System.Windows.Media;
using MSDataSource.AddInViews;
using TORLANOR.ThermaDataLogger.Thermocouple;
using System.Drawing;
using TORLANOR.ThermaDataStudio.AddInViews;

namespace TCLogger
{
    /// <summary>
    /// One object implements both options-page interfaces, so either host view can consume the same
    /// page.
    /// </summary>
    internal class OptionsPage : MSDataSource.AddInViews.IOptionsPage2, TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">a string to use as the caption of the property page</param>
        /// <param name="thePage">a WPF page that is to be used as the property page</param>
        /// <param name="theGuid">a unique GUID to assign to the options page.</param>
        /// <param name="title">should be the same as value</param>
        /// <param name="minimumSize">a minimum size of the property page</param>
        public OptionsPage(string value, FrameworkElement thePage, Guid theGuid, string title, System.Drawing.Point minimumSize)
        {
            // Values are stored as given with no validation, so a null caption, page or title
            // reaches the host unchanged.
            Caption = value;
            page = thePage;
            Title = title;
            // The GUID is exposed as pageReference, and the private setters fix all five values
            // after construction.
            pageReference = theGuid;
            MinimumSize = minimumSize;
        }
        /// <summary>
        /// Caption of the options page
        /// </summary>
        public string Caption { get; private set; }

        /// <summary>
        /// GUID of the options page
        /// </summary>
        public Guid pageReference { get; private set; }

        /// <summary>
        /// WPF options page control
        /// </summary>
        public FrameworkElement page { get; private set; }

        /// <summary>
        /// Title of the options page
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Minimum size of the options page
        /// </summary>
        public System.Drawing.Point MinimumSize { get; private set; }
    }
}
