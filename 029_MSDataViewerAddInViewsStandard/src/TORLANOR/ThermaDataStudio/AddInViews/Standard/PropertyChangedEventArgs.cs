using System;

namespace TORLANOR.ThermaDataStudio.AddInViews.Standard
{
    /// <summary>
    /// Names the property of an add-in object that changed.
    /// </summary>
    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
