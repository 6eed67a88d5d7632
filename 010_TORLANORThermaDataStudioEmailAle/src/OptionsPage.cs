using System;
using System.Windows;
using TORLANOR.ThermaDataStudio.AddInViews;

namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    /// <summary>
    /// One page of the e-mail settings: its caption, content, id and title.
    /// </summary>
    public class OptionsPage : IOptionsPage2
    {
        public OptionsPage(string caption, FrameworkElement page, Guid pageReference, string title)
        {
            Caption = caption;
            this.page = page;
            this.pageReference = pageReference;
            Title = title;
        }

        public string Caption { get; }

        public Guid pageReference { get; }

        public FrameworkElement page { get; }

        public string Title { get; }

        public System.Drawing.Point MinimumSize => new System.Drawing.Point(0, 0);
    }
}
