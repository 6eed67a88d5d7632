/*
 * Base for an options page that pairs a fixed page object with a caption, id, minimum size and
 * selection, visibility and dirty flags, and raises PropertyChanged when any settable property
 * actually changes. Each setter compares against its backing field and returns early on an equal
 * value, so listeners see no event for a repeated assignment. The left-click and submit events are
 * raised only through the protected virtual methods.
 */
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataStudio.Extension.Gui
{
    public abstract class OptionsPage<T> : INotifyPropertyChanged, IOptionsPage
    {
        [Obsolete]
        protected OptionsPage(Guid id, string caption, T page, Point minimumSize)
        {
            this.id = id;
            Caption = caption;
            Page = page;
            this.minimumSize = minimumSize;

            // New pages start dirty and visible, while Selected keeps its default of false.
            isDirty = true;
            visible = true;
        }
        
        public event EventHandler OnLeftClickBegin;
        public event EventHandler OnLeftClickEnd;
        public event EventHandler OnSubmit;
        public event PropertyChangedEventHandler PropertyChanged;

        #region IOptionsPage Members

        private string caption;
        private Guid id;
        private bool isDirty;
        private Point minimumSize;
        private bool selected;
        private bool visible;

        public string Caption
        {
            get => caption;
            set
            {
                // Returns before the assignment when the caption is unchanged, including null
                // assigned over null, so PropertyChanged is not raised.
                if (value == caption) return;
                caption = value;
                OnPropertyChanged();
            }
        }

        public Guid Id
        {
            get => id;
            set
            {
                if (value == id) return;
                id = value;
                OnPropertyChanged();
            }
        }

        public bool IsDirty
        {
            get => isDirty;
            set
            {
                if (value == isDirty) return;
                isDirty = value;
                OnPropertyChanged();
            }
        }

        public Point MinimumSize
        {
            get => minimumSize;
            set
            {
                if (value == minimumSize) return;
                minimumSize = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Get-only, so the page object set by the constructor is kept for the instance's lifetime.
        /// </summary>
        public T Page { get; }

        public bool Selected
        {
            get => selected;
            set
            {
                if (value == selected) return;
                selected = value;
                OnPropertyChanged();
            }
        }

        public bool Visible
        {
            get => visible;
            set
            {
                if (value == visible) return;
                visible = value;
                OnPropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// CallerMemberName supplies the name of the calling property, so a call from the Visible
        /// setter reports "Visible" with no argument passed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string value = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(value));
        }

        protected virtual void OnOnLeftClickBegin()
        {
            OnLeftClickBegin?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnOnLeftClickEnd()
        {
            OnLeftClickEnd?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnOnSubmit()
        {
            OnSubmit?.Invoke(this, EventArgs.Empty);
        }
    }
}
