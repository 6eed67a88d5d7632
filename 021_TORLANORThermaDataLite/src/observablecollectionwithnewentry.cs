/*
 * Presents a registry-backed collection with one extra placeholder entry, for choosers that let
 * the user start a new item. Reads go to the wrapped RegistryObservableCollection: enumeration
 * uses a dedicated enumerator over it, Contains asks it, and Count adds one for the placeholder.
 * The wrapper takes no writes, so changes are made on the underlying collection. Its change events
 * are raised again here with the wrapper as sender and delivered on each handler's dispatcher
 * thread where needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataLite
{
    internal class ObservableCollectionWithNewEntry<T> : ICollection<T>, INotifyCollectionChanged, INotifyPropertyChanged, IDisposable where T : ILoggerSettings, ISerializeForRegistry, new()
    {
        private readonly RegistryObservableCollection<T> _underlying;

        public ObservableCollectionWithNewEntry(RegistryObservableCollection<T> underlying)
        {
            _underlying = underlying;
            // The underlying collection's events drive this wrapper's own CollectionChanged.
            _underlying.CollectionChanged += UnderlyingOnCollectionChanged;
            _underlying.PropertyChanged += UnderlyingOnPropertyChanged;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new ObservableCollectionWithNewEntryEnumerator<T>(_underlying);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        public void Add(T item)
        {
            // Changes through ICollection are refused, and callers add to the underlying
            // collection directly.
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(T item)
        {
            return _underlying.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Copies the new entry and then the registry items, Count of them, starting at
            // arrayIndex.
            int ix = 0;
            // With 2 registry items and arrayIndex 1, Count is 3 and slots 1, 2 and 3 are written,
            // so the array must have room for Count elements from arrayIndex.
            foreach (var itm in this)
            {
                array[arrayIndex + ix] = itm;
                ix++;
            }
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            // One more than the registry subkey count, for the placeholder: 3 subkeys give 4.
            get { return _underlying.Count + 1; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Dispose()
        {
            // The wrapped collection is disposed together with the wrapper, which stops its
            // registry monitor.
            _underlying?.Dispose();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private void UnderlyingOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void UnderlyingOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
            {
                // Each handler is called separately. A handler whose target is a WPF
                // DispatcherObject on another thread runs synchronously through that object's
                // Dispatcher at DataBind priority. The arguments are passed on unchanged: the
                // underlying collection only raises Reset, which has no indices that the
                // placeholder would shift.
                foreach (NotifyCollectionChangedEventHandler h in CollectionChanged.GetInvocationList())
                {
                    DispatcherObject dispObj = h.Target as DispatcherObject;
                    if (dispObj != null && !dispObj.CheckAccess())
                        dispObj.Dispatcher.Invoke(DispatcherPriority.DataBind, h, this, e);
                    else
                        h(this, e);
                }
            }
        }
    }
}
