/*
 * An ObservableCollection that raises CollectionChanged on each subscriber's own thread. The event
 * is redeclared with its own backing field, and OnCollectionChanged walks that field's invocation
 * list. A handler whose target is a DispatcherObject without access from the current thread runs
 * synchronously on its dispatcher at DataBind priority; every other handler runs directly. This
 * lets the list change on a thread other than the one owning a bound WPF view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace TORLANOR.ThermaDataStudio.AlarmHistory
{
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        public override event NotifyCollectionChangedEventHandler CollectionChanged;
        public ObservableCollectionEx(List<T> collection) : base(collection)
        { }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Reentrancy stays blocked for the whole dispatch, including the waits on other
            // dispatchers.
            using (BlockReentrancy())
            {
                NotifyCollectionChangedEventHandler eventHandler = CollectionChanged;
                if (eventHandler == null) return;

                var delegates = eventHandler.GetInvocationList();
                // Walk thru invocation list
                foreach (NotifyCollectionChangedEventHandler handler in delegates)
                {
                    var dispatcherObject = handler.Target as DispatcherObject;
                    // If the subscriber is a DispatcherObject and different thread
                    if (dispatcherObject != null && dispatcherObject.CheckAccess() == false)
                    {
                        // Invoke handler in the target dispatcher's thread
                        dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, e);
                    }
                    else // Execute handler as is
                        handler(this, e);
                }
            }
        }
    }
}
