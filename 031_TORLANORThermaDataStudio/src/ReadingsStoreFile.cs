/*
 * Stores readings in a temporary file as fixed 154-byte rows, one row per distinct time in whole
 * seconds after 1990-01-01, with a 4-byte slot per probe whose low 3 bytes hold an encoded
 * reading. The indexer's setter allocates a row by advancing offset, fills it with 0xFF, records
 * the time in mapOfRows and in that probe's list in mapOfValidEntriesForProbe, and writes the
 * value. The getter and query methods look times up in those sorted lists and decode with
 * ConvertToDecimal. GetMemoryAsByteArray and LoadFromBytes copy the whole store to and from one
 * byte array.
 */
using System;
using System.IO;
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using System.Linq;
using System.Threading;
using DataViewerPipelineCommon.Standard;
using System.Security.Permissions;
using System.Collections.Concurrent;

namespace TORLANOR.ThermaDataStudio
{
	public class ReadingsStoreFile : IDisposable
	{
		public static readonly Guid LocalAppDataLow = new Guid("A520A1A4-1780-4FF6-BD18-167343C5AF16");

		/// <summary>
		/// Returns the path of a new empty file in the temp directory, drawing random names until
		/// one does not already exist.
		/// </summary>
		internal static string GetTempFileName()
		{
			string tempFilePath = Path.GetTempPath();
			if (!Directory.Exists(tempFilePath))
			{
				Directory.CreateDirectory(tempFilePath);
			}

			FileIOPermission securityPermission = new FileIOPermission(FileIOPermissionAccess.Write, tempFilePath);
			securityPermission.Demand();

			string tempfile;
			do
			{
				tempfile = Path.Combine(tempFilePath, Path.GetRandomFileName());
			}
			while (File.Exists(tempfile));

#pragma warning disable DV0002 // Do not use Fire and Forget async calls
			File.Create(tempfile, 100, FileOptions.None).Close();
#pragma warning restore DV0002 // Do not use Fire and Forget async calls
			return tempfile;
		}

		/// <summary>
		/// For each probe id, the times written for that probe mapped to their row offsets; each
		/// list is locked on itself, and GetEvenlySpacedReadings reads only from here.
		/// </summary>
		private readonly ConcurrentDictionary<int, SortedList<long, ulong>> mapOfValidEntriesForProbe = new ConcurrentDictionary<int, SortedList<long, ulong>>();
		public ReadingsStoreFile()
		{
			lookupRowLock = new ReaderWriterLockSlim();
			// The name combines the current ticks, the thread id and a new Guid; FileMode.CreateNew
			// below throws if that file already exists.
			mmfFileName = "RDSTR." + DateTime.Now.Ticks.ToString() + Thread.CurrentThread.ManagedThreadId.ToString() + Guid.NewGuid().ToString("N");

			string tempFilePath = Path.GetTempPath();
			// When the temp path is empty the file and maps are never created, so later reads and
			// writes throw NullReferenceException.
			if (!String.IsNullOrEmpty(tempFilePath))
			{
				mmf = new FileStream(Path.Combine(tempFilePath, mmfFileName), FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None);
				mapOfRows = new SortedList<long, ulong>();
				mapProbes = new ConcurrentDictionary<byte, byte>();
				offset = 0;

				for (int i = 0; i < pageSize; i++)
				{
					// New rows are overwritten with this all-0xFF page, so an unwritten slot reads
					// back as 0xFFFFFF, which LoadFromBytes treats as empty.
					clearPage[i] = 255;
				}
				mmfFileName = Path.Combine(tempFilePath, mmfFileName);
			}
		}

