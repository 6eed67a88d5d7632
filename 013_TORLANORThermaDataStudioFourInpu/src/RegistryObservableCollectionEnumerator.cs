using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System.Collections.Generic;
using System.Collections;
using System;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    /// <summary>
    /// We define a custom enumerator because the implementation of `IEnumerator`
    /// for `RegistryKey.GetSubKeyNames()` returns a copy of those keys
    /// so we can't have a reference to the actual keys. This way our items always have a valid reference to
    /// the underlying registry key.
    /// </summary>
    class RegistryObservableCollectionEnumerator<T> : IEnumerator<T> where T: ILoggerSettings, ISerializeForRegistry, new()
    {
        private readonly RegistryObservableCollection<T> _source;
        private string[] _names;
        private int currentPosition = -1;

        public RegistryObservableCollectionEnumerator(RegistryObservableCollection<T> source)
        {
            _source = source;
            // Subkey names are read once here, so keys added or removed later are not seen by this
            // enumerator.
            _names = source.underlyingKey.GetSubKeyNames();
        }

        public bool MoveNext()
        {
            // Advances only while another name remains; an empty key returns false on the first
            // call.
            if (_names.Length > currentPosition + 1)
            {
                currentPosition++;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Restarting needs a new enumerator.
        /// </summary>
        public void Reset() { throw new NotSupportedException(); }

        object IEnumerator.Current
        {
            get => Current;
        }

        public T Current
        {
            get
            {
                if (_names.Length > currentPosition)
                {
                    // Each read of Current asks the source for the item by name.
                    return _source.GetItem(_names[currentPosition]);
                }
                else
                {
                    return default(T);
                }
            }
        }

        public void Dispose() { }
    }
}
