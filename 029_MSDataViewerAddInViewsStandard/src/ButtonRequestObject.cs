/*
 * Holds the state of a button that an add-in asks the host to show, and exposes that state through
 * two button interfaces. Setters store a value and raise the internal _PropertyChanged event
 * through Notify. The constructor subscribes a handler to that event, which re-raises each
 * notification as a standard INotifyPropertyChanged event. The icon is converted to bitmap bytes
 * once, at construction. Disposing releases the icon stream and removes the forwarding handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq.Expressions;

using TORLANOR.ThermaDataStudio.AddInViews.Standard;

namespace MSDataViewer.AddInViews.Standard
{
    public class ButtonRequestObject : IButtonRequestObject, TORLANOR.ThermaDataStudio.AddInViews.Standard.IButtonRequestObject, INotifyPropertyChanged, IDisposable
    {
        private readonly Guid guid;
        private readonly MemoryStream icon;
        private bool isChecked;
        private readonly bool showString;
        private readonly bool showIcon;
        private string text;
        private readonly string category;
        private bool visible;
        private bool enabled;

        private string toolTipBodyText;
        private string toolTipFooterText;
        private bool toolTipFooterVisible;
        private string toolTipHeaderText;
        private bool toolTipHeaderVisible;

        private MemoryStream tooltipBodyImage;

        public ButtonRequestObject(Guid buttonId, Image icon, bool isChecked, bool showString, bool showIcon, string text, string category, bool visible)
        {
            guid = buttonId;
            if (icon != null)
            {
                this.icon = new MemoryStream();
                // The image is encoded once here, so later changes to the passed Image are not
                // reflected in Icon.
                icon.Save(this.icon, ImageFormat.Bmp);//tried png but that is a special format for binary writer that does not play well with streams
            }
            this.isChecked = isChecked;
            this.showString = showString;
            this.showIcon = showIcon;
            this.text = text;
            this.category = category;
            this.visible = visible;
            // Enabled starts false whatever the caller passes, so the button stays disabled until
            // Enabled is set to true.
            enabled = false;
            // Without this subscription, setter notifications would reach only _PropertyChanged
            // listeners and never PropertyChanged.
            _PropertyChanged += ButtonRequestObject__PropertyChanged;
        }

        public event EventHandler<ButtonStateChangedEventArgs> Click;

        public void OnClick(object sender, ButtonStateChangedEventArgs e)
        {
            // With no subscribers, the click is dropped without error.
            Click?.Invoke(sender, e);
        }

        private void ButtonRequestObject__PropertyChanged(object sender, TORLANOR.ThermaDataStudio.AddInViews.Standard.PropertyChangedEventArgs e)
        {
            // Only the property name is carried over into the framework argument type, and the
            // original sender is kept.
            PropertyChanged?.Invoke(sender, new System.ComponentModel.PropertyChangedEventArgs(e.PropertyName));
        }

        /// <summary>
        /// Convenience overload that takes the image first, starts unchecked, and shows both text
        /// and icon; name becomes Text.
        /// </summary>
        public ButtonRequestObject(Image icon, Guid buttonId, string name, string category, bool visible): this(buttonId, icon, false, true, true, name, category, visible)
        {
        }

        /// <summary>
        ///     this is an oddball to allow using this class for
        ///     a view request
        /// </summary>
        public void SwitchToTabThisButtonIsOn()
        {
            // The name sent is not a property, yet it is still forwarded to PropertyChanged, so
            // listeners on either event must recognise this name to act on it.
            _PropertyChanged?.Invoke(this, new TORLANOR.ThermaDataStudio.AddInViews.Standard.PropertyChangedEventArgs("SwitchToTabThisButtonIsOn"));
        }

        public Guid Guid => guid;

        public MemoryStream Icon => icon;

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                // IsChecked, Visible, Enabled and ToolTipBodyImage notify on every assignment,
                // even when the value does not change.
                _PropertyChanged.Notify(() => IsChecked); 
            }
        }

        public bool ShowString => showString;

        public bool ShowIcon => showIcon;

        public string Text
        {
            get => text;
            set
            {
                // String properties skip the event when the value is unchanged; for example,
                // setting null over null raises nothing.
                if (text == value) return;
                text = value;
                _PropertyChanged.Notify(() => Text);
            }
        }

        public string Category => category;

        public bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                _PropertyChanged.Notify(() => Visible);
            }
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                _PropertyChanged.Notify(() => Enabled);
            }
        }

        public MemoryStream ToolTipBodyImage
        {
            get => tooltipBodyImage;
            set
            {
                tooltipBodyImage = value;
                _PropertyChanged.Notify(() => ToolTipBodyImage);
            }
        }

        public string ToolTipBodyText
        {
            get => toolTipBodyText;
            set
            {
                if (toolTipBodyText == value) return;
                toolTipBodyText = value;
                _PropertyChanged.Notify(() => ToolTipBodyText);
            }
        }

        /// <summary>
        /// Plain auto-property, so assigning it raises no notification.
        /// </summary>
        public MemoryStream ToolTipFooterImage { get; set; }

        public string ToolTipFooterText
        {
            get => toolTipFooterText;
            set
            {
                if (toolTipFooterText == value) return;
                toolTipFooterText = value;
                _PropertyChanged.Notify(() => ToolTipFooterText);
            }
        }

        public bool ToolTipFooterVisible
        {
            get => toolTipFooterVisible;
            set
            {
                if (toolTipFooterVisible == value) return;
                toolTipFooterVisible = value;
                _PropertyChanged.Notify(() => ToolTipFooterVisible);
            }
        }

        public string ToolTipHeaderText
        {
            get => toolTipHeaderText;
            set
            {
                if (toolTipHeaderText == value) return;
                toolTipHeaderText = value;
                _PropertyChanged.Notify(() => ToolTipHeaderText);
            }
        }

        public bool ToolTipHeaderVisible
        {
            get => toolTipHeaderVisible;
            set
            {
                if (toolTipHeaderVisible == value) return;
                toolTipHeaderVisible = value;
                _PropertyChanged.Notify(() => ToolTipHeaderVisible);
            }
        }

        public event EventHandler<TORLANOR.ThermaDataStudio.AddInViews.Standard.PropertyChangedEventArgs> _PropertyChanged;

        public void Dispose()
        {
            Dispose(true);
            // The icon is already released, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }

        ~ButtonRequestObject()
        {
            // Called with false from the finalizer, so the icon stream is not touched here.
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                icon?.Dispose();
            }
            // This runs on both paths, so property changes made after disposal no longer reach
            // PropertyChanged. A second Dispose only repeats these steps.
            _PropertyChanged -= ButtonRequestObject__PropertyChanged;
        }

        /// <summary>
        /// Raised only by the forwarding handler, never directly by the setters.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
