/*
 * Holds the data for one options page as plain settable properties: caption, title, the WPF
 * element shown, a Guid reference and a minimum size. The same properties are exposed through four
 * options-page interfaces.
 */
using System;
using System.Windows;
using System.Drawing;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// One set of members serves both the MSDataSource and TORLANOR forms of IOptionsPage and
    /// IOptionsPage2.
    /// </summary>
    class OptionsPage : MSDataSource.AddInViews.IOptionsPage2, TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage2, TORLANOR.ThermaDataStudio.AddInViews.IOptionsPage, MSDataSource.AddInViews.IOptionsPage
    {
        /// <summary>
        /// Stays at (200, 200) until MinimumSize is set; the constructor does not change it.
        /// </summary>
        private System.Drawing.Point minimumSize = new System.Drawing.Point(200, 200);

        /// <summary>
        /// Caption, page, title and Guid are stored exactly as given, with no null checks.
        /// </summary>
        public OptionsPage(string Caption, FrameworkElement thePage, Guid theGuid, string title)
        {
            this.Caption = Caption;
            this.page = thePage;
            this.Title = title;
            this.pageReference= theGuid;
        }

        public System.Drawing.Point MinimumSize
        {
            get { return minimumSize; }
            set { minimumSize = value; }
        }
        public string Caption
        {
            get;
            set;
        }

        public Guid pageReference
        {
            get;
            set;
        }

        public FrameworkElement page
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }
    }
}
