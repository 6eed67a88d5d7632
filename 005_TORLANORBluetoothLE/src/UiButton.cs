/*
 * Holds the state of one ribbon button behind the host's two add-in button interfaces. Guid, icon,
 * category and weighting are fixed by the constructor. Text, checked, visible, enabled and tooltip
 * values can change afterwards. Each of those setters raises _PropertyChanged with its own name
 * only when the value really changes. The host reports a press through ButtonStateChange, which
 * raises Clicked and then resets IsChecked to false, so the button acts as a push button. Dispose
 * releases the image streams.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;

namespace TORLANOR.BluetoothLE
{
    //----------------------------------------------------------------------
    //   Class UiButton
    //      Implements the interface for a custom ribbon button
    //----------------------------------------------------------------------

    internal class UiButton : MSDataSource.AddInViews.IButtonRequestObject, TORLANOR.ThermaDataStudio.AddInViews.IButtonRequestObject, IDisposable
    {
        #region Fields
        /// <summary>
        /// It is readonly and never assigned in the constructor, so ShowIcon is always true.
        /// </summary>
        private readonly bool _showIcon = true;
        private bool _isChecked;
        private string _text;
        private bool _visible = true;
        private bool _enabled = true;
        private string _toolTipBodyText;
        private string _toolTipFooterText;
        private bool _toolTipFooterVisible;
        private string _toolTipHeaderText;
        private bool _toolTipHeaderVisible;
        #endregion

        #region Constructors
        /// <summary>
        /// Every argument is checked before any state is set. A weighting of 0 is accepted and a
        /// negative one is rejected. An empty Guid is rejected. Null, empty or whitespace-only
        /// strings throw ArgumentNullException.
        /// </summary>
        public UiButton(
            int weighting,
            Guid myGuid,
            Bitmap imageToUse,
            string name,
            string category,
            string toolTipBodyText)
        {
            MemoryStream stream;

            #region Precondition Check

            if (weighting < 0)
            {
                throw new ArgumentOutOfRangeException("weighting");
            }

            if (myGuid == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException("myGuid");
            }

            if (imageToUse == null)
            {
                throw new ArgumentNullException("imageToUse");
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            if (string.IsNullOrWhiteSpace(category))
            {
                throw new ArgumentNullException("category");
            }

            if (string.IsNullOrWhiteSpace(toolTipBodyText))
            {
                throw new ArgumentNullException("toolTipBodyText");
            }

            #endregion

            Guid = myGuid;

            stream = new MemoryStream();
            // The bitmap is encoded as PNG bytes into the stream, and the Bitmap object itself is
            // not kept. The stream belongs to this object and is released in Dispose.
            imageToUse.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            Icon = stream;

            _text = name;

            Category = category;

            _toolTipBodyText = toolTipBodyText;

            Weighting = weighting;
        }
        #endregion

        #region Public Properties

        #region IButtonRequestObject

        public bool ShowString { get; } = true;

        public Guid Guid { get; }

        public MemoryStream Icon { get; }

        /// <summary>
        /// The notification fires only on a real change. Setting false while the value is already
        /// false raises nothing.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;

                    OnPropertyChanged();
                }
            }
        }

        public bool ShowIcon
        {
            get
            {
                return _showIcon;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (_text != value)
                {
                    _text = value;

                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #region IButtonRequestObject3

        public string Category { get; }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    _visible = value;

                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #region IButtonRequestObject4

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;

                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// ToolTipBodyImage and ToolTipFooterImage have no initializer and are never assigned, so
        /// they stay null; the null checks in Dispose cover that.
        /// </summary>
        public MemoryStream ToolTipBodyImage { get; }

        public string ToolTipBodyText
        {
            get
            {
                return _toolTipBodyText;
            }
            set
            {
                if (_toolTipBodyText != value)
                {
                    _toolTipBodyText = value;

                    OnPropertyChanged();
                }
            }
        }

        public MemoryStream ToolTipFooterImage { get; }

        public string ToolTipFooterText
        {
            get
            {
                return _toolTipFooterText;
            }
            set
            {
                if (_toolTipFooterText != value)
                {
                    _toolTipFooterText = value;

                    OnPropertyChanged();
                }
            }
        }

        public bool ToolTipFooterVisible
        {
            get
            {
                return _toolTipFooterVisible;
            }
            set
            {
                if (_toolTipFooterVisible != value)
                {
                    _toolTipFooterVisible = value;

                    OnPropertyChanged();
                }
            }
        }

        public string ToolTipHeaderText
        {
            get
            {
                return _toolTipHeaderText;
            }
            set
            {
                if (_toolTipHeaderText != value)
                {
                    _toolTipHeaderText = value;

                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Never negative, because the constructor rejects negative values.
        /// </summary>
        public int Weighting { get; }

        public bool ToolTipHeaderVisible
        {
            get
            {
                return _toolTipHeaderVisible;
            }
            set
            {
                if (_toolTipHeaderVisible != value)
                {
                    _toolTipHeaderVisible = value;

                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #endregion

        #region Events

        #region INotifyPropertyChanged

        public event EventHandler<global::TORLANOR.ThermaDataStudio.AddInViews.PropertyChangedEventArgs> _PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling setter's name, so a change through Text raises the
        /// event with "Text". Other callers pass a name explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string caller = null)
        {
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.

            _PropertyChanged?.Invoke(
                this,
                new global::TORLANOR.ThermaDataStudio.AddInViews.PropertyChangedEventArgs(
                    caller));
        }

        #endregion

        #region IButtonRequestObject

        /// <summary>
        /// Raised only from ButtonStateChange when the new state is true.
        /// </summary>
        public event EventHandler<EventArgs> Clicked;

        #endregion

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            Icon?.Dispose();

            ToolTipBodyImage?.Dispose();

            ToolTipFooterImage?.Dispose();
        }

        #endregion

        #region Public Methods

        #region ThermaDataViews.IButtonRequestObject3 Methods

        /// <summary>
        /// A false newState is ignored. On true, the Clicked handlers run first, and only after
        /// them is IsChecked reset.
        /// </summary>
        public void ButtonStateChange(bool newState)
        {
            if (newState)
            {
                // Button has been clicked


                Clicked?.Invoke(this, new EventArgs()); // Fire the event
                IsChecked = false;

                // This is raised unconditionally. If IsChecked was true, the host gets two
                // IsChecked notifications (setter plus this line); if it was already false, it
                // gets one.
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        #endregion
        #endregion
    }
}
