/*
 * Exposes a per-user registry key as an observable collection of logger settings, with one subkey
 * per item named by its InstrumentName. RegistryObservableCollection reads and writes those
 * subkeys directly. A registry monitor started in its constructor turns any change into a Reset
 * notification. Handlers whose target is a WPF object owned by another thread are marshalled onto
 * that object's dispatcher. ObservableCollectionWithNewEntry wraps one such collection, reports
 * one more item than it holds, rejects Add and Clear, and re-raises the underlying notifications
 * as its own. Disposing the wrapper disposes the wrapped collection and so stops the monitor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Interop;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    class RegistryObservableCollection<T>
        : ICollection<T>
        , INotifyCollectionChanged
        , INotifyPropertyChanged
        , IDisposable
        where T : ILoggerSettings, ISerializeForRegistry, new() {
        internal RegistryUtils.RegistryMonitor monitor;
        internal Microsoft.Win32.RegistryKey underlyingKey;

        public RegistryObservableCollection(string keyName) {
            // The key is opened writable under HKEY_CURRENT_USER; a missing key yields null, and
            // the constructor throws before any monitor exists.
            underlyingKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName, true);
            if (underlyingKey == null)  {
                throw new ArgumentOutOfRangeException("keyName", "Failed to open registry key");
            }

            monitor = new RegistryUtils.RegistryMonitor(underlyingKey);
            // Subscribing before Start ensures the first registry change already reaches
            // MonitorOnRegChanged.
            monitor.RegChanged += MonitorOnRegChanged;
            monitor.Start();
        }

        /// <summary>
        /// Only subkeys count as items, so values stored directly on the key are ignored; three
        /// subkeys give a Count of 3.
        /// </summary>
        public int Count => underlyingKey.SubKeyCount;

        public bool IsReadOnly => false;

        public void Add(T item) {
            if (item != null) {
                // CreateSubKey also opens an existing subkey, so adding a second item with the
                // same InstrumentName overwrites the first rather than adding a duplicate; a null
                // item is silently ignored.
                using(var sub = underlyingKey.CreateSubKey(item.InstrumentName))
                {
                    item.Serialize(sub);
                }
            }
        }

        public void Clear() {
            var subKeyNames = underlyingKey.GetSubKeyNames();
            foreach (var subkey in subKeyNames) {
                underlyingKey.DeleteSubKey(subkey);
            }
        }

        /// <summary>
        /// Membership is judged by subkey name alone, not by the stored settings.
        /// </summary>
        public bool Contains(T item) {
            if (item != null) {
                using(var sub = underlyingKey.OpenSubKey(item.InstrumentName))  {
                    return sub != null;
                }
            } else {
                throw new ArgumentNullException("item");
            }
            
        }

        /// <summary>
        /// There is no bounds check, so the array must have room for every enumerated item from
        /// arrayIndex onward.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex) {
            var j = 0;
            foreach (var item in this) {
                array[arrayIndex + j] = item;
                ++j;
            }
        }

        public IEnumerator<T> GetEnumerator() {
            return new RegistryObservableCollectionEnumerator<T>(this);
        }

        public bool Remove(T item) {
            if (item != null) {
                // Passing false means a missing subkey is not an error, so the method returns true
                // whether or not anything was removed.
                underlyingKey.DeleteSubKey(item.InstrumentName, false);
                return true;
            } else {
                throw new ArgumentNullException("item");
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return new RegistryObservableCollectionEnumerator<T>(this);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public void Dispose() {
            underlyingKey?.Dispose();

            if (monitor != null) {
                monitor.RegChanged -= MonitorOnRegChanged;
                monitor.Stop();
                monitor.Dispose();
                // Clearing the field makes a second Dispose skip the monitor cleanup.
                monitor = null;
            }
        }

        private void MonitorOnRegChanged(object sender, EventArgs e) {
            // Every registry change is reported as a Reset with no item detail, so listeners must
            // re-enumerate the collection.
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            if (CollectionChanged != null)
            {
                foreach (NotifyCollectionChangedEventHandler handler in CollectionChanged.GetInvocationList())
                {
                    var dispatcherObject = handler.Target as System.Windows.Threading.DispatcherObject;
                    // A handler on a DispatcherObject owned by another thread runs synchronously
                    // through that object's Dispatcher at DataBind priority; any other handler
                    // runs on the thread that raised the monitor event.
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                    {
                        dispatcherObject.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, handler, this, args);
                    }
                    else
                        handler(this, args);
                }
            }

        }

        /// <summary>
        /// This always returns a fresh T; if subkey v does not exist, Restore is skipped and the
        /// item keeps only the state set by its constructor and SetValidatingType.
        /// </summary>
        internal T GetItem(string v) {
            var item = new T();
            item.SetValidatingType(new InstrumentMetadata.DefaultsInstrumentType());
            using (var sub = underlyingKey.OpenSubKey(v)) {
                if (sub != null){
                    item.Restore(sub);
                }
            }

            return item;
        }

        /// <summary>
        /// The new subkey holds only an InstrumentName value, so GetItem on that name restores just
        /// the name.
        /// </summary>
        public void Add(string value) {
            using (var sub = underlyingKey.CreateSubKey(value)) {
                if (sub != null) {
                    sub.SetValue("InstrumentName", value, Microsoft.Win32.RegistryValueKind.String);
                }
            }
        }
    }

    /// <summary>
    /// Count is the wrapped collection's count plus one, while removal and lookup are passed
    /// straight through to the wrapped collection.
    /// </summary>
    class ObservableCollectionWithNewEntry<T> 
        : ICollection<T>
        , INotifyCollectionChanged
        , INotifyPropertyChanged
        , IDisposable
        where T : ILoggerSettings, ISerializeForRegistry, new()
    {
        private readonly RegistryObservableCollection<T> _underlying;
      

        public ObservableCollectionWithNewEntry(RegistryObservableCollection<T> underlying) {
            _underlying = underlying;
            _underlying.CollectionChanged += UnderlyingOnCollectionChanged;
            _underlying.PropertyChanged += UnderlyingOnPropertyChanged;
        }

        public IEnumerator<T> GetEnumerator() {
            return new ObservableCollectionWithNewEntryEnumerator<T>(_underlying);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public void Add(T item) {
            // Add and Clear are refused even though IsReadOnly reports false.
            throw new NotSupportedException();
        }

        public void Clear() {
            throw new NotSupportedException();
        }

        public bool Contains(T item) {
            return _underlying.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex) {
            var j = 0;
            foreach (var item in this) {
                array[arrayIndex + j] = item;
                ++j;
            }
        }

        public bool Remove(T item) {
            return _underlying.Remove(item);
        }

        public int Count {
            // With 3 subkeys in the wrapped key this returns 4.
            get { return _underlying.Count + 1; }
        }

        public bool IsReadOnly {
            get { return false; }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private void UnderlyingOnPropertyChanged(object sender, PropertyChangedEventArgs e) {
        }

        private void UnderlyingOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (CollectionChanged != null) {
                foreach (NotifyCollectionChangedEventHandler handler in CollectionChanged.GetInvocationList()) {
                    var dispatcherObject = handler.Target as System.Windows.Threading.DispatcherObject;
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess()) {
                        // The wrapper passes itself as sender in place of the wrapped collection
                        // while keeping the original event arguments.
                        dispatcherObject.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, handler, this, e);
                    } else
                        handler(this, e);
                }
            }
        }

        public void Dispose() {
            if (_underlying != null)
                _underlying.Dispose();
        }
    }
}
