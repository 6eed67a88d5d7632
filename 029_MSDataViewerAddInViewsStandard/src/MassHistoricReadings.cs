/*
 * Decodes a packed byte array of probe readings into per-probe series sorted by time, and keeps
 * the original array to hand back unchanged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace MSDataViewer.AddInViews.Standard
{
    public class MassHistoricReadings
    {
        readonly ConcurrentDictionary<int, SortedDictionary<DateTime, decimal>> store;

        private byte[] _store;

        public MassHistoricReadings(byte[] value)
        {
            _store = value;

            store = new ConcurrentDictionary<int, SortedDictionary<DateTime, decimal>>();

            // Each record is 20 bytes: a 4-byte probe id, an 8-byte binary DateTime and an 8-byte
            // OLE currency value. A length that is not a multiple of 20 makes BitConverter throw
            // on the last record.
            for (int i = 0; i < value.GetLength(0); i += 20)
            {
                var pid = BitConverter.ToInt32(value, i);

                var ticks = BitConverter.ToInt64(value, i + 4);

                var reading = BitConverter.ToInt64(value, i + 12);
                if (store.TryGetValue(pid, out SortedDictionary<DateTime, decimal> sortedDictionary))
                {
                    // FromOACurrency divides by 10,000, so a stored 123450 becomes 12.345; a
                    // repeated time for one probe makes Add throw.
                    sortedDictionary.Add(DateTime.FromBinary(ticks), decimal.FromOACurrency(reading));
                }
                else
                {
                    store[pid] = new SortedDictionary<DateTime, decimal>() { { DateTime.FromBinary(ticks), decimal.FromOACurrency(reading) } };
                }

            }

        }

        public ICollection<int> probeIDs => store.Keys;

        public SortedDictionary<DateTime, decimal> this[int probeID]
        {
            get
            {
                if (store.TryGetValue(probeID, out var value))
                    return value;
                return null;
            }
        }

        public byte[] GetByteArray()
        {
            return this._store;

        }
    }

}