		public IList<IRowToReturn> GetEvenlySpacedReadings(long start, long end, int noReadings)
		{
			// Incrementing end makes the range inclusive: FindLastIndexGreaterThanOrEqualTo then
			// gives the index past the last time at or before the original end.
			++end;
			if (noReadings == 0)
			{
				return new List<IRowToReturn>();
			}

			// this is a dictionary of the readings that you're going to return
			Dictionary<long, IRowToReturn> readingsToReturn = new Dictionary<long, IRowToReturn>();
			foreach (var probeEntries in mapOfValidEntriesForProbe)
			{
				// work out which entry numbers we're interested in
				IList<long> keys;
				lock (probeEntries.Value)
				{
					// Copying the keys under the list's lock lets the setter keep adding times
					// while this probe is scanned.
					keys = probeEntries.Value.Keys.ToList();
				}
				int startIndex = keys.FindFirstIndexGreaterThanOrEqualTo(start);
				int endIndex = keys.FindLastIndexGreaterThanOrEqualTo(end);

				// Takes every step-th time: 100 times and a noReadings of 30 give a step of 3 and
				// 34 rows, and fewer times than noReadings give a step of 1, so all of them are
				// returned.
				int step = (endIndex - startIndex)/noReadings;
				if (step < 1)
				{
					step = 1;
				}
				for (int entry = startIndex; entry < endIndex; entry += step)
				{
					// now take readings
					// if we already have a reading that time then use it
					// else create one
					long singleReadingTime = keys[entry];
					IRowToReturn rowToReturn;
					// Rows are merged by time across probes, so a probe fills a row another probe
					// created only when both picked the same time.
					if (!readingsToReturn.TryGetValue(singleReadingTime, out rowToReturn))
					{
						rowToReturn = new RowToReturn(GetHighestProbeID(mapProbes) + 1) { time = offsetDate + new TimeSpan(0, 0, (int)singleReadingTime) };
						readingsToReturn.Add(singleReadingTime, rowToReturn);
					}
					rowToReturn.Entries[probeEntries.Key] = ConvertToDecimal(this[singleReadingTime, probeEntries.Key]);
				}
			}

			List<IRowToReturn> toReturn = readingsToReturn.Values.ToList();
			toReturn.Sort((IRowToReturn a, IRowToReturn b) => a.Time.CompareTo(b.Time));
			return toReturn;
		}

		private int GetHighestProbeID(ConcurrentDictionary<byte, byte> mapProbes)
		{
			int max = 0;
			foreach (var kvp in mapProbes)
			{
				if (kvp.Key > max)
				{
					max = kvp.Key;
				}
			}
			return max;
		}

		internal static long ConvertToLong(decimal value)
		{
			// Values below -7000 encode as 65534, and those from -7000 up to below -5000 as 65535;
			// ConvertToDecimal turns these back into -7777.77 and -5555.55.
			if (value < (decimal)(-7000.0))
			{ // maps to 65534
				return ushort.MaxValue - 1;
			}
			else if (value < (decimal)(-5000.0))
			{ // maps to 65535
				return ushort.MaxValue;
			}

			// Other values are shifted by 250 and kept to three decimal places, truncated toward
			// zero: 21.5 becomes 271500, and -250 becomes 0, which ConvertToDecimal reads as
			// missing.
			long toRet = (long)((value + (decimal)250.0) * (decimal)1000.0);

			if (toRet < 0)
			{
				System.Diagnostics.Debugger.Break();
			}
			return toRet;
		}

		internal static decimal? ConvertToDecimal(long? value)
		{
			if (value == null)
			{
				return null;
			}

			if (value == 0)
			{ // 0 - missing data
				return null;
			}
			else if (value.Value == (ushort.MaxValue - 1))
			{
				return (decimal)(-7777.77);
			}
			else if (value.Value == (ushort.MaxValue))
			{
				return (decimal)(-5555.55);
			}

			return (decimal)(value.Value) / (decimal)(1000.0) - (decimal)250.0;
		}

		/// <summary>
		/// Entries are indexed by probe id and sized one past the highest probe id.
		/// </summary>
		public RowToReturn GetReading(long date)
		{
			RowToReturn toRet = new RowToReturn(GetHighestProbeID(mapProbes) + 1);
			toRet.time = offsetDate + new TimeSpan(0, 0, (int)date);

			foreach (var probe in mapProbes)
			{
				toRet.entries[probe.Key] = ConvertToDecimal(this[date, probe.Key]);
			}
			return toRet;
		}

