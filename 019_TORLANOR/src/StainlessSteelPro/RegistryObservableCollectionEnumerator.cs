/*
 * Enumerates the items of a RegistryObservableCollection by walking the subkey names of its
 * underlying registry key. The names are read once, at construction, so subkeys added or removed
 * later are not seen; each item is fetched by name through GetItem only when Current is read.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using TORLANOR.ThermaDataStudio.CommonInterfaces2.Extensions;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORLANOR.StainlessSteelPro
{
    internal class RegistryObservableCollectionEnumerator<T> : IEnumerator<T> where T : ILoggerSettings, ISerializeForRegistry, new()
    {
        private readonly RegistryObservableCollection<T> _source;
        private readonly string[] _names;
        private int currentPosition = -1;

        public RegistryObservableCollectionEnumerator(RegistryObservableCollection<T> source)
        {
            _source = source;
            _names = source.underlyingKey.GetSubKeyNames();
        }

        public bool MoveNext()
        {
            // Advances only while another name remains: with 3 names, calls return true at
            // positions 0, 1 and 2, and the fourth call returns false and leaves the position at
            // 2.
            if (_names.Length > currentPosition + 1)
            {
                currentPosition++;
                return true;
            }
            return false;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public T Current
        {
            get
            {
                if (_names.Length > currentPosition)
                {
                    return _source.GetItem(_names[currentPosition]);
                }
                else
                    return default(T);
            }
        }

        public void Dispose()
        {
        }
    }
}
