/*
 * Holds the state of a toolbar-style button (an identifier, an icon, a check state, text, a
 * category, visibility, an enabled flag and tooltip parts) and reports changes to it. Setters
 * announce changes on the custom _PropertyChanged event. A handler attached in the constructor
 * re-raises each of those announcements as a standard PropertyChanged event with the same property
 * name. Click is raised only when outside code calls OnClick. Dispose detaches the relay, so later
 * announcements stop reaching PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;

using TORLANOR.ThermaDataStudio.AddInViews.Standard;

using Image = System.Drawing.Image;
using ButtonStateChangedEventArgs = MSDataViewer.AddInViews.Standard.ButtonStateChangedEventArgs;
using static MSDataViewer.AddInViews.Standard.NotifyExtensions;

namespace MSDataSource.AddInViews.Standard
{
    public class ButtonRequestObject : IButtonRequestObject
    {
        private readonly Guid guid;
        /// <summary>
        /// Null when the constructor gets no image; otherwise the image is written into this stream
        /// as a BMP.
        /// </summary>
        private readonly MemoryStream icon;
        private readonly bool showString;
        private readonly bool showIcon;
        private string text;
        private readonly string category;
        private bool visible;
        protected bool enabled;
        private bool isChecked;

        /// <summary>
        /// Enabled always starts true whatever the other arguments are. A null icon is allowed and
        /// leaves Icon null.
        /// </summary>
        public ButtonRequestObject(Guid guid, Image icon, bool isChecked, bool showString, bool showIcon, string text,
            string category, bool visible)
        {
            this.guid = guid;
            if (icon != null)
            {
                this.icon = new MemoryStream();
                icon.Save(this.icon, ImageFormat.Bmp);
            }

            this.isChecked = isChecked;
            this.showString = showString;
            this.showIcon = showIcon;
            this.text = text;
            this.category = category;
            this.visible = visible;
            enabled = true;

            // Without this subscription, PropertyChanged listeners would never hear about changes
            // announced through _PropertyChanged.
            _PropertyChanged += NotifyOnRealPropertyChangedAsWell;
        }

        public event EventHandler<ButtonStateChangedEventArgs> Click;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Converts the custom event args into the System.ComponentModel type, keeping only the
        /// property name and the original sender.
        /// </summary>
        private void NotifyOnRealPropertyChangedAsWell(object sender, TORLANOR.ThermaDataStudio.AddInViews.Standard.PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, new System.ComponentModel.PropertyChangedEventArgs(e.PropertyName));
        }


        /// <summary>
        /// The caller supplies both the sender and the event args; they are passed through to Click
        /// unchanged.
        /// </summary>
        public void OnClick(object sender, ButtonStateChangedEventArgs e)
        {
            Click?.Invoke(sender, e);
        }

        public Guid Guid => guid;

        public MemoryStream Icon => icon;

        public bool IsChecked
        {
            get { return isChecked; }
            // Announces on every set, even when the value is unchanged, unlike Text and the
            // tooltip properties.
            set { isChecked = value; _PropertyChanged.Notify(() => IsChecked); }
        }

        public bool ShowString => showString;

        public bool ShowIcon => showIcon;

        public string Text
        {
            get { return text; }
            set
            {
                if (text != value)
                {
                    text = value;
                    _PropertyChanged.Notify(() => Text);
                }
            }
        }

        public string Category => category;

        public bool Visible
        {
            get { return visible; }
            set { visible = value;
                _PropertyChanged.Notify(() => Visible);
            }
        }

        /// <summary>
        /// Virtual, with a protected backing field, so subclasses can change how the enabled state
        /// is read or stored.
        /// </summary>
        public virtual bool Enabled
        {
            get => enabled;
            set { enabled = value; _PropertyChanged.Notify(() => Enabled); }
        }

        /// <summary>
        /// Has no change notification, unlike the tooltip text and visibility properties.
        /// </summary>
        public MemoryStream ToolTipBodyImage { get; set; }

        protected string toolTipBodyText;

        public virtual string ToolTipBodyText
        {
            get { return toolTipBodyText; }
            set
            {
                if (toolTipBodyText != value)
                {
                    toolTipBodyText = value;
                    _PropertyChanged.Notify(() => ToolTipBodyText);
                }
            }
        }

        public MemoryStream ToolTipFooterImage { get; set; }

        private string toolTipFooterText;

        public string ToolTipFooterText
        {
            get { return toolTipFooterText; }
            set
            {
                if (toolTipFooterText != value)
                {
                    toolTipFooterText = value;
                    _PropertyChanged.Notify(() => ToolTipFooterText);
                }
            }
        }

        private bool toolTipFooterVisible;

        public bool ToolTipFooterVisible
        {
            get { return toolTipFooterVisible; }
            set
            {
                if (toolTipFooterVisible != value)
                {
                    toolTipFooterVisible = value;
                    _PropertyChanged.Notify(() => ToolTipFooterVisible);
                }
            }
        }

        private string toolTipHeaderText;

        public string ToolTipHeaderText
        {
            get { return toolTipHeaderText; }
            set
            {
                if (toolTipHeaderText != value)
                {
                    toolTipHeaderText = value;
                    _PropertyChanged.Notify(() => ToolTipHeaderText);
                }
            }
        }

        private bool toolTipHeaderVisible;

        public bool ToolTipHeaderVisible
        {
            get { return toolTipHeaderVisible; }
            set
            {
                if (toolTipHeaderVisible != value)
                {
                    toolTipHeaderVisible = value;
                    _PropertyChanged.Notify(() => ToolTipHeaderVisible);
                }
            }
        }

        public event EventHandler<TORLANOR.ThermaDataStudio.AddInViews.Standard.PropertyChangedEventArgs> _PropertyChanged;

        /// <summary>
        /// Lets subclasses announce a property by name; through the relay, the standard
        /// PropertyChanged event also fires.
        /// </summary>
        protected void On_PropertyChanged(string e)
        {
            _PropertyChanged?.Invoke(this, new TORLANOR.ThermaDataStudio.AddInViews.Standard.PropertyChangedEventArgs(e));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only removes the relay handler, and it does this whether disposing is true or false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            _PropertyChanged -= NotifyOnRealPropertyChangedAsWell;
        }
    }
}
