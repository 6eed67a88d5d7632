using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TORLANOR.ThermaDataStudio.Extension.Event_Arguments;

namespace TORLANOR.ThermaDataStudio.Extension.Gui
{
    /// <summary>
    /// A button added to the ribbon in <see cref="RibbonGroup"/>.
    /// </summary>
    public abstract class RibbonButton : INotifyPropertyChanged
    {
        /// <summary>
        /// The (preferably unique) identifier of this button.
        /// </summary>
        public abstract Guid Id { get; }
        /// <summary>
        /// The category this button belongs to, only used as an idendifier.
        /// </summary>
        public string Category
        {
            get => category;
            set
            {
                if (value == category) return;
                category = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Represents if the current button is checked.
        /// </summary>
        public bool CheckedState
        {
            get => checkedState;
            set
            {
                if (value == checkedState) return;
                checkedState = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Represents if the current button is clickable.
        /// </summary>
        public bool Enabled
        {
            get => enabled;
            set
            {
                if (value == enabled) return;
                enabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The image shown in the button.
        /// </summary>
        public byte[] Image
        {
            get => image;
            set
            {
                // Compares array references. Editing the bytes of the current array raises
                // nothing, so assign a new array to refresh the button.
                if (value == image) return;
                image = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The name shown in the button.
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                if (value == name) return;
                name = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Whether the icon should be shown.
        /// </summary>
        public bool ShowIcon
        {
            get => showIcon;
            set
            {
                if (value == showIcon) return;
                showIcon = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Whether the name should be shown.
        /// </summary>
        public bool ShowString
        {
            get => showString;
            set
            {
                if (value == showString) return;
                showString = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The tool tip shown when this button is hovered over.
        /// </summary>
        public string ToolTipName
        {
            get => toolTipName;
            set
            {
                if (value == toolTipName) return;
                toolTipName = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Represents whether this button should be visible.
        /// </summary>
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

        /// <summary>
        /// Triggered when the user clicks on the button.
        /// </summary>
        public event EventHandler OnClick;

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Method called when the button is clicked.
        /// Invokes <see cref="OnClick"/>
        /// </summary>
        /// <param name="args">The <see cref="ButtonClickEventArgs"/> for this button click.</param>
        public virtual void OnOnClick(ButtonClickEventArgs args)
        {
            // This method is virtual, so an override that skips base.OnOnClick stops OnClick
            // subscribers from being called.
            OnClick?.Invoke(this, args);
        }

        /// <inheritdoc />
        protected void OnPropertyChanged([CallerMemberName] string value = "")
        {
            // CallerMemberName fills in the calling property's name. The empty default only
            // applies when there is no caller name, and it signals that all properties changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(value));
        }

        private string category;
        private bool checkedState;
        /// <summary>
        /// Enabled, ShowIcon and Visible all start false, so a new button stays hidden, iconless
        /// and unclickable until they are set.
        /// </summary>
        private bool enabled = false;
        private byte[] image;
        private string name;
        private bool showIcon = false;
        private bool showString;
        private string toolTipName;
        private bool visible;
    }
}
