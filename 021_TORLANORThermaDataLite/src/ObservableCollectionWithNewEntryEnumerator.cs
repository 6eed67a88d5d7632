/*
 * Enumerates the items of a RegistryObservableCollection, first yielding a newly made
 * LoggerSettingsNewEntry and then each item of the array taken from the collection when the
 * enumerator is built. Reset moves back to before that first entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataLite
{
    class ObservableCollectionWithNewEntryEnumerator<T> : IEnumerator<T> where T : ILoggerSettings, ISerializeForRegistry, new()
    {
        readonly T[] source;
        private T current;
        private int curIndex = -1;

        public ObservableCollectionWithNewEntryEnumerator(RegistryObservableCollection<T> source)
        {
            this.source = source.ToArray();
        }

        public void Dispose()
        {
            
        }

        public bool MoveNext()
        {
            //plus one to account for the new entry
            int count = source.Length + 1;
            // For a source of 3 items, count is 4. Indexes 0 to 3 yield the new entry and then
            // source[0] to source[2], and index 4 returns false. curIndex keeps rising on later
            // calls.
            if (++curIndex >= count)
                return false;

            if (curIndex == 0)
            {
                // A new instance is made each time index 0 is reached, including after Reset. The
                // cast through object lets this fixed type be returned as T.
                current = (T)(object)new LoggerSettingsNewEntry();
            }
            else
            {
                current = source[curIndex - 1] ;
            }
            return true;
        }

        public void Reset()
        {
            curIndex = -1;
        }

        public T Current
        {
            get { return current; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }
    }
}
