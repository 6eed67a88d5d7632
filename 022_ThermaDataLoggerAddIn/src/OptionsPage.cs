/*
 * Holds one options page: its WPF element, its Guid, a caption and a title, all set once by the
 * constructor behind private setters. The same members satisfy both host IOptionsPage interfaces.
 */
using TORLANOR.ThermaDataStudio.AddInViews;
using System;
using System.Windows;

namespace ThermaDataLoggerAddIn {
    public class OptionsPage : IOptionsPage, MSDataSource.AddInViews.IOptionsPage {
        public OptionsPage(FrameworkElement page, Guid guid, string caption, string title) {
            this.page = page;
            this.pageReference = guid;
            this.Caption = caption;
            this.Title = title;
        }

        public FrameworkElement page {
            get;
            private set;
        }

        public Guid pageReference {
            get;
            private set;
        }

        public string Caption {
            get;
            private set;
        }

        public string Title {
            get;
            private set;
        }
    }
}