		public RowToReturn GetReadingAtEntry(ulong entry)
		{
			// The array is sized one past the highest probe id, and probes whose id does not fit are
			// skipped.
			RowToReturn toRet = new RowToReturn(GetHighestProbeID(mapProbes) + 1);
			mapOfRowsLock.EnterReadLock();
			long tick = 0;
			try
			{
				// entry is an index into the time-sorted rows, not a time; an index past the last
				// row throws ArgumentOutOfRangeException.
				tick = mapOfRows.Keys[(int)entry];
			}
			finally
			{
				mapOfRowsLock.ExitReadLock();
			}
			toRet.time = offsetDate + new TimeSpan(0, 0, (int)tick);

			foreach (var probe in mapProbes)
			{
				if (probe.Key < toRet.entries.Length)
				{
					toRet.entries[probe.Key] = ConvertToDecimal(this[tick, probe.Key]);
				}
			}
			return toRet;
		}

		public int GetNumberEntries(long start, long end)
		{
			int startEntry = 0;
			int endEntry = 0;
			mapOfRowsLock.EnterReadLock();
			try
			{
				// Unlike GetEvenlySpacedReadings, end is not incremented here, so the count covers
				// times from start up to but not including end.
				startEntry = mapOfRows.Keys.FindFirstIndexGreaterThanOrEqualTo(start);
				endEntry = mapOfRows.Keys.FindLastIndexGreaterThanOrEqualTo(end);
			}
			finally
			{
				mapOfRowsLock.ExitReadLock();
			}
			return endEntry - startEntry;
		}

		/// <summary>
		/// With isLockHeld true the caller must already hold mapOfRowsLock for reading, as
		/// GetReadingForProbe does; the result is null for an unknown time or probe, otherwise the
		/// raw 3-byte code.
		/// </summary>
		public long? this[long date, int probeID, bool isLockHeld = false]
		{
			get
			{
				if (!isLockHeld)
				{
					mapOfRowsLock.EnterReadLock();
				}
				try
				{
					ulong rowValue;
					byte mapPosition;
					if (mapOfRows.TryGetValue(date, out rowValue))
					{
						if (mapProbes.TryGetValue((byte)probeID, out mapPosition))
						{
							return readFromMMF((long)rowValue + mapPosition);
						}
					}
				}
				finally
				{
					if (!isLockHeld)
					{
						mapOfRowsLock.ExitReadLock();
					}
				}
				return null;
			}
			set
			{
				// Only one thread at a time can hold the upgradeable read lock, so two setters
				// cannot both allocate a row for the same new time.
				lookupRowLock.EnterUpgradeableReadLock();
				ulong rowValue;
				try
				{
					if (!mapOfRows.TryGetValue(date, out rowValue))
					{
						// Interlocked.Add returns the new total, so subtracting pageSize gives
						// this row's start: rows begin at 0, 154, 308 and so on.
						rowValue = (ulong)(Interlocked.Add(ref offset, pageSize) - pageSize);
						// if we're over the Mb limit and adding a new date just ignore
						// it'll be misinterpreted but can't fail
						if (rowValue < capacity)
						{ // need to clear the area on disk
							try
							{
								fileAccessLock.EnterWriteLock();
								mmf.Seek((long)rowValue, SeekOrigin.Begin);
								mmf.Write(clearPage, 0, pageSize);
							}
							finally
							{
								fileAccessLock.ExitWriteLock();
							}
						}

						lookupRowLock.EnterWriteLock();

						// write = expensive
						// constantly writing because we want to make sure the GetReadingsWithinRange is enabled for real time
						// doesn't BLOCK getting readings, just occassionally
						mapOfRowsLock.EnterWriteLock();
						try
						{
							mapOfRows[date] = rowValue;
						}
						finally
						{
							mapOfRowsLock.ExitWriteLock();
							lookupRowLock.ExitWriteLock();
						}
					}

					SortedList<long, ulong> newEntry;
					if (!mapOfValidEntriesForProbe.TryGetValue(probeID, out newEntry))
					{
						mapOfValidEntriesForProbe[probeID] = newEntry = new SortedList<long, ulong>();
					}
					lock (newEntry)
					{
						newEntry[date] = rowValue;
					}
				}
				finally
				{
					lookupRowLock.ExitUpgradeableReadLock();
				}

				byte mapPosition;
				if (!mapProbes.TryGetValue((byte)probeID, out mapPosition))
				{
					// A new probe takes the next 4-byte slot in every row, at positions 0, 4, 8
					// and so on; AddNewProbe assigns slots the same way.
					mapPosition = mapProbes[(byte)probeID] = (byte)(Interlocked.Add(ref probeOffset, sizeof(uint)) - sizeof(uint));
				}
				// Handlers receive the row's byte offset in the file, not its index.
				rowChanging?.Invoke(this, new RowChangingEventArgs(rowValue));

				// Only the low 3 bytes are stored, so codes above 0xFFFFFF are truncated. A null
				// value throws at this point. Slots that do not fit within the page are not written.
				if (mapPosition + 3 <= pageSize)
				{
					// Slots 0 through 148 pass the check above, which is 38 probes; a slot at 152
					// would need byte 155.
					writeToMMF((long)rowValue + mapPosition, (uint)value.Value);
				}
			}
		}

