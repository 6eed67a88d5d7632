/*
 * Keeps logger settings items as subkeys of a writable HKEY_CURRENT_USER key, one subkey per item,
 * named by its InstrumentName. Count, Contains, Add, Remove and Clear act on the registry directly
 * and keep no copy in memory, and GetItem rebuilds an item from its subkey through T's Restore.
 * Change notification comes only from a RegistryMonitor started in the constructor: every change
 * it reports is raised as a Reset, sent to each handler's dispatcher thread when needed. Dispose
 * releases the key and stops the monitor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Threading;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using Microsoft.Win32;

namespace TORLANOR.ThermaDataLite
{
    /// <summary>
    /// A collection of <see cref="LoggerSettingsRegistryWrapper"/> backed by a registry key
    /// May lookup values from registry during IEnumerable
    /// Updates Registry immediately on calls to Add which takes an item.  
    /// Updates Registry immediately on calls to Remove.  
    /// Blocks calls to CopyTo
    /// </summary>
    internal class RegistryObservableCollection<T> : ICollection<T>, INotifyCollectionChanged, INotifyPropertyChanged, IDisposable where T : ILoggerSettings, ISerializeForRegistry, new()
    {
        public RegistryObservableCollection(string keyName)
        {
            // Opened writable because Add, Remove and Clear change subkeys. The key must already
            // exist, because OpenSubKey does not create it and a null result throws.
            underlyingKey = Registry.CurrentUser.OpenSubKey(keyName, true);
            if (underlyingKey == null)
            { throw new ArgumentOutOfRangeException("keyName", "Failed to open registry key"); }
            // The monitor is started only after the key is known to be open.
            monitor = new RegistryUtils.RegistryMonitor(underlyingKey);
            monitor.RegChanged += MonitorOnRegChanged;
            monitor.Start();
        }
        public int Count

        {
            // Every direct subkey counts as one item.
            get { return underlyingKey.SubKeyCount; }
        }


        public bool IsReadOnly
        {
            get { return false; }
        }


        public void Add(T item)
        {
            // A null item is ignored without error, while Contains and Remove throw on null.
            if (item != null)
            {
                // CreateSubKey opens an existing subkey of the same name, so adding an item whose
                // InstrumentName is already stored writes its values over the stored ones.
                using (var nk = underlyingKey.CreateSubKey(item.InstrumentName))
                {
                    item.Serialize(nk);
                }
            }
        }

        public void Clear()
        {
            // The subkey names are read once, before anything is deleted, and each listed subkey
            // is then deleted.
            foreach (var k in underlyingKey.GetSubKeyNames())
            {
                underlyingKey.DeleteSubKey(k);
            }
        }


        public bool Contains(T item)
        {
            if (item != null)
            {
                // Only the existence of a subkey with the item's name is checked, not its stored
                // values.
                using (RegistryKey k = underlyingKey.OpenSubKey(item.InstrumentName))
                {
                    return k != null;
                }
            }
            throw new ArgumentNullException("item");
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }


        public IEnumerator<T> GetEnumerator()
        {
            return new RegistryObservableCollectionEnumerator<T>(this);
        }


        public bool Remove(T item)
        {
            if (item != null)
            {
                // Passing false makes a missing subkey no error, so this returns true whether or
                // not anything was deleted.
                underlyingKey.DeleteSubKey(item.InstrumentName, false);
                return true;
            }
            throw new ArgumentNullException("item");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new RegistryObservableCollectionEnumerator<T>(this);
        }

        public void Dispose()
        {
            underlyingKey?.Dispose();
            // Setting monitor to null makes a second Dispose skip this block.
            if (monitor != null)
            {
                monitor.RegChanged -= MonitorOnRegChanged;
                monitor.Stop();
                monitor.Dispose();
                monitor = null;
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private void MonitorOnRegChanged(object sender, EventArgs e)
        {
            // The monitor reports only that something under the key changed, so listeners are told
            // to Reset and read everything again.
            NotifyCollectionChangedEventArgs nccea =
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            if (CollectionChanged != null)
            {
                // Invoke is synchronous, so this loop finishes only after each handler has run on
                // its own thread.
                foreach (NotifyCollectionChangedEventHandler h in CollectionChanged.GetInvocationList())
                {
                    DispatcherObject dispObj = h.Target as DispatcherObject;
                    if (dispObj != null && !dispObj.CheckAccess())
                        dispObj.Dispatcher.Invoke(DispatcherPriority.DataBind, h, this, nccea);
                    else
                        h(this, nccea);
                }
            }
        }



        internal T GetItem(string v)
        {
            // A new T gets the defaults validating type before Restore is called. If no subkey
            // named v exists, the default-constructed item is returned, not null.
            var retVal = new T();
            retVal.SetValidatingType(new ProductVariants.DefaultsInstrumentType());
            using (RegistryKey sk = underlyingKey.OpenSubKey(v))
            {
                if (sk != null)
                    retVal.Restore(sk);
            }
            return retVal;
        }

        /// <summary>
        /// Creates an entry from a name alone: the subkey gets only an InstrumentName value equal
        /// to its own name, so Add of A makes subkey A with InstrumentName set to A.
        /// </summary>
        public void Add(string value)
        {
            using (var nk = underlyingKey.CreateSubKey(value))
            {
                // CreateSubKey can return null, and then nothing is written.
                if (nk != null)
                {
                    nk.SetValue("InstrumentName", value, RegistryValueKind.String);
                }
            }
        }

        internal RegistryUtils.RegistryMonitor monitor;
        internal RegistryKey underlyingKey;
    }
}
