using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TORLANOR.StainlessSteelPro
{
    /// <summary>
    /// This needs to be maintained separately so that it has a new entry that is always the 
    /// first item in the collection. The collection cannot be modified while enumeration is 
    /// occurring, so any instance variable would need to be a copy of the original collection 
    /// for this to work. Since this isn't part of a return value to the DS, hide it from users
    /// of the library. 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class ObservableCollectionWithNewEntryEnumerator<T> : IEnumerator<T> where T : ILoggerSettings, ISerializeForRegistry, new()
    {
        /// <summary>
        /// This is a snapshot taken at construction, so changes to the collection during
        /// enumeration do not affect this pass.
        /// </summary>
        private readonly T[] source;
        private T current;
        private int curIndex = -1;

        public ObservableCollectionWithNewEntryEnumerator(ObservableCollectionWithNewEntry<T> source)
        {
            this.source = source.ToArray();
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            // The sequence is one longer than the snapshot. Index 0 is the placeholder and index n
            // maps to source[n - 1], so three items give four successful MoveNext calls.
            if (++curIndex >= source.Length + 1)
            {
                return false;
            }
            if (curIndex == 0)
            {
                // The cast through object lets the placeholder be returned as T. It throws
                // InvalidCastException when T cannot hold a LoggerSettingsNewEntry.
                current = (T)(object)new LoggerSettingsNewEntry();
                return true;
            }
            current = source[curIndex - 1];
            return true;
        }

        public void Reset()
        {
            // A replay uses the same snapshot, and a new placeholder instance is created for it.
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