		public event System.EventHandler<RowChangingEventArgs> rowChanging;

		public class RowChangingEventArgs : EventArgs
		{
			public ulong rowNo;
			public RowChangingEventArgs(ulong value)
			{
				rowNo = value;
			}
		}
		private ReaderWriterLockSlim mapOfRowsLock = new ReaderWriterLockSlim();
		/// <summary>
		/// Addresses at or past capacity return 65535 without touching the file.
		/// </summary>
		private uint readFromMMF(long address)
		{
			if (address >= capacity)
			{
				return ushort.MaxValue;
			}
			byte[] values = new byte[4];
			try
			{
				// Seek and read must happen as one step on the shared stream, so readers also take
				// fileAccessLock for writing.
				fileAccessLock.EnterWriteLock();
				mmf.Seek(address, SeekOrigin.Begin);
				mmf.Read(values, 0, sizeof(uint) - 1);
			}
			finally
			{
				fileAccessLock.ExitWriteLock();
			}
			values[3] = 0;
			return BitConverter.ToUInt32(values, 0);
		}
		private void writeToMMF(long address, uint valueToWrite)
		{
			if (address >= capacity)
			{
				return;
			}
			try
			{
				fileAccessLock.EnterWriteLock();
				mmf.Seek(address, SeekOrigin.Begin);
				byte[] values = BitConverter.GetBytes(valueToWrite);
				// Writes the low three bytes of the BitConverter value, so on a little-endian
				// machine 271500 (0x04248C) is stored as 8C 24 04.
				mmf.Write(values, 0, 3);
			}
			finally
			{
				fileAccessLock.ExitWriteLock();
			}
		}

		private static DateTime offsetDate = new DateTime(1990, 1, 1);
		private long MugDate(DateTime value)
		{
			return (long)(value - offsetDate).TotalSeconds;
		}

		public byte[] ReadingToStorage(long value)
		{
			byte[] toRet = new byte[3];
			Array.Copy(BitConverter.GetBytes(value), 0, toRet, 0, 3);
			return toRet;
		}

		public long ReadingFromStorage(byte[] value)
		{
			return long.MinValue;
		}

		private FileStream mmf;
		private ReaderWriterLockSlim fileAccessLock = new ReaderWriterLockSlim();

		public void Dispose()
		{
			if (mmf != null)
			{
				mmf.Close();
				mmf.Dispose();
				mmf = null;
			}
			if (!String.IsNullOrEmpty(mmfFileName) && File.Exists(mmfFileName))
			{
				File.Delete(mmfFileName);
				mmfFileName = String.Empty;
			}

			lookupRowLock.Dispose();
			if (mapOfRowsLock != null)
			{
				mapOfRowsLock.Dispose();
				mapOfRowsLock = null;
			}
			if (fileAccessLock != null)
			{
				fileAccessLock.Dispose();
				fileAccessLock = null;
			}
		}

