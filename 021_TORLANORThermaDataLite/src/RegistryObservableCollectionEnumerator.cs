/*
 * Enumerates a RegistryObservableCollection by registry subkey name. The names are read once from
 * underlyingKey when the enumerator is built, and MoveNext only advances a position. Each read of
 * Current asks the collection's GetItem for the item under the current name. Reset throws, so
 * enumerating again needs a new enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataLite
{
    internal class RegistryObservableCollectionEnumerator<T> : IEnumerator<T> where T : ILoggerSettings, ISerializeForRegistry, new ()
    {
        private readonly RegistryObservableCollection<T> _source;
        int currentPosition = -1;
        string[] _names;

        public RegistryObservableCollectionEnumerator(RegistryObservableCollection<T> source)
        {
            _source = source;
            _names = source.underlyingKey.GetSubKeyNames();
        }

        public bool MoveNext()
        {
            // With 2 names the position goes from -1 to 0, then to 1, and the third call returns
            // false while the position stays at 1.
            if (_names.Length > currentPosition + 1)
            {
                currentPosition++;
                return true;
            }
            else
                return false;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            get { return this.Current; }
        }

        public T Current
        {
            get
            {
                // GetItem is called again on every read of Current, not once per MoveNext.
                if (_names.Length > currentPosition)
                    return _source.GetItem(_names[currentPosition]);
                else
                    return default(T);
            }
        }
        public void Dispose()
        {
        }
    }
}
