/*
 * Abstract event data for a list change, giving the change kind as an int, the new and old indexes
 * and a property name.
 */
using System;
using System.ComponentModel;

namespace MSDataViewer.AddInViews.Standard
{
    public abstract class ListChangedEventArgs : EventArgs
    {
        protected ListChangedEventArgs()
        {
        }

        public abstract int ListChangedType { get; }
        public abstract int newIndex { get; }
        public abstract int oldIndex { get; }

        public abstract string propertyName { get; }
    }

}