		private readonly ReaderWriterLockSlim lookupRowLock;

		private SortedList<long, ulong> mapOfRows;
		/// <summary>
		/// Maps each probe id, cast to a byte, to its slot's offset within a row.
		/// </summary>
		public readonly ConcurrentDictionary<byte, byte> mapProbes;

		/// <summary>
		/// Bytes handed out to rows so far; it grows by pageSize for each new time, even past
		/// capacity.
		/// </summary>
		private long offset;

		private int probeOffset;

		internal long GetNumberOfReadings()
		{
			mapOfRowsLock.EnterReadLock();
			try
			{
				return mapOfRows.Count;
			}
			finally
			{
				mapOfRowsLock.ExitReadLock();
			}
		}

		private const int pageSize = 154;
		/// <summary>
		/// 154007700 bytes is room for 1000050 rows of 154 bytes; past that, new rows are neither
		/// cleared nor written, and reads return 65535.
		/// </summary>
		private const int capacity = 154007700;

		internal void AddNewProbe(int probeID)
		{
			byte mapPosition;
			if (!mapProbes.TryGetValue((byte)probeID, out mapPosition))
			{
				mapProbes[(byte)probeID] = (byte)(Interlocked.Add(ref probeOffset, sizeof(uint)) - sizeof(uint));
			}
		}

		private byte[] clearPage = new byte[pageSize];

		internal static long ConvertDateToLong(DateTime dateTime)
		{
			return (long)(dateTime - offsetDate).TotalSeconds;
		}

		internal static DateTime ConvertLongToDate(long p)
		{
			return offsetDate + new TimeSpan(0, 0, (int)p);
		}

		private string mmfFileName;

		internal DateTime GetDateTimeForReading(ulong p)
		{
			mapOfRowsLock.EnterReadLock();
			try
			{
				return ConvertLongToDate(mapOfRows.Keys[(int)p]);
			}
			finally
			{
				mapOfRowsLock.ExitReadLock();
			}
		}
		/// <summary>
		/// Can return null
		/// </summary>
		internal decimal? GetReadingForProbe(ulong entryNo, int probeID)
		{
			mapOfRowsLock.EnterReadLock();
			try
			{
				return ConvertToDecimal(this[mapOfRows.Keys[(int)entryNo], probeID, isLockHeld: true]);
			}
			finally
			{
				mapOfRowsLock.ExitReadLock();
			}
		}
		/// <summary>
		/// Layout: bytes 0-3 hold offset, byte 4 probeOffset, bytes 5-104 up to 50 probe id and
		/// slot pairs, bytes 105-108 the lookup table length, then 16 bytes per row (time, then row
		/// offset), then offset bytes copied from the start of the file.
		/// </summary>
		internal object GetMemoryAsByteArray()
		{
			int offsetAddress = 0;
			int length;
			List<KeyValuePair<long, ulong>> lookupRows;
			mapOfRowsLock.EnterReadLock();
			try
			{
				lookupRows = mapOfRows.ToList();
				length = lookupRows.Count * 16;
			}
			finally
			{
				mapOfRowsLock.ExitReadLock();
			}
			byte[] toRet = new byte[offset + 109 + length];

			try
			{
				try
				{
					fileAccessLock.EnterWriteLock();

					int size = (int)offset;
					int dataPointer = 109 + length;
					mmf.Seek(0, SeekOrigin.Begin);
					int lengthToEnd = dataPointer + size;
					if (lengthToEnd > toRet.Length)
					{
						lengthToEnd = toRet.Length - dataPointer - 1;
					}
					else
					{
						lengthToEnd -= dataPointer;
					}

					mmf.Read(toRet, dataPointer, lengthToEnd);
				}
				finally
				{
					fileAccessLock.ExitWriteLock();
				}
			}
			catch (Exception)
			{
				GC.Collect(3, GCCollectionMode.Forced);
				return null;
			}
			foreach (var mapOfRowValue in mapProbes)
			{
				toRet[offsetAddress + 5] = mapOfRowValue.Key;
				++offsetAddress;
				toRet[offsetAddress + 5] = mapOfRowValue.Value;
				++offsetAddress;
			}

