using System;
using System.Windows;
using TORLANOR.ThermaDataStudio.AddInViews;

namespace ClickatellSMS
{
    /// <summary>
    /// One page of the host's options dialog: its caption, content, id and title.
    /// </summary>
    public class OptionsPage : IOptionsPage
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
    }
}
