/*
 * Carries the data for a button click (a value Guid, a checked flag, a document Guid and a control
 * Guid) and raises PropertyChanged whenever one of those properties changes. Each setter compares
 * the new value with its stored field and returns early if they are equal; otherwise it stores the
 * value and calls OnPropertyChanged. The constructor assigns through the setters, but no handler
 * can be attached yet, so nothing is raised then.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TORLANOR.ThermaDataStudio.Extension.Event_Arguments
{
    public class ButtonClickEventArgs : EventArgs, INotifyPropertyChanged
    {
        bool isChecked;
        Guid documentGuid;
        Guid value;
        Guid controlGuid;

        public event PropertyChangedEventHandler PropertyChanged;

        public ButtonClickEventArgs(Guid value, bool isChecked, Guid documentGuid, Guid controlGuid)
        {
            this.Value = value;
            this.DocumentGuid = documentGuid;
            this.IsChecked = isChecked;
            this.ControlGuid = controlGuid;
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                // Setting the same value again raises nothing, so assigning true to IsChecked
                // twice notifies once.
                if (value == isChecked)
                    return;
                isChecked = value;
                this.OnPropertyChanged();
            }
        }

        public Guid DocumentGuid
        {
            get { return documentGuid; }
            set
            {
                if (value == documentGuid)
                    return;
                documentGuid = value;
                this.OnPropertyChanged();
            }
        }

        public Guid Value
        {
            get { return this.value; }
            set
            {
                if (value == this.value)
                    return;
                this.value = value;
                this.OnPropertyChanged();
            }
        }

        public Guid ControlGuid
        {
            get { return controlGuid; }
            set
            {
                if (value == controlGuid)
                    return;
                controlGuid = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The compiler fills propertyName with the calling property's name, so setters pass no
        /// argument; with no subscribers the null-conditional invoke does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
