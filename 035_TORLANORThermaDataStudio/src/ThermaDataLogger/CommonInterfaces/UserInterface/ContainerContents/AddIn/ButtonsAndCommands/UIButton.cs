namespace TORLANOR.ThermaDataStudio.ThermaDataLogger.CommonInterfaces.UserInterface.ContainerContents.AddIn.ButtonsAndCommands
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using PropertyChangedEventArgs = TORLANOR.ThermaDataStudio.AddInViews.PropertyChangedEventArgs;

    /// <summary>
    /// A ribbon button a logger add-in hands to the host through its Buttons list. Changes reach
    /// the host through _PropertyChanged; the host reports presses through ButtonStateChange,
    /// which raises Clicked.
    /// </summary>
    public class UIButton : MSDataSource.AddInViews.IButtonRequestObject, TORLANOR.ThermaDataStudio.AddInViews.IButtonRequestObject, IDisposable
    {
        private readonly Guid _guid;
        private readonly MemoryStream _icon;
        private readonly string _text;
        private readonly string _category;
        private readonly string _toolTipBodyText;
        private readonly int _weighting;
        private bool _isChecked;
        private bool _visible = true;
        private bool _enabled = true;

        public UIButton(int weighting, Guid myGuid, Bitmap imageToUse, string name, string category, string toolTipBodyText)
        {
            _guid = myGuid;
            _icon = new MemoryStream();
            imageToUse.Save(_icon, ImageFormat.Png);
            _text = name;
            _category = category;
            _toolTipBodyText = toolTipBodyText;
            _weighting = weighting;
        }

        public Guid Guid => _guid;

        public MemoryStream Icon => _icon;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public bool ShowString => true;

        public bool ShowIcon => true;

        public string Text => _text;

        public string Category => _category;

        public int Weighting => _weighting;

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

        public MemoryStream ToolTipBodyImage => null;

        public string ToolTipBodyText => _toolTipBodyText;

        public MemoryStream ToolTipFooterImage => null;

        public string ToolTipFooterText => null;

        public bool ToolTipFooterVisible => false;

        public string ToolTipHeaderText => null;

        public bool ToolTipHeaderVisible => false;

        public event EventHandler<PropertyChangedEventArgs> _PropertyChanged;

        public event EventHandler<EventArgs> Clicked;

        private void OnPropertyChanged(string propertyName)
        {
            _PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Only a press (true) counts as a click; the button then unchecks itself.
        /// </summary>
        public void ButtonStateChange(bool newState)
        {
            if (newState)
            {
                Clicked?.Invoke(this, EventArgs.Empty);
                IsChecked = false;
            }
        }

        public void Dispose()
        {
            _icon.Dispose();
        }
    }
}
