/*
 * Holds the state of a host-facing button that implements IButtonRequestObject: the constructor
 * encodes the supplied bitmap as PNG into a MemoryStream that the button then owns. Most of the
 * writable properties raise _PropertyChanged with their own name only when the value actually
 * changes. The host drives clicks through ButtonStateChange, which raises Clicked and then resets
 * the checked state. Dispose releases the image streams.
 */
namespace TORLANOR.ThermaDataStudio.EmailAlerts
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using AddInViews;

    internal class UIButton : IButtonRequestObject, IDisposable
    {
        private Guid _guid;
        private MemoryStream _icon;
        private bool _isChecked;
        private string _text;
        /// <summary>
        /// Readonly and initialised to true, so ShowString and ShowIcon always report true.
        /// </summary>
        private readonly bool _showString = true;

        private string _category;
        private readonly bool _showIcon = true;
        /// <summary>
        /// Neither tooltip image stream is assigned anywhere in this class, so their properties
        /// return null, and Dispose uses null-conditional calls for that reason.
        /// </summary>
        private MemoryStream _toolTipBodyImage;
        private string _toolTipBodyText;
        private MemoryStream _toolTipFooterImage;
        private string _toolTipFooterText;
        private bool _toolTipFooterVisible;
        private string _toolTipHeaderText;
        private bool _toolTipHeaderVisible;
        private int _weighting;
        private bool _visible = true;
        private bool _enabled = true;

        /// <summary>
        /// imageToUse must be non-null because Save is called on it directly. The button keeps only
        /// the PNG bytes, so the caller still owns and disposes the Bitmap. Save leaves the
        /// stream's position at its end, so a reader of Icon must seek to the start or use ToArray.
        /// </summary>
        public UIButton(int weighting, Guid myGuid, Bitmap imageToUse, string name, string Category, string toolTipBodyText)
        {
            _guid = myGuid;
            _icon = new MemoryStream();
            imageToUse.Save(_icon, ImageFormat.Png);

            _text = name;
            _category = Category;
            _toolTipBodyText = toolTipBodyText; 
            _weighting = weighting;
        }

        private Bitmap EnsureMinimumWidth(Bitmap imageToUse, int i)
        {
            var width = imageToUse.Width;
            if (width < i)
                width = i;

            return new Bitmap(imageToUse, new Size(i, imageToUse.Height * (width / imageToUse.Width)));
        }

        public Guid Guid => _guid;

        public MemoryStream Icon => _icon;

        /// <summary>
        /// Unlike the other setters, this raises the notification on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;

            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                }
                OnPropertyChanged("IsChecked");
            }
        }

        public bool ShowString => _showString;

        public bool ShowIcon => _showIcon;

        public string Text
        {
            get => _text;
            set
            {

                // String != compares contents, so assigning an equal string raises no
                // notification.
                if (_text != value)
                {
                _text = value;
                OnPropertyChanged("Text");
                }
            }
        }

        public string Category => _category;

        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnPropertyChanged("Visible");
                }
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }

        public MemoryStream ToolTipBodyImage => _toolTipBodyImage;

        public string ToolTipBodyText
        {
            get => _toolTipBodyText;

            set
            {
                if (_toolTipBodyText != value)
                {
                    _toolTipBodyText = value;

                    OnPropertyChanged("ToolTipBodyText");
                }
            }
        }

        public MemoryStream ToolTipFooterImage => _toolTipFooterImage;

        public string ToolTipFooterText
        {
            get => _toolTipFooterText;

            set
            {
                if (_toolTipFooterText != value)
                {
                    _toolTipFooterText = value;
                    OnPropertyChanged("ToolTipFooterText");
                }
            }
        }

        public bool ToolTipFooterVisible
        {
            get => _toolTipFooterVisible;

            set
            {
                if (_toolTipFooterVisible != value)
                {
                    _toolTipFooterVisible = value;
                    OnPropertyChanged("ToolTipFooterVisible");
                }
            }
        }

        public string ToolTipHeaderText
        {
            get => _toolTipHeaderText;

            set
            {
                if (_toolTipHeaderText != value)
                {
                    _toolTipHeaderText = value;
                    OnPropertyChanged("ToolTipHeaderText");
                }
            }
        }

        public int Weighting => _weighting;

        public bool ToolTipHeaderVisible
        {
            get => _toolTipHeaderVisible;

            set
            {
                if (_toolTipHeaderVisible != value)
                {
                    _toolTipHeaderVisible = value;

                    OnPropertyChanged("ToolTipHeaderVisible");
                }
            }
        }

        /// <summary>
        /// CallerMemberName would supply the calling member's name, but every call here passes the
        /// property name explicitly.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string caller = null)
        {
            _PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(caller));
        }

        /// <summary>
        /// Handlers receive this button as the sender and the changed property's name in the event
        /// args.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs> _PropertyChanged;

        public event EventHandler<EventArgs> Clicked;

        /// <summary>
        /// Only the streams are released; the event subscriptions are left in place.
        /// </summary>
        public void Dispose()
        {
            _icon?.Dispose();

            _toolTipBodyImage?.Dispose();

            _toolTipFooterImage?.Dispose();
        }

        /// <summary>
        /// A false state is ignored. For true, Clicked handlers run first and see IsChecked as it
        /// was, and the button is then set back to unchecked, so it acts as a momentary push rather
        /// than a toggle.
        /// </summary>
        public void ButtonStateChange(bool newState)
        {
            if (newState)
            {
                Clicked?.Invoke(this, new EventArgs());

                IsChecked = false;

                OnPropertyChanged("IsChecked");
            }
        }
    }
}
