/*
 * Enumerates a registry-backed collection as a fixed snapshot. It yields a freshly made
 * LoggerSettingsNewEntry first, then each item copied at construction, in array order. Later
 * changes to the collection are not seen, and Reset replays the same snapshot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TORLANOR.ThermaDataStudio.CommonInterfaces2;

namespace TORLANOR.ThermaDataStudio.FourInputLogger
{
    internal class ObservableCollectionWithNewEntryEnumerator<T> : IEnumerator<T> 
                where T: ILoggerSettings, ISerializeForRegistry, new()
    {
        private readonly T[] source;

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
            // The extra slot is the leading new entry. For example, three stored items give four
            // successful steps, and the fifth MoveNext returns false.
            var sourceLength = source.Length + 1;
            if (++curIndex >= sourceLength)
            {
                return false;
            }

            if (curIndex == 0)
            {
                // A new instance is built each time position 0 is reached, so a Reset yields a
                // different object.
                current = (T)(object)new LoggerSettingsNewEntry();

                //We allow one extra entry for the "new" item
                return true;
            }
            else
            {
                // Shifted by one because position 0 belongs to the new entry.
                current = source[curIndex - 1];

                return true;
            }
        }

        public void Reset()
        {
            curIndex = -1;
        }

        public T Current
        {
            get
            {
                return current;
            }
        }

        object IEnumerator.Current
        {
            get => Current;
        }
    }
}