			offsetAddress = 0;

			if (lookupRows != null)
			{
				foreach (var lookupRow in lookupRows)
				{
					// write the key
					Array.Copy(BitConverter.GetBytes(lookupRow.Key), 0, toRet, 109 + offsetAddress, 8);
					offsetAddress += 8;

					// and the value
					Array.Copy(BitConverter.GetBytes(lookupRow.Value), 0, toRet, 109 + offsetAddress, 8);
					offsetAddress += 8;
				}
			}

			// overwite the size, length & probe bytes
			Array.Copy(BitConverter.GetBytes(length), 0, toRet, 105, 4);
			Array.Copy(BitConverter.GetBytes(offset), 0, toRet, 0, 4);
			toRet[4] = (byte)this.probeOffset;

			return toRet;
		}

		/// <summary>
		/// Reads the layout that GetMemoryAsByteArray writes. A pair with probe id 0 is restored
		/// when it is one of the pairs that probeOffset counts (one 4-byte slot a probe).
		/// </summary>
		internal void LoadFromBytes(byte[] p)
		{
			offset = BitConverter.ToUInt32(p, 0);
			probeOffset = p[4];

			for (int i = 0; i < 100; i += 2)
			{
				if (p[i + 5] > 0 || i < probeOffset / 2)
				{
					mapProbes[(p[i + 5])] = p[i + 1 + 5];
				}
			}

			int lookupLength = BitConverter.ToInt32(p, 105);
			Dictionary<long, ulong> lookupRows = new Dictionary<long, ulong>(); // this is the on-disk pre-sort
			for (int i = 0; i < lookupLength; i += 16)
			{
				lookupRows[BitConverter.ToInt64(p, 109 + i)] = BitConverter.ToUInt64(p, 109 + i + 8);
			}

			mapOfRowsLock.EnterWriteLock();
			try
			{
				mapOfRows = new SortedList<long, ulong>(lookupRows);
			}
			finally
			{
				mapOfRowsLock.ExitWriteLock();
			}

			try
			{
				fileAccessLock.EnterWriteLock();

				int lengthToWrite = p.Length - 109 - lookupLength;
				if (lengthToWrite > capacity)
				{
					lengthToWrite = capacity;
				}
				// The data after the lookup table is capped at capacity and written without a
				// seek, so it lands at the start of the file only when the store has not been
				// written since construction.
				mmf.Write(p, 109 + lookupLength, lengthToWrite);
			}
			finally
			{
				fileAccessLock.ExitWriteLock();
			}

			// need to work out where the valid bits are
			mapOfRowsLock.EnterReadLock();
			try
			{
				foreach (var rowEntry in mapOfRows)
				{
					foreach (var mapOfProbes in mapProbes)
					{
						// A slot still holding the 0xFFFFFF fill was never written, so only other
						// slots mark the time as valid for that probe.
						if (readFromMMF((long)(rowEntry.Value + mapOfProbes.Value)) != 0x00FFFFFF)
						{
							SortedList<long, ulong> newEntry;
							if (!mapOfValidEntriesForProbe.TryGetValue(mapOfProbes.Key, out newEntry))
							{
								mapOfValidEntriesForProbe[mapOfProbes.Key] = newEntry = new SortedList<long, ulong>();
							}
							lock (newEntry)
							{
								newEntry[rowEntry.Key] = rowEntry.Value;
							}
						}
					}
				}
			}
			finally
			{
				mapOfRowsLock.ExitReadLock();
			}
		}
		public static long ConvertDateTimeOffsetToLong(DateTimeOffset dateTime)
		{
			// Uses the DateTimeOffset's clock time, so the offset itself is ignored when counting
			// seconds.
			return (long)(dateTime.DateTime - offsetDate).TotalSeconds;
		}
	}
}
