/*
 * Holds one monitoring document in memory. Probe types, probes and add-in settings live in
 * DataTables, each guarded by its own reader-writer lock. Alongside them sit a ProbeInformation
 * cache keyed by probe ID and a ReadingsStoreFile grid of readings indexed by time and probe. Load
 * copies an SQLite file into these structures, or replays an older layout reading by reading, and
 * Save writes them back in one transaction with the readings stored as a single blob. Live
 * readings enter through AddReading, which stores the value, refreshes the probe's last reading
 * and tracks per-probe alarm state, raising events for add-ins.
 */
using ConfigTest.Config;
using DataViewerPipelineCommon.Standard;
using TORLANOR.ThermaDataStudio.Extension;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.ReadingHandler;
using TORLANOR.ThermaDataStudio.Standard;
using MSDataSource.AddInViews.Standard;
using MSDataViewer.AddInViews.Standard;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Standard;
using DataRow = System.Data.DataRow;
using DataTable = System.Data.DataTable;
using Debugger = System.Diagnostics.Debugger;
using ListChangedEventArgs = MSDataViewer.AddInViews.Standard.ListChangedEventArgs;
using ProbeTypeClass = MSDataSource.AddInViews.Standard.ProbeTypeClass;
using IMSDocument = MSDataViewer.AddInViews.IMSDocument;
using IMSReadingFormat = MSDataViewer.AddInViews.Standard.IMSReadingFormat;
using UnitsType = MSDataViewer.AddInViews.Standard.UnitsType;
using TORLANOR.ThermaDataStudio.Extension.Handlers.Reading;

namespace TORLANOR.ThermaDataStudio
{
	/// <summary>
	/// Callers must Dispose the document so the table locks, DataTables and the readings store are
	/// released; after that most public lookups return null or an empty list.
	/// </summary>
	public class Document : IDisposable, IMSDocument
	{
		private readonly ILogger<Document> _logger;
		private readonly IConfiguration appConfiguration;
		/// <summary>
		/// Largest decimal-place count seen by AddNewProbeType; it only ever rises, and each rise
		/// is pushed onto the type of every special probe.
		/// </summary>
		private int maxNoDecimalPlaces = 0;

		/// <summary>
		/// Result of the controller callback given to the constructor; GetWallValues hands back
		/// null instead when no callback was supplied.
		/// </summary>
		public class WallValuesReturnType
		{
			public decimal HighWall;
			public decimal LowWall;
		};
		/// <summary>
		/// Selector passed through GetAdditionalInformation2 to the controller callback so it knows
		/// which extra value to return for a probe.
		/// </summary>
		public enum AdditionalInformationToGet
		{
			Unknown = 0,
			SignalStrength,
			BatteryLevel,
			MeasurementInterval,
			TransmissionInterval,
			Access,
			AutoArchivingColour,
			IsAutoArchiving,
			NextUpdateDue,
			InstrumentName,
			DisplayedMaximum,
			DisplayedMinimum
		};


		public class GetAdditionalInformationReturnType
		{
			public int? SignalStrength;
			public int? BatteryLevel;
		};

		public class GetSameTimeStatsResult
		{
			public decimal Max { get; set; }
			public decimal Min { get; set; }
			public decimal Ave { get; set; }
		}

		/// <summary>
		/// Shapes of the two lookups handed to the reading formatter; hasLocks true means the
		/// caller already holds the probe table lock, so the lookup must not take it again.
		/// </summary>
		public delegate IProbeInformation3 GetProbeInformationDelegate(int probeID, bool hasLocks);
		public delegate IProbeInformation3 GetProbeInformationStringDelegate(string probeID, bool hasLocks);


			/// <summary>
			/// The readings grid, written through its [seconds, probeID, flag] indexer and read by
			/// the export and row-view methods; DataTableRow objects subscribe to its rowChanging
			/// event.
			/// </summary>
			internal ReadingsStoreFile readings;

		/// <summary>
		/// Keyed by probe ID and filled by AddNewProbe and both loaders; lookups, limit checks and
		/// updates consult it before the probe table, and Save copies its values back into the
		/// probe rows.
		/// </summary>
		private readonly ConcurrentDictionary<int, ProbeInformation> cacheProbeInformation = new ConcurrentDictionary<int, ProbeInformation>();
		/// <summary>
		/// Negative IDs address in-memory summary probes, four per measurement class (max, min,
		/// ave, span); Unknown is 0 and is seeded into specialProbes along with the rest.
		/// </summary>
		private enum SpecialProbeItemIDs
		{
			Unknown = 0,
			TemperatureMax = -1,
			TemperatureMin = -2,
			TemperatureAve = -3,
			TemperatureSpan = -4,
			HumidityMax = -5,
			HumidityMin = -6,
			HumidityAve = -7,
			HumiditySpan = -8,
			VoltageMax = -9,
			VoltageMin = -10,
			VoltageAve = -11,
			VoltageSpan = -12,

		}
		/// <summary>
		/// Built once in the constructor from every SpecialProbeItemIDs member; GetProbeInformation
		/// answers negative IDs from here and never from the probe table.
		/// </summary>
		private readonly ConcurrentDictionary<int, ProbeInformation> specialProbes;
		private static decimal TemperatureMax = 125.0m;
		private static decimal TemperatureMin = -40.0m;
		private static decimal HumidityMax = 100.0m;
		private static decimal HumidityMin = 0.0m;
		private static decimal VoltageMax = 5.0m;
		private static decimal VoltageMin = 0.0m;



		private readonly DataTable probeTypeTable;
		private readonly DataTable probeTable;
		private DataTable addInSettings;
		/// <summary>
		/// One lock per table; dataTableLock guards only the batch write in MassAddReadings.
		/// Dispose nulls these, and Save returns early when probeTableLock is null.
		/// </summary>
		private ReaderWriterLockSlim2? dataTableLock;
		private ReaderWriterLockSlim2? probeTypeTableLock;
		private ReaderWriterLockSlim2? probeTableLock;
		ReaderWriterLockSlim2? addInSettingsLock;
		/// <summary>
		/// Set only for the duration of Load(string). While it is set, AddNewProbe and unnumbered
		/// AddNewProbeType calls spin-wait, and AddReading accepts readings even though the
		/// document is read-only.
		/// </summary>
		private bool isLoading;
		private Func<Guid, int, WallValuesReturnType>? queryWallValuesFromController;
		private Func<Guid, int, AdditionalInformationToGet, object>? queryAdditionalInformationFromController;
		/// <summary>
		/// Backing store for ConfigurationRoot; Save stores its contents as the add-in setting
		/// keyed by addInSettingsForConfigurationRoot, and LoadNewStyleAppSettingsRoot reloads them
		/// after a file is opened.
		/// </summary>
		private InMemoryFileProvider inMemoryFile = new InMemoryFileProvider(string.Empty);
		private readonly IFormFactory forms;
		/// <summary>
		/// Readings are keyed by whole seconds since this date; for example a reading at 1990-01-01
		/// 00:01:30 lands under key 90.
		/// </summary>
		private readonly DateTime offsetDate = new DateTime(1990, 1, 1);

		public enum AlarmState
		{
			Unknown,
			Normal,
			InHighAlarm,
			InLowAlarm
		}

		/// <summary>
		/// Per-probe alarm state used by AddReading. A probe missing from the map is seeded as
		/// Normal on its first reading, and AddReading only moves a probe between Normal,
		/// InHighAlarm and InLowAlarm.
		/// </summary>
		public ConcurrentDictionary<int, AlarmState> mapOfCurrentAlarm = new ConcurrentDictionary<int, AlarmState>();
		/// <summary>
		/// Set at the start of Dispose so that GetProbeInformation, AddReading and the Request
		/// methods short-circuit while teardown is under way.
		/// </summary>
		private bool disposed;

		// note the implementation of IDisposable
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Each table is cleared and disposed under its own write lock, and the lock is then
		/// disposed and nulled. The readings store is disposed even when disposing is false.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			disposed = true;
			if (disposing)
			{
				if (probeTypeTableLock != null)
				{
					probeTypeTableLock.EnterWriteLock();
					try
					{
						probeTypeTable.Clear();
						probeTypeTable.Dispose();
					}
					finally
					{
						probeTypeTableLock.ExitWriteLock();
					}
					// ReaderWriterLockSlim's Is…Held properties describe the calling thread's hold
					// on the lock.
					while (probeTypeTableLock.IsReadLockHeld ||
						   probeTypeTableLock.IsUpgradeableReadLockHeld ||
						   probeTypeTableLock.IsWriteLockHeld)
					{
						Thread.Sleep(10);
					}
					probeTypeTableLock.Dispose();
					probeTypeTableLock = null;
				}
				if (probeTypeTable != null)
				{
					try
					{
						probeTableLock?.EnterWriteLock();
						try
						{
							probeTable.Clear();
							probeTable.Dispose();
						}
						finally
						{
							probeTableLock?.ExitWriteLock();
						}
						if (probeTableLock != null)
						{
							while (probeTableLock.IsReadLockHeld || probeTableLock.IsUpgradeableReadLockHeld || probeTableLock.IsWriteLockHeld)
							{
								Thread.Sleep(10);
							}
						}
						probeTableLock?.Dispose();
					}
					catch
					{

					}
					probeTableLock = null;
				}
				if (dataTableLock != null)
				{
					dataTableLock.Dispose();
					dataTableLock = null;
				}
				if (addInSettingsLock != null)
				{
					addInSettingsLock.Dispose();
					addInSettingsLock = null;
				}
				if (setAddInLock != null)
				{
					setAddInLock.Dispose();
					setAddInLock = null;
				}
				if (addInSettings != null)
				{
					addInSettings.Dispose();
					addInSettings = null;
				}
			}
			if (readings != null)
			{
				readings.Dispose();
			}
		}

		/// <summary>
		/// Starts the document read-only, with no file name, a fresh DocumentGuid, empty table
		/// schemas, the special probes seeded and an empty configuration root; writes need
		/// IsReadOnly cleared or punchThrough set.
		/// </summary>
		public Document(IDisplayFormat _displayFormat, Color colour, Func<Guid, int, WallValuesReturnType> getWallValues,
			Func<Guid, int, AdditionalInformationToGet, object> getAdditionalInformation, IFormFactory forms,
			ILogger<Document> logger,
			IConfiguration appConfiguration)
		{
			// The timer is created disarmed, with both due time and period at -1 ms;
			// UpdateProbeLastValue arms it for a single shot one second later.
			uplv = new System.Threading.Timer(uplv_Callback, this, TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1));
			queryAdditionalInformationFromController = getAdditionalInformation;
			this.forms = forms;
			_logger = logger;
			this.appConfiguration = appConfiguration;
			queryWallValuesFromController = getWallValues;
			readings = new ReadingsStoreFile();
			IsReadOnly = true;
			Colour = colour;
			FileName = string.Empty;
			AutosaveFileName = string.Empty;
			DocumentGuid = Guid.NewGuid();


			// The formatter receives this document's ID and serial lookups so it can resolve
			// probes on its own.
			_readingFormatter = new ReadingFormat2019(GetProbeInformation, GetProbeInformationString, _displayFormat, false);
			isLoading = false;
			dataTableLock = new ReaderWriterLockSlim2();
			probeTypeTableLock = new ReaderWriterLockSlim2();
			probeTableLock = new ReaderWriterLockSlim2();
			addInSettingsLock = new ReaderWriterLockSlim2();
			probeTypeTable = new DataTable("probeTypes");
			// probeTypeID is the primary key, which lets Rows.Find and Rows.Contains work by ID.
			// Column order matters because GenerateCreateTableSQL marks the first column as the
			// PRIMARY KEY of the saved table.
			probeTypeTable.PrimaryKey = new[] { probeTypeTable.Columns.Add("probeTypeID", typeof(int)) } as DataColumn[];
			probeTypeTable.Columns.Add("typeName", typeof(string));
			probeTypeTable.Columns.Add("probeImage", typeof(byte[]));
			probeTypeTable.Columns.Add("canTrim", typeof(bool));
			probeTypeTable.Columns.Add("canLimit", typeof(bool));
			probeTypeTable.Columns.Add("NumberDecimalPlaces", typeof(int));
			probeTypeTable.Columns.Add("isGuaranteedSimultaneous", typeof(bool));
			probeTypeTable.Columns.Add("canAlterName", typeof(bool));

			probeTable = new DataTable("probes");
			probeTable.PrimaryKey = new[] { probeTable.Columns.Add("probeID", typeof(int)) } as DataColumn[];
			probeTable.Columns.Add("serialNumber", typeof(string));
			probeTable.Columns.Add("name", typeof(string));
			// Stored as long here although probe types key on int, so every reader unboxes it as
			// (int)(long).
			probeTable.Columns.Add("probeTypeID", typeof(long));
			probeTable.Columns.Add("highLimit", typeof(decimal));
			probeTable.Columns.Add("lowLimit", typeof(decimal));
			probeTable.Columns.Add("lastCalibrationDate", typeof(DateTime));
			probeTable.Columns.Add("lastReading", typeof(decimal));
			probeTable.Columns.Add("lastReadingTime", typeof(DateTime));
			probeTable.Columns.Add("offset", typeof(decimal));
			probeTable.Columns.Add("connected", typeof(bool));
			// Stored as int and cast straight to ProbeTypeClass by readers.
			probeTable.Columns.Add("probeTypeClass", typeof(int));
			probeTable.Columns.Add("NumberDecimalPlaces", typeof(int));
			probeTable.Columns.Add("forceConnected", typeof(bool));
			probeTable.Columns.Add("HighLimitDisabled", typeof(bool));
			probeTable.Columns.Add("LowLimitDisabled", typeof(bool));


			addInSettings = new DataTable("addInSettings");
			// Keyed by add-in Guid; GenerateCreateTableSQL maps a Guid column to the [GUID] column
			// type.
			addInSettings.PrimaryKey = new[] { addInSettings.Columns.Add("addinid", typeof(Guid)) } as DataColumn[]; ;
			addInSettings.Columns.Add("data", typeof(string));
			specialProbes = new ConcurrentDictionary<int, ProbeInformation>();

			// Enum.GetValues includes Unknown, so key 0 also gets an entry, named Error, with
			// limits 0 and class Unknown.
			foreach (SpecialProbeItemIDs probeID in Enum.GetValues(typeof(SpecialProbeItemIDs)))
			{

				specialProbes.TryAdd((int)probeID, new ProbeInformation((int)probeID,
					 GetSpecialProbeName(probeID), GetSpecialProbeHighLimit(probeID), GetSpecialProbeLowLimit(probeID),
					   GetSpecialProbeType(probeID), false, false));
			}

			var builder = new ConfigurationBuilder();

			builder.AddInMemoryCollection();
			// The in-memory file is the configuration's JSON source, so replacing its contents in
			// LoadNewStyleAppSettingsRoot changes what ConfigurationRoot returns.
			builder.AddWritableJsonFile(inMemoryFile, "newstyleconfig.json", true, true);
			// a file info is made out of this when it saves 
			//we also need to store this inside the file to retrieve it
			ConfigurationRoot = builder.Build();

		}

		/// <summary>
		/// Forwards a System.ComponentModel list change as the add-in view event, with an empty
		/// property name when the change has no descriptor.
		/// </summary>
		private void DefaultView_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{

			if (e.PropertyDescriptor != null)
			{
				ListChanged?.Invoke(sender, new ListChangedEventArgs2(e.ListChangedType, e.NewIndex, e.OldIndex, e.PropertyDescriptor.Name));
			}
			else
			{
				ListChanged?.Invoke(sender, new ListChangedEventArgs2(e.ListChangedType, e.NewIndex, e.OldIndex, String.Empty));
			}
		}

		/// <summary>
		/// Carries the ListChangedType enum as its int value, because the add-in view exposes the
		/// type as int.
		/// </summary>
		class ListChangedEventArgs2 : ListChangedEventArgs
		{
			readonly int listChangedType;

			public override int ListChangedType
			{
				get { return this.listChangedType; }
			}

			readonly int BackingNewIndex;
			readonly int BackingOldIndex;
			readonly string BackingPropertyName;

			internal ListChangedEventArgs2(System.ComponentModel.ListChangedType changedType, int newIndex, int oldIndex, string propertyName)
			{
				listChangedType = (int)changedType;
				BackingNewIndex = newIndex;
				BackingOldIndex = oldIndex;
				BackingPropertyName = propertyName;
			}

			public override int newIndex
			{
				get { return BackingNewIndex; }
			}

			public override int oldIndex
			{
				get { return BackingOldIndex; }
			}

			public override string propertyName
			{
				get { return BackingPropertyName; }
			}
		}

		class ProbeInformationEventArgs2 : ProbeInformationEventArgs
		{
			readonly int _probeID;

			public ProbeInformationEventArgs2(int probeID)
			{
				_probeID = probeID;
			}

			public override int probeID
			{
				get { return _probeID; }
			}
		}

		/// <summary>
		/// dummy is always 0; ReloadDataViewEventArgs3 is the variant that carries a chosen value.
		/// </summary>
		class ReloadDataViewerEventArgs2 : ReloadDataViewerEventArgs
		{
			public override int dummy
			{
				get { return 0; }
			}
		}

		/// <summary>
		/// new Column has been added to underlying object
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Columns_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Refresh becomes a Reset, and Add or Remove becomes a descriptor change named after
			// the column, always with indexes -1.
			switch (e.Action)
			{
				case CollectionChangeAction.Refresh:
					this.ListChanged?.Invoke(sender, new ListChangedEventArgs2(System.ComponentModel.ListChangedType.Reset, -1, -1, string.Empty));
					break;
				case CollectionChangeAction.Remove:
					ListChanged?.Invoke(sender, new ListChangedEventArgs2(System.ComponentModel.ListChangedType.PropertyDescriptorDeleted, -1, -1, ((DataColumn)e.Element).ColumnName));
					break;
				case CollectionChangeAction.Add:
					ListChanged?.Invoke(sender, new ListChangedEventArgs2(System.ComponentModel.ListChangedType.PropertyDescriptorAdded, -1, -1, ((DataColumn)e.Element).ColumnName));
					break;
			}
		}

		/// <summary>
		/// a column has changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			// A detached row has no position in Rows, so it is skipped instead of being reported
			// with index -1.
			if (e.Row.RowState != DataRowState.Detached)
			{
				ListChanged?.Invoke(sender, new ListChangedEventArgs2(System.ComponentModel.ListChangedType.ItemChanged, e.Row.Table.Rows.IndexOf(e.Row), -1, String.Empty));
			}
		}

		private void dataTable_TableNewRow(object sender, DataTableNewRowEventArgs e)
		{
			ListChanged?.Invoke(sender, new ListChangedEventArgs2(System.ComponentModel.ListChangedType.ItemAdded, e.Row.Table.Rows.IndexOf(e.Row), -1, String.Empty));
		}

		private void dataTable_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			ListChanged?.Invoke(sender, new ListChangedEventArgs2(System.ComponentModel.ListChangedType.ItemDeleted, e.Row.Table.Rows.IndexOf(e.Row), -1, String.Empty));
		}

		private void dataTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			// Any row change is reported as ItemMoved with identical old and new index, which is
			// the row's current position.
			ListChanged?.Invoke(sender, new ListChangedEventArgs2(System.ComponentModel.ListChangedType.ItemMoved, e.Row.Table.Rows.IndexOf(e.Row), e.Row.Table.Rows.IndexOf(e.Row), String.Empty));
		}


		/// <summary>
		/// Groups the twelve negative IDs into temperature, humidity and voltage; Unknown falls
		/// through to ProbeTypeClass.Unknown.
		/// </summary>
		private static ProbeTypeClass GetSpecialProbeType(SpecialProbeItemIDs probeID)
		{
			switch (probeID)
			{
				case SpecialProbeItemIDs.TemperatureMax:
				case SpecialProbeItemIDs.TemperatureMin:
				case SpecialProbeItemIDs.TemperatureAve:
				case SpecialProbeItemIDs.TemperatureSpan:
					return ProbeTypeClass.Temperature;
				case SpecialProbeItemIDs.HumidityMax:
				case SpecialProbeItemIDs.HumidityMin:
				case SpecialProbeItemIDs.HumidityAve:
				case SpecialProbeItemIDs.HumiditySpan:
					return ProbeTypeClass.Humidity;
				case SpecialProbeItemIDs.VoltageMax:
				case SpecialProbeItemIDs.VoltageMin:
				case SpecialProbeItemIDs.VoltageAve:
				case SpecialProbeItemIDs.VoltageSpan:
					return ProbeTypeClass.Voltage;
			}
			return ProbeTypeClass.Unknown;
		}

		private static string GetSpecialProbeName(SpecialProbeItemIDs probeID)
		{
			switch (probeID)
			{
				case SpecialProbeItemIDs.TemperatureMax:
				case SpecialProbeItemIDs.HumidityMax:
				case SpecialProbeItemIDs.VoltageMax:
					return EmbeddedStrings.Max;
				case SpecialProbeItemIDs.TemperatureMin:
				case SpecialProbeItemIDs.HumidityMin:
				case SpecialProbeItemIDs.VoltageMin:
					return EmbeddedStrings.Min;
				case SpecialProbeItemIDs.TemperatureAve:
				case SpecialProbeItemIDs.HumidityAve:
				case SpecialProbeItemIDs.VoltageAve:
					return EmbeddedStrings.Ave;
				case SpecialProbeItemIDs.TemperatureSpan:
				case SpecialProbeItemIDs.HumiditySpan:
				case SpecialProbeItemIDs.VoltageSpan:
					return EmbeddedStrings.Span;
				default:
					return EmbeddedStrings.Error;
			}
		}

		/// <summary>
		/// Every named special ID gets 1500 as its high limit; only Unknown falls through to 0.
		/// </summary>
		private static decimal GetSpecialProbeHighLimit(SpecialProbeItemIDs probeID)
		{
			switch (probeID)
			{
				case SpecialProbeItemIDs.TemperatureMax:
				case SpecialProbeItemIDs.TemperatureMin:
				case SpecialProbeItemIDs.TemperatureAve:
					return 1500m;
				case SpecialProbeItemIDs.HumidityMax:
				case SpecialProbeItemIDs.HumidityMin:
				case SpecialProbeItemIDs.HumidityAve:
					return 1500m;
				case SpecialProbeItemIDs.VoltageMax:
				case SpecialProbeItemIDs.VoltageMin:
				case SpecialProbeItemIDs.VoltageAve:
					return 1500m;
				case SpecialProbeItemIDs.TemperatureSpan:
					return 1500m;
				case SpecialProbeItemIDs.HumiditySpan:
					return 1500m;
				case SpecialProbeItemIDs.VoltageSpan:
					return 1500m;
			}
			return 0;
		}

		/// <summary>
		/// Mirrors the high limits: -1500 for every named special ID and 0 for Unknown.
		/// </summary>
		private static decimal GetSpecialProbeLowLimit(SpecialProbeItemIDs probeID)
		{
			switch (probeID)
			{
				case SpecialProbeItemIDs.TemperatureMax:
				case SpecialProbeItemIDs.TemperatureMin:
				case SpecialProbeItemIDs.TemperatureAve:
					return -1500m;
				case SpecialProbeItemIDs.HumidityMax:
				case SpecialProbeItemIDs.HumidityMin:
				case SpecialProbeItemIDs.HumidityAve:
					return -1500m;
				case SpecialProbeItemIDs.VoltageMax:
				case SpecialProbeItemIDs.VoltageMin:
				case SpecialProbeItemIDs.VoltageAve:
					return -1500m;
				case SpecialProbeItemIDs.VoltageSpan:
				case SpecialProbeItemIDs.HumiditySpan:
				case SpecialProbeItemIDs.TemperatureSpan:
					return -1500m;
			}
			return 0;
		}

		/// <summary>
		/// The form the Controller clones its cached probe types with: a new type, not a loaded one.
		/// </summary>
		public int? AddNewProbeType(string name, int numberOfDecimalPlaces, MemoryStream probeImage, bool mayAlterTrim, bool mayAlterLimits, bool isGuaranteedSimultaneous, bool mayAlterName)
		{
			return AddNewProbeType(null, name, numberOfDecimalPlaces, probeImage, mayAlterTrim, mayAlterLimits, isGuaranteedSimultaneous, mayAlterName);
		}

		/// <summary>
		/// Two paths. With loadProbeTypeID the row is inserted under exactly that ID; a duplicate
		/// key throws a ConstraintException from Rows.Add, and the lock is still released. Without
		/// an ID, an existing type whose upper-cased name matches is reused; otherwise the new ID
		/// is the largest existing ID plus one. For example, IDs 1, 2 and 5 give 6, and an empty
		/// table gives 1. Read-only documents return null unless punchThrough is set.
		/// </summary>
		public int? AddNewProbeType(int? loadProbeTypeID, string name, int numberOfDecimalPlaces, MemoryStream imageStream,
			bool mayAlterTrim, bool mayAlterLimits, bool isGuaranteedSimultaneous, bool mayAlterName, bool punchThrough = false)
		{
			if (!punchThrough && IsReadOnly)
				return null;

			// if the numberOfDecimalPlaces is greater than the maximum seen so far then
			// pass it on to the special probes' type information
			if (numberOfDecimalPlaces > maxNoDecimalPlaces)
			{
				maxNoDecimalPlaces = numberOfDecimalPlaces;
				foreach (var pi in specialProbes)
				{
					if (pi.Value.ProbeType is ProbeTypeInformation ptypeInfo)
					{
						ptypeInfo.SetNumberOfDecimalPlaces(numberOfDecimalPlaces);
					}
				}
			}




			// Only unnumbered adds wait for a load to finish; loaders insert numbered rows and
			// must not block on their own isLoading flag.
			while (isLoading && loadProbeTypeID == null)
			{
				Thread.Sleep(0);
				Thread.Sleep(10);
			}
			probeTypeTableLock.EnterWriteLock();
			try
			{
				if (loadProbeTypeID != null)
				{
					var newRow = probeTypeTable.NewRow();
					newRow["probeTypeID"] = loadProbeTypeID.Value;
					newRow["typeName"] = name;
					newRow["probeImage"] = imageStream.ToArray();
					newRow["canTrim"] = mayAlterTrim;
					newRow["canLimit"] = mayAlterLimits;
					newRow["NumberDecimalPlaces"] = numberOfDecimalPlaces;
					newRow["isGuaranteedSimultaneous"] = isGuaranteedSimultaneous;
					newRow["canAlterName"] = mayAlterName;
					// Rows are added between BeginLoadData and EndLoadData, which suspend
					// notifications and index upkeep during the add; EndLoadData checks the
					// constraints again.
					probeTypeTable.BeginLoadData();
					probeTypeTable.Rows.Add(newRow);
					probeTypeTable.EndLoadData();
					return loadProbeTypeID;
				}
				int probeTypeID = 0;
				foreach (DataRow i in probeTypeTable.Rows)
				{
					var e = i;
					int currentID = (int)e["probeTypeID"];
					// Names are compared upper-cased (as SafeCastToString gives them), so an
					// existing type of that name is returned.
					if (SafeCastToString(e["typeName"]).CompareTo(SafeCastToString(name)) == 0)
					{
						return currentID;
					}
					if (currentID > probeTypeID)
						probeTypeID = currentID;
				}

				DataRow row = probeTypeTable.NewRow();
				row["probeTypeID"] = probeTypeID + 1;
				row["typeName"] = name;
				row["probeImage"] = imageStream.ToArray();
				row["canTrim"] = mayAlterTrim;
				row["canLimit"] = mayAlterLimits;
				row["NumberDecimalPlaces"] = numberOfDecimalPlaces;
				row["isGuaranteedSimultaneous"] = isGuaranteedSimultaneous;
				row["canAlterName"] = mayAlterName;
				probeTypeTable.BeginLoadData();
				probeTypeTable.Rows.Add(row);
				probeTypeTable.EndLoadData();
				return probeTypeID + 1;
			}
			finally
			{
				probeTypeTableLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Passed as a delegate into every ProbeTypeInformation built here, so type objects can
		/// query the controller for wall values later.
		/// </summary>
		private WallValuesReturnType GetWallValues(int probeTypeID)
		{
			if (queryWallValuesFromController != null)
			{
				return queryWallValuesFromController.Invoke(DocumentGuid, probeTypeID);
			}

			return null;
		}


		/// <summary>
		/// Builds new ProbeTypeInformation objects, each with a fresh MemoryStream over the stored
		/// image bytes, on every call; hasLock true skips taking probeTypeTableLock because the
		/// caller holds it.
		/// </summary>
		public List<ProbeTypeInformation> GetListOfProbeTypes(bool hasLock)
		{
			List<ProbeTypeInformation> l = new List<ProbeTypeInformation>();
			if (!hasLock)
				probeTypeTableLock.EnterReadLock();
			try
			{
				foreach (DataRow row in probeTypeTable.Rows)
				{
					l.Add(new ProbeTypeInformation((int)row["probeTypeID"], SafeCastToString(row["typeName"]),
						new MemoryStream((byte[])row["probeImage"]), SafeCastToBool(row["canTrim"]), SafeCastToBool(row["canLimit"]),
						(int)row["NumberDecimalPlaces"],
						SafeCastToBool(row["isGuaranteedSimultaneous"]),
		SafeCastToBool(row["canAlterName"]), GetWallValues));
				}
				;
			}
			finally
			{
				if (!hasLock)
					probeTypeTableLock.ExitReadLock();
			}
			return l;
		}

		/// <summary>
		/// Returns null when the ID is absent; each hit builds a new object rather than a cached
		/// one.
		/// </summary>
		public ProbeTypeInformation GetProbeType(int probeTypeID, bool hasLock)
		{
			if (!hasLock)
			{
				probeTypeTableLock.EnterReadLock();
			}
			try
			{
				if (probeTypeTable.Rows.Contains(probeTypeID))
				{
					DataRow r = probeTypeTable.Rows.Find(probeTypeID);

					return new ProbeTypeInformation((int)r["probeTypeID"], SafeCastToString(r["typeName"]),
						new MemoryStream((byte[])r["probeImage"]), SafeCastToBool(r["canTrim"]), SafeCastToBool(r["canLimit"]),
						(int)r["NumberDecimalPlaces"], SafeCastToBool(r["isGuaranteedSimultaneous"]),
						SafeCastToBool(r["canAlterName"]), GetWallValues);
				}
				return null;
			}
			finally
			{
				if (!hasLock)
				{
					probeTypeTableLock.ExitReadLock();
				}
			}
		}

		/// <summary>
		/// The form the Controller clones its connected probes with: a new probe taking the
		/// reading, limits and trim it last had; samples and alarms work as for any probe.
		/// </summary>
		public int? AddNewProbe(string name, string serialNumber, IProbeTypeInformation probeType, decimal probeTemperature, DateTime probeTemperatureLastUpdated,
			decimal highLimit, decimal lowLimit, decimal trimTemperature, DateTime lastTrimTime, MSDataViewer.AddInViews.Standard.ProbeTypeClass probeClasssOfInstrument,
			bool simultaneousSample, bool absoluteAlarm, bool connectionStatus, bool highlimitdisabled, bool lowlimitdisabled)
		{
			// Forwards with isConnected taken from connectionStatus, punchThrough and
			// forceConnected false, and a null ID so the probe is numbered or matched by serial;
			// simultaneousSample and absoluteAlarm are not passed on.
			return AddNewProbe(null, name, serialNumber, probeType, probeTemperature, probeTemperatureLastUpdated, highLimit, lowLimit, trimTemperature,
				lastTrimTime, (ProbeTypeClass)probeClasssOfInstrument, connectionStatus, false, false, highlimitdisabled, lowlimitdisabled);
		}

		/// <summary>
		/// With probeID the row and cache entry are created under that ID, and forceConnected stays
		/// DBNull, which reads back as false. Without it, a probe whose stored serial equals
		/// serialNumber is returned unchanged. Otherwise the new ID is the largest existing ID plus
		/// one; for example, IDs 1 and 3 give 4. Stored serials are upper-cased by SafeCastToString
		/// before comparison, so only an upper-case argument can match.
		/// </summary>
		public int? AddNewProbe(int? probeID, string name, string serialNumber,
			IProbeTypeInformation probeTypeInformation,
			decimal lastReading, DateTime lastReadingTime, decimal highLimit, decimal lowLimit, decimal offset,
			DateTime lastCalibrationDate, ProbeTypeClass probeTypeClass, bool isConnected, bool punchThrough = false, bool forceConnected = false,
			bool HighLimitDisabled = false, bool LowLimitDisabled = false)
		{
			if (!punchThrough && IsReadOnly)
				return null;

			// Set before any other check, so even returning an existing probe marks the document
			// dirty; the setter raises ReloadDataViewer when the value changes.
			IsDirty = true;
			while (isLoading)
			{
				Thread.Sleep(0);
				Thread.Sleep(10);
			}

			int addID = 0;
			probeTableLock.EnterWriteLock();
			try
			{
				if (probeID != null)
				{
					// An empty or null name falls back to the serial number, before filtering.
					if (string.IsNullOrEmpty(name))
						name = serialNumber;

					DataRow row = probeTable.NewRow();
					row["probeID"] = probeID.Value;
					// The serial keeps only printable ASCII, while the name loses only control
					// characters, so a non-ASCII name survives but a non-ASCII serial does not.
					row["serialNumber"] = PrintableCharactersOnly(serialNumber);
					row["name"] = NamePrintableCharactersOnly(name);
					row["probeTypeID"] = probeTypeInformation.iProbeTypeID;
					row["highLimit"] = highLimit;
					row["lowLimit"] = lowLimit;
					row["lastCalibrationDate"] = lastCalibrationDate;
					row["lastReading"] = lastReading;
					row["lastReadingTime"] = lastReadingTime;
					row["offset"] = offset;
					row["connected"] = isConnected;
					row["probeTypeClass"] = (int)probeTypeClass;
					row["HighLimitDisabled"] = HighLimitDisabled;
					row["LowLimitDisabled"] = LowLimitDisabled;

					probeTable.BeginLoadData();
					probeTable.Rows.Add(row);
					probeTable.EndLoadData();
					addID = probeID.Value;


					// The cache entry is built from the same filtered strings as the row, so cache
					// and table agree after an add.
					cacheProbeInformation[addID] = new ProbeInformation(addID,
						NamePrintableCharactersOnly(name), PrintableCharactersOnly(serialNumber), probeTypeInformation,
						lastReading, lastReadingTime, highLimit, lowLimit, offset, lastCalibrationDate, probeTypeClass, isConnected,
						GetAdditionalInformation2, HighLimitDisabled, LowLimitDisabled);

					return probeID;
				}

				int maxProbeID = 0;
				foreach (DataRow i in probeTable.Rows)
				{
					var e = i;
					int currentID = (int)e["probeID"];
					// A serial match returns the existing ID without touching its row, but the
					// finally block below still runs for it.
					if (SafeCastToString(e["serialNumber"]).CompareTo(serialNumber) == 0)
					{
						addID = currentID;
						return currentID;
					}
					if (currentID > maxProbeID)
						maxProbeID = currentID;
				}

				if (string.IsNullOrEmpty(name))
					name = serialNumber;

				DataRow row2 = probeTable.NewRow();
				row2["probeID"] = addID = (maxProbeID + 1);
				row2["serialNumber"] = PrintableCharactersOnly(serialNumber);
				row2["name"] = NamePrintableCharactersOnly(name);
				row2["probeTypeID"] = probeTypeInformation.iProbeTypeID;
				row2["highLimit"] = highLimit;
				row2["lowLimit"] = lowLimit;
				row2["lastCalibrationDate"] = lastCalibrationDate;
				row2["lastReading"] = lastReading;
				row2["lastReadingTime"] = lastReadingTime;
				row2["offset"] = offset;
				row2["connected"] = isConnected;
				row2["probeTypeClass"] = (int)probeTypeClass;
				row2["forceConnected"] = forceConnected;
				row2["HighLimitDisabled"] = HighLimitDisabled;
				row2["LowLimitDisabled"] = LowLimitDisabled;

				probeTable.BeginLoadData();
				probeTable.Rows.Add(row2);
				probeTable.EndLoadData();
				cacheProbeInformation[addID] = new ProbeInformation(addID,
					NamePrintableCharactersOnly(name), PrintableCharactersOnly(serialNumber), probeTypeInformation,
					lastReading, lastReadingTime, highLimit, lowLimit, offset, lastCalibrationDate, probeTypeClass, isConnected,
					GetAdditionalInformation2, HighLimitDisabled, LowLimitDisabled);
				return addID;
			}
			finally
			{
				// This runs on every exit, including a serial match and an exception.
				// readings.AddNewProbe and ProbeAdded therefore fire for the returned ID, or for 0
				// if an exception came before addID was set.
				probeTableLock.ExitWriteLock();
				readings.AddNewProbe(addID);
				ProbeAdded?.Invoke(this, new ProbeInformationEventArgs2(addID));
			}
		}

		/// <summary>
		/// Drops every char.IsControl character and keeps the rest, including non-ASCII; for
		/// example "A\tB" becomes "AB".
		/// </summary>
		private static string NamePrintableCharactersOnly(string value)
		{
			// this is to filter out control characters from name only.

			var sb = new StringBuilder(value.Length);
			foreach (var chr in value)
			{
				if (char.IsControl(chr))
				{
					continue;
				}
				sb.Append(chr);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Keeps only characters from space through tilde, so "Sé-1\n" becomes "S-1".
		/// </summary>
		private static string PrintableCharactersOnly(string value)
		{
			var sb = new StringBuilder(value.Length);
			foreach (var chr in value)
			{
				if (chr >= ' ' && chr <= '~')
				{
					sb.Append(chr);
				}
			}
			return sb.ToString();
		}


		/// <summary>
		/// Checks in order: disposed returns null; a negative ID is answered from specialProbes or
		/// throws; a cached entry is returned after any missing callbacks are reattached; otherwise
		/// the probe row is read under a read lock. With hasLocks true and no cache entry, the
		/// method returns null without reading the table.
		/// </summary>
		internal ProbeInformation GetProbeInformation(int probeID, bool hasLocks)
		{
			if (disposed) return null;

			if (probeID < 0)
			{
				ProbeInformation ret;
				if (specialProbes.TryGetValue(probeID, out ret))
				{
					return ret;
				}
				// A negative ID outside the special set throws instead of returning null, unlike
				// an unknown positive ID.
				throw new ArgumentOutOfRangeException(nameof(probeID), "not in the special probes value");


			}

			ProbeInformation probeInformationFromCache;
			if (cacheProbeInformation.TryGetValue(probeID, out probeInformationFromCache))
			{
				var probeTypeInformation = probeInformationFromCache.ProbeType as ProbeTypeInformation;

				// Cached objects can lack their callbacks, so they are wired back to this document
				// before being handed out.
				if (probeTypeInformation != null && probeTypeInformation._getWallValues == null)
				{
					probeTypeInformation._getWallValues = GetWallValues;
				}

				if (probeInformationFromCache.getAdditionalInformation == null)
					probeInformationFromCache.getAdditionalInformation = GetAdditionalInformation2;

				return probeInformationFromCache;
			}

			if (!hasLocks)
			{
				// Waits at most one second for the lock; on timeout the method falls through to
				// null.
				if (probeTableLock.TryEnterReadLock(1000))
				{
					try
					{
						if (probeTable == null)
						{
							return null;
						}
						if (probeTable.Rows.Contains(probeID))
						{
							DataRow r = probeTable.Rows.Find(probeID);
							// Objects built from the table are not put into the cache and always
							// report connected as false.
							return new ProbeInformation((int)r["probeID"], SafeCastToString(r["name"]), SafeCastToString(r["serialNumber"]),
								GetProbeType((int)(long)r["probeTypeID"], hasLocks), (decimal)SafeCastToDecimal(r["lastReading"]), (DateTime)SafeCastToDateTime(r["lastReadingTime"]),
								(decimal)SafeCastToDecimal(r["highLimit"]), (decimal)SafeCastToDecimal(r["lowLimit"]), (decimal)SafeCastToDecimal(r["offset"]),
								(DateTime)SafeCastToDateTime(r["lastCalibrationDate"]), (ProbeTypeClass)r["probeTypeClass"], false, GetAdditionalInformation2, SafeCastToBool(r["HighLimitDisabled"]), SafeCastToBool(r["LowLimitDisabled"]));


						}
					}
					finally
					{
						if (!hasLocks)
						{
							probeTableLock.ExitReadLock();
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Forwards to the controller callback with this document's Guid so the controller can tell
		/// documents apart; returns null without a callback.
		/// </summary>
		private object GetAdditionalInformation2(int probeID,
			AdditionalInformationToGet property)
		{
			if (queryAdditionalInformationFromController != null)
			{
				return queryAdditionalInformationFromController.Invoke(DocumentGuid, probeID, property);
			}
			return null;
		}




		/// <summary>
		/// returns a probe initialised with the values of selected row
		/// of probe table.
		/// </summary>
		/// <param name="probeID"></param>
		/// <returns></returns>
		internal ProbeInformation GetProbeInformationString(string probeID, bool hasLocks)
		{
			if (!hasLocks)
			{
				while (probeTableLock.IsWriteLockHeld)
				{
					Thread.Sleep(10);
				}
				probeTableLock.EnterReadLock();
			}
			try
			{
				if (probeTable == null)
				{
					return null;
				}
				foreach (DataRow i in probeTable.Rows)
				{
					var r = i;
					if (SafeCastToString(r["serialNumber"]).CompareTo(probeID) == 0)
					{
						ProbeInformation t;
						if (cacheProbeInformation.TryGetValue((int)r["probeID"], out t))
						{
							return t;
						}
						return new ProbeInformation((int)r["probeID"],
							SanityCheckSerial(SafeCastToString(r["serialNumber"]), appConfiguration), SafeCastToString(r["name"]),
							GetProbeType((int)(long)r["probeTypeID"], hasLocks), SafeCastToDecimal(r["lastReading"]),
							SafeCastToDateTime(r["lastReadingTime"]), SafeCastToDecimal(r["highLimit"]),
							SafeCastToDecimal(r["lowLimit"]), SafeCastToDecimal(r["offset"]),
							SafeCastToDateTime(r["lastCalibrationDate"]), (ProbeTypeClass)r["probeTypeClass"], false, GetAdditionalInformation2, SafeCastToBool(r["HighLimitDisabled"]), SafeCastToBool(r["LowLimitDisabled"]));
					}
				}
				{
					return null;
				}
			}
			finally
			{
				if (!hasLocks)
				{
					probeTableLock.ExitReadLock();
				}
			}
		}

		/// <summary>
		/// DBNull and other non-strings become the empty string, and strings are upper-cased
		/// invariantly; that upper-casing is why name and serial comparisons built on it ignore
		/// case on the stored side.
		/// </summary>
		static string SafeCastToString(object value)
		{
			if ((value as string) != null)
			{
				return ((string)value).ToUpperInvariant();
			}

			return string.Empty;
		}

		/// <summary>
		/// A non-decimal value such as DBNull becomes -6666.66; UpdateProbeLastValue's check for a
		/// last reading below -6000 catches exactly this default.
		/// </summary>
		static decimal SafeCastToDecimal(object value)
		{
			if (value is decimal)
			{
				return (decimal)value;
			}

			return -6666.66m;
		}

		static DateTime SafeCastToDateTime(object value)
		{
			if (value is DateTime)
			{
				return (DateTime)value;
			}

			return DateTime.MinValue;
		}

		/// <summary>
		/// Only a boxed true yields true; DBNull and every non-bool value give false.
		/// </summary>
		static bool SafeCastToBool(object value)
		{
			return (value is bool) && ((bool)value);
		}

		/// <summary>
		/// No rounding here: the (long) cast truncates the seconds, so 10.7 seconds after the
		/// offset date is stored under key 10. The stored value is reading plus offset.
		/// </summary>
		void LowLevelAddReadingMassAdd(int probeID, decimal reading, DateTime time, decimal offset)
		{
			readings[(long)(time - offsetDate).TotalSeconds, probeID, false] = ReadingsStoreFile.ConvertToLong(reading + offset);
		}

		void LowLevelAddReading(int probeID, decimal reading, DateTime time, decimal offset)
		{
			// Unlike the mass-add path, the time is first rounded to the second by the extension
			// method before it becomes a key.
			time = time.Round(ExtensionMethods.RoundTo.Second);
			readings[(long)(time - offsetDate).TotalSeconds, probeID, false] = ReadingsStoreFile.ConvertToLong(reading + offset);
		}



		/// <summary>
		/// Stores the reading, refreshes the probe's last reading, evaluates the alarm transition
		/// and raises events. It returns immediately after Dispose.
		/// </summary>
		public void AddReading(int probeID, decimal reading, DateTime time, decimal offset)
		{
			if (disposed) return;

			// Read-only documents drop new readings silently, except while a file is loading (the
			// older format's loader adds its readings here). Load always leaves the document
			// read-only, and Copy clears the flag before adding.
			if (IsReadOnly && !isLoading) return;

			// A first reading for a probe seeds its state as Normal so that the transitions below
			// can apply.
			if (!mapOfCurrentAlarm.ContainsKey(probeID))
				mapOfCurrentAlarm[probeID] = AlarmState.Normal;

			bool alarmHasChanged = false;

			bool hasEnteredHighAlarm = false;
			bool hasEnteredLowAlarm = false;
			bool hasLeftHighAlarm = false;
			bool hasLeftLowAlarm = false;

			LowLevelAddReading(probeID, reading, time, offset);

			// Error readings are still stored in the grid but do not replace the probe's last
			// reading.
			if (!reading.IsErrorValue())
				UpdateProbeLastInformation(probeID, reading, time);


			AlarmState currentAlarmState;
			mapOfCurrentAlarm.TryGetValue(probeID, out currentAlarmState);

			// Alarms are judged on reading plus offset; for example a high limit of 8, a reading
			// of 7.6 and an offset of 0.5 give 8.1, which enters high alarm from Normal.
			var realReading = reading + offset;
			var highLimit = 0.0m;
			var lowLimit = 0.0m;
			var ptc = MSDataViewer.AddInViews.Standard.ProbeTypeClass.Temperature;
			// When neither the cache nor the table knows the probe, these zero limits and
			// Temperature stay in place.
			FillProbeLimits(probeID, ref highLimit, ref lowLimit, ref ptc);

			// Limits at or beyond ±1000, or a real reading at or below -1000, leave the alarm
			// state untouched.
			if (highLimit < 1000 && lowLimit > -1000 && realReading > -1000)
			{

				// Every test compares against the state captured before any change, so one reading
				// moves at most one step. A reading below the low limit while in high alarm only
				// returns to Normal, and a reading equal to a limit neither enters nor leaves.
				if (realReading > highLimit && currentAlarmState == AlarmState.Normal)
				{
					mapOfCurrentAlarm[probeID] = AlarmState.InHighAlarm;
					alarmHasChanged = true;
					hasEnteredHighAlarm = true;
				}
				if (realReading < lowLimit && currentAlarmState == AlarmState.Normal)
				{
					mapOfCurrentAlarm[probeID] = AlarmState.InLowAlarm;
					alarmHasChanged = true;
					hasEnteredLowAlarm = true;
				}
				if (realReading < highLimit && currentAlarmState == AlarmState.InHighAlarm)
				{
					mapOfCurrentAlarm[probeID] = AlarmState.Normal;
					alarmHasChanged = true;
					hasLeftHighAlarm = true;
				}
				if (realReading > lowLimit && currentAlarmState == AlarmState.InLowAlarm)
				{
					mapOfCurrentAlarm[probeID] = AlarmState.Normal;
					alarmHasChanged = true;
					hasLeftLowAlarm = true;
				}
			}

			// Exceptions from event handlers are swallowed, breaking into an attached debugger, so
			// a failing subscriber cannot undo the stored reading; NewReadingOccured fires for
			// every accepted reading.
			try
			{
				if (alarmHasChanged)
				{
					AlarmOccurredEventArgs aoe = new AlarmOccurredEventArgs2(probeID, hasEnteredHighAlarm, hasEnteredLowAlarm,
						hasLeftHighAlarm, hasLeftLowAlarm);
					AlarmOccured?.Invoke(this, aoe);
				}
				NewReadingOccured?.Invoke(this, new NewReadingsEventArgs2(probeID, (reading + offset), time));
			}
			catch (Exception)
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
			}
		}



		/// <summary>
		/// Fills from the cache first, then overwrites with the probe row if the lock comes within
		/// one second and the row exists, so table values win. A DBNull limit in the row reads as
		/// -6666.66.
		/// </summary>
		void FillProbeLimits(int probeID, ref decimal highLimit, ref decimal lowLimit, ref MSDataViewer.AddInViews.Standard.ProbeTypeClass ptc)
		{
			ProbeInformation t;
			if (cacheProbeInformation.TryGetValue(probeID, out t))
			{
				highLimit = t.HighLimit;
				lowLimit = t.LowLimit;
				ptc = (MSDataViewer.AddInViews.Standard.ProbeTypeClass)t.ProbeTypeClass;


			}
			if (probeTableLock.TryEnterReadLock(1000))
			{
				try
				{
					if (probeTable == null)
					{
						return;
					}
					if (probeTable.Rows.Contains(probeID))
					{
						DataRow r = probeTable.Rows.Find(probeID);
						highLimit = SafeCastToDecimal(r["highLimit"]);
						lowLimit = SafeCastToDecimal(r["lowLimit"]);
						ptc = (MSDataViewer.AddInViews.Standard.ProbeTypeClass)r["probeTypeClass"];
					}
				}
				finally
				{
					probeTableLock.ExitReadLock();
				}
			}
		}


		/// <summary>
		/// A cached offset is returned as it is; a table offset outside -10 to 10 is replaced by 0,
		/// so 12.5 gives 0. A missing probe or a lock timeout also gives 0.
		/// </summary>
		public decimal GetProbeOffset(int probeID)
		{
			ProbeInformation t;
			if (cacheProbeInformation.TryGetValue(probeID, out t))
			{
				return t.Offset;

			}
			else if (probeTableLock.TryEnterReadLock(1000))
			{
				try
				{
					if (probeTable == null)
					{
						return 0.0m;
					}
					if (probeTable.Rows.Contains(probeID))
					{
						DataRow r = probeTable.Rows.Find(probeID);
						var tmp = SafeCastToDecimal(r["offset"]);
						if (tmp > (decimal)10.0 || tmp < (decimal)-10.0)
							return (decimal)0.0;

						return tmp;
					}
					return 0.0m;
				}
				finally
				{
					probeTableLock.ExitReadLock();
				}
			}
			return 0.0m;
		}


		/// <summary>
		/// Updates both the cached object and the probe row; a missing row is skipped, and the row
		/// change is not accepted, so it stays pending until Save.
		/// </summary>
		internal void UpdateProbeLastInformation(int probeID, decimal reading, DateTime time)
		{
			ProbeInformation t;
			if (cacheProbeInformation.TryGetValue(probeID, out t))
			{
				t.LastReading = reading;
				t.LastReadingTime = time;
				cacheProbeInformation[probeID] = t;
			}

			// Held for the using block; the table write happens under the write lock even when the
			// probe has no row.
			using (probeTableLock.AcquireWriteLock())
			{
				DataRow r = probeTable.Rows.Find(probeID);
				if (r != null)
				{
					r["lastReading"] = reading;
					r["lastReadingTime"] = time;
				}
			}
		}

		public long NumberOfReadings
		{
			get { return readings.GetNumberOfReadings(); }
		}

		/// <summary>
		/// Copies the stream from its current position into a temporary file in 128 KB chunks,
		/// loads that file, and deletes it afterwards whether or not loading succeeded.
		/// </summary>
		public bool Load(Stream fileName, Action<bool, int, int, string> UpdateLoadingCallback)
		{
			var tempFileToUse = ReadingsStoreFile.GetTempFileName();
			try
			{
				using (var f = new FileStream(tempFileToUse, FileMode.Create))
				{
					int bytesRead = 0;
					byte[] _byteBuffer = new byte[128 * 1024];
					while ((bytesRead = fileName.Read(_byteBuffer, 0, _byteBuffer.Length)) > 0)
					{
						f.Write(_byteBuffer, 0, bytesRead);
					}
					f.Close();
				}
				return Load(tempFileToUse, UpdateLoadingCallback);
			}
			finally
			{
				File.Delete(tempFileToUse);
			}
		}

		/// <summary>
		/// A path starting with two backslashes gets two more in front, so \\server\share\log.db
		/// becomes \\\\server\share\log.db in the connection string.
		/// </summary>
		internal static string FixUNCPaths(string fn)
		{
			if (fn.StartsWith(@"\\"))
				fn = @"\\" + fn;

			return fn;
		}


		/// <summary>
		/// The layout is chosen by the Guid in the first databaseInfo row, and the loaders add to
		/// whatever the tables already hold. Returns false for a missing file, an unrecognised Guid
		/// or any exception, which is swallowed. The progress callback always ends with a final
		/// (false, 100, 100) call.
		/// </summary>
		public bool Load(string fileName, Action<bool, int, int, string> UpdateLoadingCallback)
		{
			try
			{
				bool ret = true;
				if (File.Exists(fileName))
				{
					isLoading = true;
					UpdateLoadingCallback?.Invoke(true, 0, 100, "Loading " + Path.GetFileName(fileName));
					var conn = new SQLiteConnection { ConnectionString = "Data Source=" + FixUNCPaths(fileName) + ";" };
					using (SQLiteConnection connection = conn)
					{
						try
						{
							connection.Open();

							using (DataTable dt = new DataTable("databaseInfo"))
							{
								using (var adapter = new SQLiteDataAdapter("SELECT * FROM databaseInfo", connection))
								{
									using (SQLiteCommandBuilder builder = new SQLiteCommandBuilder(adapter))
									{
										adapter.DeleteCommand = builder.GetDeleteCommand(true);
										adapter.UpdateCommand = builder.GetUpdateCommand(true);
										adapter.InsertCommand = builder.GetInsertCommand(true);
										adapter.Fill(dt);
									}
								}

								// The first row is required; an empty databaseInfo table throws
								// here, and the method then returns false.
								Guid monitoringStudioID = new Guid((string)dt.Rows[0]["monitoringStudioID"]);

								// This is the same Guid that Save writes into databaseInfo, so
								// files saved by this class take this branch.
								if (monitoringStudioID == new Guid("462b69a1-e8f4-414c-b57c-29bd205aa250"))
								{
									UpdateLoadingCallback?.Invoke(true, 10, 100, "Loading " + Path.GetFileName(fileName));
									LoadProbeTypes(connection);
									UpdateLoadingCallback?.Invoke(true, 30, 100, "Loading " + Path.GetFileName(fileName));
									LoadProbeInformation(connection);
									UpdateLoadingCallback?.Invoke(true, 50, 100, "Loading " + Path.GetFileName(fileName));
									LoadReadings(connection);
									UpdateLoadingCallback?.Invoke(true, 70, 100, "Loading " + Path.GetFileName(fileName));
									LoadAddInSettings(connection);
									UpdateLoadingCallback?.Invoke(true, 90, 100, "Loading " + Path.GetFileName(fileName));
									// Must run after LoadAddInSettings, because the configuration
									// JSON is read back out of the add-in settings table.
									LoadNewStyleAppSettingsRoot();

								}
								else if (monitoringStudioID == new Guid("aefa7f01-40f3-4c68-947a-24a992f69863"))
								{
									// MSDB file format
									UpdateLoadingCallback?.Invoke(true, 10, 100, "Loading " + Path.GetFileName(fileName));
									LoadV1MSDBFormat(connection);
									UpdateLoadingCallback?.Invoke(true, 90, 100, "Loading " + Path.GetFileName(fileName));
								}
								else
								{
									forms.ShowMessageBox("Unable to load File, is it corrupt or from a newer version of " +
														 EmbeddedStrings.ApplicationName + "?", "Unable to Open File", ShowMBButtonChoice.OK,
										ShowMBIcon.Hand);

									ret = false;
								}
							}
						}
						catch (Exception)
						{
							ret = false;
						}
						finally
						{
							connection.Close();
							// The document ends read-only after every load, successful or not, and
							// isLoading is cleared here so waiting adders can proceed.
							IsReadOnly = true;
							isLoading = false;
						}
					}
				}
				else
				{
					ret = false;
				}
				return ret;
			}
			finally
			{
				UpdateLoadingCallback?.Invoke(false, 100, 100, "Loading file");
			}

		}

		/// <summary>
		/// A missing or empty setting leaves the current in-memory configuration as it was.
		/// </summary>
		private void LoadNewStyleAppSettingsRoot()
		{
			var settings = GetAddInSettings(addInSettingsForConfigurationRoot);
			if (!string.IsNullOrEmpty(settings))
				inMemoryFile.LoadNewContents(settings, false);

		}

		/// <summary>
		/// Reads the older layout by column position, with times stored as DateTime.ToBinary
		/// values. Probe types must load before probes, because each probe's type is fetched with
		/// GetProbeType. Readings go through ValidateReading and AddReading, so they raise the same
		/// events as live readings.
		/// </summary>
		private void LoadV1MSDBFormat(SQLiteConnection connection)
		{


			using (var command = connection.CreateCommand())
			{
				//extract probe types
				probeTypeTableLock.EnterWriteLock();
				try
				{
					command.CommandText = "SELECT * FROM probeTypes";
					using (var dr = command.ExecuteReader())
					{
						while (dr.Read())
						{
							// Calling GetBytes with a null buffer returns the field's length,
							// which sizes the array read on the next lines.
							long imageLength = dr.GetBytes(2, 0, null, 0, 0);
							string typeName = dr.GetString(1);
							byte[] probeImage = new byte[imageLength];
							int probeTypeID = dr.GetInt32(0);
							dr.GetBytes(2, 0, probeImage, 0, probeImage.Length);

							DataRow newRow = probeTypeTable.NewRow();
							newRow["probeTypeID"] = probeTypeID;
							newRow["typeName"] = typeName;
							newRow["probeImage"] = probeImage;
							newRow["canTrim"] = dr.GetBoolean(3);
							newRow["canLimit"] = dr.GetBoolean(4);
							newRow["isGuaranteedSimultaneous"] = dr.GetBoolean(5);
							newRow["canAlterName"] = dr.GetBoolean(6);
							// This format stores no decimal places; its readings have one.
							newRow["NumberDecimalPlaces"] = 1;
							probeTypeTable.BeginLoadData();
							probeTypeTable.Rows.Add(newRow);
							probeTypeTable.EndLoadData();
						}
						dr.Close();
					}
				}
				finally
				{
					probeTypeTableLock.ExitWriteLock();
				}
				//load probe info
				probeTableLock.EnterWriteLock();
				try
				{
					command.CommandText = "SELECT * FROM probes";
					using (var dr = command.ExecuteReader())
					{
						while (dr.Read())
						{
							int probeID = dr.GetInt32(0);
							string name = dr.GetString(1);
							string serialNumber = dr.GetString(2);
							int probeTypeID = dr.GetInt32(3);
							decimal lastReading = dr.GetDecimal(4);
							DateTime lastReadingTime = DateTime.FromBinary(dr.GetInt64(5));
							decimal highLimit = dr.GetDecimal(6);
							decimal lowLimit = dr.GetDecimal(7);
							decimal offset = dr.GetDecimal(8);
							DateTime lastCalibrationDate = DateTime.FromBinary(dr.GetInt64(9));
							int probeTypeClass = dr.GetInt32(10);
							ProbeTypeInformation probeTypeInformation = GetProbeType(probeTypeID, false);

							DataRow newRow = probeTable.NewRow();
							newRow["probeID"] = probeID;
							newRow["serialNumber"] = PrintableCharactersOnly(serialNumber);
							newRow["name"] = NamePrintableCharactersOnly(name);

							// A probe whose type ID is absent makes GetProbeType return null, and
							// dereferencing it throws, which ends the load with false.
							newRow["probeTypeID"] = probeTypeInformation.iProbeTypeID;
							newRow["highLimit"] = highLimit;
							newRow["lowLimit"] = lowLimit;
							newRow["lastCalibrationDate"] = lastCalibrationDate;
							newRow["lastReading"] = lastReading;
							newRow["lastReadingTime"] = lastReadingTime;
							newRow["offset"] = offset;
							newRow["connected"] = false;
							newRow["probeTypeClass"] = probeTypeClass;
							newRow["HighLimitDisabled"] = false;
							newRow["LowLimitDisabled"] = false;

							probeTable.BeginLoadData();
							probeTable.Rows.Add(newRow);
							probeTable.EndLoadData();
							cacheProbeInformation[probeID] = new ProbeInformation(probeID,
								NamePrintableCharactersOnly(name), PrintableCharactersOnly(serialNumber), probeTypeInformation,
								lastReading, lastReadingTime, highLimit, lowLimit, offset, lastCalibrationDate, (ProbeTypeClass)probeTypeClass, false,
								GetAdditionalInformation2, false, false);
						}
						dr.Close();
					}
				}
				finally
				{
					probeTableLock.ExitWriteLock();
				}

				var q = new ProbeReadingClass();
				command.CommandText = "SELECT * FROM readings";
				using (var dr = command.ExecuteReader())
				{
					while (dr.Read())
					{
						int probeID = dr.GetInt32(0);
						decimal reading = dr.GetDecimal(1);
						DateTime time = DateTime.FromBinary(dr.GetInt64(2));
						decimal offset = dr.GetDecimal(3);
						var newProbeID = probeID;
						// Readings that fail validation are dropped without notice.
						if (ValidateReading(newProbeID, reading, time, offset))
							AddReading(probeID, reading, time, offset);

					}
				}
			}
		}

		/// <summary>
		/// Accepts by numeric class: class 1 from -40 to 150, class 2 from 0 to 100, class 3 any
		/// non-negative value; for example a class 2 reading of 100.5 fails. Any other class, or an
		/// unknown probe, fails.
		/// </summary>
		bool ValidateReading(int newProbeID, decimal reading, DateTime time, decimal offset)
		{
			var probeTypeInfo = RequestProbeInformation(newProbeID);
			if (probeTypeInfo != null)
			{
				switch (probeTypeInfo.ProbeTypeClass)
				{
					case 1:
						if (reading >= -40 && reading <= 150)
						{
							return true;
						}
						break;
					case 2:
						if (reading >= 0 && reading <= 100)
						{
							return true;
						}
						break;
					case 3:
						if (reading >= 0)
						{
							return true;
						}
						break;
				}
			}
			return false;
		}


		/// <summary>
		/// Fill merges the file's rows into addInSettings by primary key, so keys already present
		/// are overwritten rather than duplicated.
		/// </summary>
		private void LoadAddInSettings(SQLiteConnection connection)
		{
			addInSettingsLock.EnterWriteLock();
			try
			{
				using (var adapter = new SQLiteDataAdapter("SELECT * FROM addInSettings", connection))
				{
					using (SQLiteCommandBuilder builder = new SQLiteCommandBuilder(adapter))
					{
						adapter.DeleteCommand = builder.GetDeleteCommand(true);
						adapter.UpdateCommand = builder.GetUpdateCommand(true);
						adapter.InsertCommand = builder.GetInsertCommand(true);
						adapter.Fill(addInSettings);

					}
				}

			}
			finally
			{
				addInSettingsLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Handles two layouts. A single column holds the whole store as one blob. Otherwise column
		/// 0 is the time and each later column named by an integer probe ID holds values; for
		/// example columns (time, "1", "3", "x") give the map {1 to 1, 2 to 3}, and "x" is ignored.
		/// </summary>
		private void LoadReadings(SQLiteConnection connection)
		{
			using (var command = connection.CreateCommand())
			{
				command.CommandText = "SELECT * FROM readings";
				using (var dr = command.ExecuteReader())
				{
					if (dr.FieldCount == 1)
					{
						if (dr.Read())
							readings.LoadFromBytes((byte[])dr[0]);
					}
					else
					{
						Dictionary<int, int> cf = new Dictionary<int, int>();

						for (int i = 1; i < dr.FieldCount; i++)
						{
							int col;
							if (int.TryParse(dr.GetName(i), out col))
							{
								cf[i] = col;
							}
						}
						while (dr.Read())
						{
							long timeAsLong = ReadingsStoreFile.ConvertDateToLong(dr.GetDateTime(0));
							foreach (var keyvalue in cf)
							{
								if (!dr.IsDBNull(keyvalue.Key))
								{
									// decimal.MinValue marks "no usable value"; text that is
									// neither a "PRC" record nor a decimal, and any column type
									// other than string or decimal, leaves it set and the cell is
									// skipped.
									decimal reading = decimal.MinValue;
									var fieldType = dr.GetFieldType(keyvalue.Key);
									if (fieldType == typeof(string))
									{
										var text = dr.GetString(keyvalue.Key);
										if (text.Contains("PRC"))
										{
											var prc =
												(ProbeReadingClass)ProbeReadingClass.Parse(text);
											// A "PRC" record stores reading and offset separately;
											// they are summed, matching how live readings store
											// reading plus offset.
											reading = prc.Reading + prc.Offset;
										}
										else
										{
											if (!decimal.TryParse(text, out reading))
												reading = decimal.MinValue;
										}
									}
									if (fieldType == typeof(decimal))
									{
										reading = dr.GetDecimal(keyvalue.Key);
									}
									if (reading != decimal.MinValue)
									{
										readings[timeAsLong, keyvalue.Value, false] = ReadingsStoreFile.ConvertToLong(reading);
									}
								}
							}
						}
					}
				}
			}
		}



		/// <summary>
		/// After filling the table, every probe row, including rows already present, is cached with
		/// its serial passed through SanityCheckSerial; the row itself keeps the serial as read.
		/// </summary>
		private void LoadProbeInformation(SQLiteConnection connection)
		{
			probeTableLock.EnterReadLock();
			try
			{
				using (var adapter = new SQLiteDataAdapter("SELECT * FROM probes", connection))
				{
					using (SQLiteCommandBuilder builder = new SQLiteCommandBuilder(adapter))
					{
						adapter.DeleteCommand = builder.GetDeleteCommand(true);
						adapter.UpdateCommand = builder.GetUpdateCommand(true);
						adapter.InsertCommand = builder.GetInsertCommand(true);
						adapter.Fill(probeTable);
					}
				}
				foreach (DataRow dr in probeTable.Rows)
				{
					cacheProbeInformation[(int)dr["probeID"]] = new ProbeInformation((int)dr["probeID"], SafeCastToString(dr["name"]),
						SanityCheckSerial(SafeCastToString(dr["serialNumber"]), appConfiguration), GetProbeType((int)(long)dr["probeTypeID"], false),
						SafeCastToDecimal(dr["lastReading"]), SafeCastToDateTime(dr["lastReadingTime"]), SafeCastToDecimal(dr["highLimit"]),
						SafeCastToDecimal(dr["lowLimit"]), SafeCastToDecimal(dr["offset"]), SafeCastToDateTime(dr["lastCalibrationDate"]),
						(ProbeTypeClass)dr["probeTypeClass"], false, GetAdditionalInformation2, SafeCastToBool(dr["HighLimitDisabled"]), SafeCastToBool(dr["LowLimitDisabled"]));
				}

			}
			finally
			{
				probeTableLock.ExitReadLock();
			}
		}

		/// <summary>
		/// A serial that parses as a SerialKey is returned unchanged; any other serial is replaced
		/// by a newly generated key, and each replacement advances the counter kept in
		/// configuration.
		/// </summary>
		private string SanityCheckSerial(string v, IConfiguration config)
		{
			SerialKey sk;
			var success = SerialKey.TryParse(v, out sk);

			if (success)
			{
				return v;
			}

			var next = GetNextAutoGenSerialKey(config);
			var res = next.ToString();
			return res;
		}

		private void LoadProbeTypes(SQLiteConnection connection)
		{
			probeTypeTableLock.EnterReadLock();
			try
			{
				using (var adapter = new SQLiteDataAdapter("SELECT * FROM probeTypes", connection))
				{
					using (SQLiteCommandBuilder builder = new SQLiteCommandBuilder(adapter))
					{
						adapter.DeleteCommand = builder.GetDeleteCommand(true);
						adapter.UpdateCommand = builder.GetUpdateCommand(true);
						adapter.InsertCommand = builder.GetInsertCommand(true);
						adapter.Fill(probeTypeTable);
					}
				}
			}
			finally
			{
				probeTypeTableLock.ExitReadLock();
			}
		}


		/// <summary>
		/// Writes in a fixed order inside one transaction: databaseInfo, probe types, probes after
		/// copying cache values into their rows, the readings blob, then add-in settings. SQLite
		/// errors are logged and rethrown, and IsDirty is left as it is.
		/// </summary>
		public void Save(string fileName, bool isAutoSave)
		{
			// save the new configuration style stuff
			SetAddInSettings(addInSettingsForConfigurationRoot, inMemoryFile.GetStreamContents());
			try
			{
				if (probeTableLock == null)
					return;

				var conn = new SQLiteConnection { ConnectionString = "Data Source=" + FixUNCPaths(fileName) + ";" };
				using (SQLiteConnection connection = conn)
				{
					connection.Open();
					using (SQLiteCommand command = connection.CreateCommand())
					{
						command.CommandText = "BEGIN TRANSACTION";
						command.ExecuteNonQuery();
						command.CommandText = "CREATE TABLE IF NOT EXISTS databaseInfo(monitoringStudioID TEXT PRIMARY KEY, numberOfReadings INTEGER);";
						command.ExecuteNonQuery();
						command.CommandText = "DELETE FROM databaseInfo";
						command.ExecuteNonQuery();
						// numberOfReadings is always written as 0; Load reads only the Guid from
						// this row.
						command.CommandText = "INSERT INTO databaseInfo (monitoringStudioID, numberOfReadings) VALUES ('462b69a1-e8f4-414c-b57c-29bd205aa250', 0);";
						command.ExecuteNonQuery();

						SaveDataTable(connection, probeTypeTableLock, probeTypeTable);

						if (probeTableLock != null)
						{
							using (probeTableLock.AcquireWriteLock())
							{
								foreach (DataRow r in probeTable.Rows)
								{
									ProbeInformation t;
									if (cacheProbeInformation.TryGetValue((int)r["probeID"], out t))
									{
										r["name"] = t.Name;
										r["serialNumber"] = t.SerialNumber;
										r["probeTypeID"] = (long)t.ProbeType.iProbeTypeID;
										r["lastReading"] = t.LastReading;
										r["lastReadingTime"] = t.LastReadingTime;
										r["highLimit"] = t.HighLimit;
										r["lowLimit"] = t.LowLimit;
										r["offset"] = t.Offset;
										r["lastCalibrationDate"] = t.LastCalibrationDate;
										// AcceptChanges followed by SetAdded makes the adapter
										// insert the row into the freshly recreated table.
										r.AcceptChanges();
										r.SetAdded();
									}
								}
							}
						}
						SaveDataTable(connection, probeTableLock, probeTable);

						if (probeTableLock != null)
						{
							using (probeTableLock.AcquireWriteLock())
							{
								SaveReadings(connection);
							}
						}
						SaveDataTable(connection, addInSettingsLock, addInSettings);
						command.CommandText = EmbeddedStrings.COMMIT;
						command.ExecuteNonQuery();
					}
					connection.Close();

				}
			}
			catch (SQLiteException se)
			{
				_logger.LogError(se, "Document::Save Exception from SQLite");
				// A locked database produces a message box only for manual saves. Every failure
				// then goes on to the caller, so the document is not taken as saved.
				if (se.Message.ToLowerInvariant().Contains("locked"))
				{
					if (!isAutoSave)
					{
						forms.ShowMessageBox(EmbeddedStrings.Document_Save_Unable_to_save_document__The_document_is_in_use_by_another_application, EmbeddedStrings.ApplicationName, ShowMBButtonChoice.OK, ShowMBIcon.Hand);
					}
				}
				throw;
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Document::Save Exception");
				throw;
			}
		}

		/// <summary>
		/// Drops and recreates readings as a single BLOB column, which LoadReadings recognises by
		/// its field count of one. A null byte array leaves the table empty, and a later load then
		/// reads no readings.
		/// </summary>
		private void SaveReadings(SQLiteConnection connection)
		{
			var sb = new StringBuilder();
			sb.Append("CREATE TABLE readings ('DataBlob' BLOB);");

			using (var commandDropReadings = new SQLiteCommand(connection))
			{
				commandDropReadings.CommandText = "DROP TABLE IF EXISTS readings";
				commandDropReadings.ExecuteNonQuery();
			}

			using (var command = new SQLiteCommand(connection))
			{
				command.CommandText = sb.ToString();
				command.ExecuteNonQuery();
			}
			using (var command = new SQLiteCommand(connection))
			{
				command.CommandText = "INSERT INTO readings ('DataBlob') VALUES (@rdg1);";
				var p = new SQLiteParameter("@rdg1");
				p.Value = readings.GetMemoryAsByteArray();
				if (p.Value == null)
					return;
				command.Parameters.Add(p);
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Drops and recreates the table from the DataTable schema, marks every row Added, inserts
		/// them through the adapter and compares the saved row count. A mismatch or a concurrency
		/// error only shows a message box and does not stop the save. A null lock skips the table
		/// entirely.
		/// </summary>
		void SaveDataTable(SQLiteConnection connection, ReaderWriterLockSlim tableLock, DataTable table)
		{
			if (tableLock != null)
			{
				tableLock.EnterReadLock();
				try
				{
					using (var command = new SQLiteCommand(connection))
					{
						command.CommandText = "DROP TABLE IF EXISTS " + table.TableName;
						command.ExecuteNonQuery();
						//Create the table       
						command.CommandText = GenerateCreateTableSQL(table);
						command.ExecuteNonQuery();
					}

					// AcceptChanges first drops rows pending deletion and turns Modified rows into
					// Unchanged, so the loop below can mark every remaining row as Added.
					table.AcceptChanges();

					foreach (DataRow row in table.Rows)
					{
						if (row.RowState == DataRowState.Unchanged)
							row.SetAdded();
					}

					using (var adapter =
						new SQLiteDataAdapter("SELECT * FROM " + table.TableName, connection))
					{
						using (SQLiteCommandBuilder builder = new SQLiteCommandBuilder(adapter))
						{
							adapter.DeleteCommand = builder.GetDeleteCommand(true);
							adapter.InsertCommand = builder.GetInsertCommand(true);
							adapter.UpdateCommand = builder.GetUpdateCommand(true);
							adapter.Update(table);
						}
					}
					using (var command = new SQLiteCommand(connection))
					{
						command.CommandText = "SELECT COUNT(*) FROM " + table.TableName;
						if ((long)command.ExecuteScalar() != table.Rows.Count)
						{
							forms.ShowMessageBox("Unable to save file", string.Empty, ShowMBButtonChoice.OK, ShowMBIcon.None);
						}
					}
				}
				catch (DBConcurrencyException dbe)
				{
					forms.ShowMessageBox(dbe.Message, "Unable to save file", ShowMBButtonChoice.OK, ShowMBIcon.None);
				}
				finally
				{
					tableLock.ExitReadLock();
				}

			}
		}

		/// <summary>
		/// Maps CLR column types to SQLite type names and makes the first column the primary key.
		/// For example addInSettings gives CREATE TABLE IF NOT EXISTS addInSettings('addinid'
		/// [GUID] PRIMARY KEY, 'data' TEXT);. A column of any other type gets no type name.
		/// </summary>
		static string GenerateCreateTableSQL(DataTable table)
		{
			int i = 0;
			ProbeReadingClass prc = new ProbeReadingClass();
			StringBuilder sb = new StringBuilder();
			sb.Append("CREATE TABLE IF NOT EXISTS ");
			sb.Append(table.TableName);
			sb.Append("(");
			foreach (DataColumn dc in table.Columns)
			{
				if (i > 0)
				{
					sb.Append(", ");
				}
				i++;
				sb.Append("'");
				sb.Append(dc.ColumnName);
				sb.Append("'");
				sb.Append(" ");
				bool b = false;
				if (dc.DataType == typeof(int) ||
					dc.DataType == typeof(long) ||
					dc.DataType == Type.GetType("System.Int8") ||
					dc.DataType == Type.GetType("System.Int16") ||
					dc.DataType == Type.GetType("System.UInt32") ||
					dc.DataType == Type.GetType("System.UInt64") ||
					dc.DataType == Type.GetType("System.UInt8") ||
					dc.DataType == Type.GetType("System.UInt16"))
				{
					sb.Append("INTEGER");
					b = true;
				}
				if (dc.DataType == typeof(decimal) ||
					dc.DataType == Type.GetType("System.Double") ||
					dc.DataType == Type.GetType("System.Single"))
				{
					b = true;
					sb.Append("REAL");
				}
				if (dc.DataType == typeof(string))
				{
					b = true;
					sb.Append("TEXT");
				}
				if (dc.DataType == typeof(byte[]))
				{
					b = true;
					sb.Append("BLOB");
				}
				if (dc.DataType == typeof(DateTime))
				{
					b = true;
					sb.Append("DATETIME");
				}
				if (dc.DataType == typeof(bool))
				{
					b = true;
					sb.Append("BOOLEAN");
				}
				if (dc.DataType == prc.GetType())
				{
					b = true;
					sb.Append("TEXT");
				}
				if (dc.DataType == typeof(Guid))
				{
					b = true;
					sb.Append("[GUID]");
				}
				if (i == 1)
				{
					sb.Append(" PRIMARY KEY");
				}
			}
			sb.Append(");");
			return sb.ToString();
		}

		/// <summary>
		/// The units value is not stored; the only effect is an UpdateDisplayFormat event carrying
		/// the current formatter when notifyAddIns is set.
		/// </summary>
		public void SetUnits(UnitsType unitsType, bool notifyAddIns)
		{
			if (notifyAddIns)
			{
				UpdateDisplayFormat?.Invoke(this, new UpdateDisplayEventArgs2(this));
			}
		}

		/// <summary>
		/// As with SetUnits, the count itself is not stored; only the notification happens.
		/// </summary>
		public void SetNumberOfDecimalPlaces(int numberOfDecimalPlaces, bool notifyAddIns)
		{
			if (notifyAddIns)
			{
				UpdateDisplayFormat?.Invoke(this, new UpdateDisplayEventArgs2(this));
			}
		}

		/// <summary>
		/// The row change is accepted at once, so it is not pending for Save. ProbeRemoved fires on
		/// every disconnect, even when no row matched, and all exceptions are swallowed.
		/// </summary>
		public void SetProbeConnectedState(int probeID, bool newConnectedState)
		{
			try
			{
				using (probeTableLock.AcquireWriteLock())
				{
					DataRow r = probeTable.Rows.Find(probeID);
					if (r != null)
					{
						r["connected"] = newConnectedState;
						r.AcceptChanges();
					}
				}
				if (!newConnectedState)
				{
					ProbeRemoved?.Invoke(this, new ProbeInformationEventArgs2(probeID));
				}
			}
			catch (MissingPrimaryKeyException)
			{
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// ReloadDataViewer fires only on an actual change of value, so repeated sets to true raise
		/// it once.
		/// </summary>
		public bool IsDirty
		{
			get { return _isDirty; }
			set
			{
				if (this._isDirty != value)
				{
					this._isDirty = value;
					ReloadDataViewer?.Invoke(this, new ReloadDataViewerEventArgs2());
				}
			}
		}

		public Guid DocumentGuid
		{
			get;
			private set;
		}

		public bool IsReadOnly
		{
			get;
			set;
		}

		public string FileName
		{
			get;
			set;
		}

		public string AutosaveFileName
		{
			get;
			set;
		}

		public event EventHandler<AlarmOccurredEventArgs> AlarmOccured;

		public event EventHandler<ProbeUpdatedEventArgs> ProbeUpdated;

		public Color Colour
		{
			get;
			private set;
		}

		private bool _isDirty;
		private ReadingFormat2019 _readingFormatter;

		public IConfiguration ConfigurationRoot { get; internal set; }

		/// <summary>
		/// Key under which the configuration JSON is stored in addInSettings and read back after
		/// Load.
		/// </summary>
		static readonly Guid addInSettingsForConfigurationRoot = new Guid("{CD4A4D15-8EC8-4483-97A6-B09DD6C06795}");

		/// <summary>
		/// Serialises SetAddInSettings only; GetAddInSettings reads the table without taking this
		/// lock.
		/// </summary>
		private ReaderWriterLockSlim setAddInLock = new ReaderWriterLockSlim();

		/// <summary>
		/// Returns null for an add-in with no row; no lock is taken for the read.
		/// </summary>
		public string GetAddInSettings(Guid addin)
		{
			DataRow row = addInSettings.Rows.Find(addin);
			if (row == null)
				return null;
			return (string)row["data"];
		}

		/// <summary>
		/// Column 0 is the reading time with ID 0; each following column takes its probe ID as both
		/// its ID and its name.
		/// </summary>
		public IList<IDataTableColumn> GetColumnNames()
		{
			int curCol = 0;
			List<IDataTableColumn> ret = new List<IDataTableColumn>();
			ret.Add(new DataTableColumn(curCol++, "ReadingAt", typeof(DateTime)));

			// A probe's column id is its probe ID, by which DataTableRow reads its entry.
			foreach (byte mapProbe in readings.mapProbes.Keys)
			{
				ret.Add(new DataTableColumn(mapProbe, mapProbe.ToString(), typeof(decimal)));
			}
			return ret;
		}

		/// <summary>
		/// A negative row number or an empty store returns null, while a row number past the end
		/// throws. Each returned row subscribes to the store's events, so callers should Dispose
		/// it.
		/// </summary>
		public IDataTableRow GetRow(int rowNo)
		{
			if (rowNo < 0)
				return null;
			int numRows = (int)readings.GetNumberOfReadings();
			if (numRows == 0)
				return null;
			if (rowNo >= numRows)
				throw new System.ArgumentOutOfRangeException("rowNo");
			return new DataTableRow(this, (ulong)rowNo);
		}

		public event EventHandler<ListChangedEventArgs> ListChanged;

		class DataTableColumn : IDataTableColumn
		{
			internal DataTableColumn(int columnID, string columnName, Type columnType)
			{
				ColumnId = columnID;
				ColumnName = columnName;
				ColumnType = columnType;
			}

			public int ColumnId
			{
				get;
				private set;
			}

			public string ColumnName
			{
				get;
				private set;
			}

			public Type ColumnType
			{
				get;
				private set;
			}
		}

		/// <summary>
		/// A live view of one store row: values are fetched from the store on every access, and
		/// writes through the indexers are ignored.
		/// </summary>
		class DataTableRow : IDataTableRow, IDisposable
		{
			class DataTableRowValue : IDataTableRowValue
			{
				private object storeObject;

				public DataTableRowValue(object o)
				{
					storeObject = o;
				}

				public Type ItemType
				{
					get
					{
						return storeObject.GetType();
					}
				}

				public string ItemValue
				{
					get
					{
						// A DateTime renders as its ToBinary number in text and anything else
						// through ToString; the setter replaces the stored object with the string,
						// so ItemType then reports string.
						if (storeObject.GetType() == typeof(DateTime))
						{
							return ((DateTime)storeObject).ToBinary().ToString();
						}
						return storeObject.ToString();
					}
					set
					{
						storeObject = value;
					}
				}
			}

			private readonly ulong rowNumber;
			private Document curDocument;

			internal DataTableRow(Document currentDocument, ulong rowNumber)
			{
				curDocument = currentDocument;
				// This subscription keeps the row reachable from the store until Dispose removes
				// it.
				curDocument.readings.rowChanging += readings_rowChanging;
				this.rowNumber = rowNumber;
			}

			void readings_rowChanging(object sender, ReadingsStoreFile.RowChangingEventArgs e)
			{
				// Only changes to this row's number are passed on, and always with null event
				// arguments.
				if (e.rowNo == rowNumber)
				{
					PropertyChanged?.Invoke(sender, null);
				}
			}


			public event EventHandler<AddInViews.Standard.PropertyChangedEventArgs> PropertyChanged;

			IDataTableRowValue IDataTableRow.this[int columnNo]
			{
				get
				{
					if (columnNo == 0)
					{
						return new DataTableRowValue(curDocument.readings.GetDateTimeForReading(rowNumber));
					}
					return new DataTableRowValue(curDocument.readings.GetReadingAtEntry(rowNumber).entries[columnNo]);
				}
				set
				{
				}
			}

			IDataTableRowValue IDataTableRow.this[string name]
			{
				get
				{
					{
						int columnNo;
						// Only numeric names are understood, so "0" gives the time and "5" the
						// entry for probe 5; any other name returns null.
						if (int.TryParse(name, out columnNo))
						{
							return ((IDataTableRow)this)[columnNo];
						}
						return null;
					}
				}
				set
				{
				}
			}

			public int RowId
			{
				get
				{
					return (int)this.rowNumber;
				}
			}

			public void Dispose()
			{
				curDocument.readings.rowChanging -= readings_rowChanging;
			}


			public decimal? GetReadingForProbe(int p)
			{
				return curDocument.readings.GetReadingForProbe(rowNumber, p);
			}

			public IDataTableRowValue GetDateTime()
			{
				return new DataTableRowValue(curDocument.readings.GetDateTimeForReading(rowNumber));
			}
		}



		/// <summary>
		/// SignalUpdateDisplayFormat raises this type with a null format.
		/// </summary>
		class UpdateDisplayFormatEventArgs2 : UpdateDisplayEventArgs
		{
			private IMSReadingFormat _displayFormat;

			public UpdateDisplayFormatEventArgs2(IMSReadingFormat df)
			{
				_displayFormat = df;
			}
			public override IMSReadingFormat displayFormat
			{
				get { return _displayFormat; }
			}
		}


		/// <summary>
		/// Produces one MSReading per probe for every row in the range, so the count is rows times
		/// probes; offset is 0 because stored values already include it.
		/// </summary>
		public IList<IMSReading> GetAllReadingsBetweenTimes(DateTime start, DateTime end)
		{
			var ret = new List<IMSReading>();
			foreach (IRowToReturn rn in readings.GetEvenlySpacedReadings(ReadingsStoreFile.ConvertDateToLong(start),
				ReadingsStoreFile.ConvertDateToLong(end), Int32.MaxValue))
			{

				foreach (var key in readings.mapProbes.Keys)
				{
					ret.Add(new MSReading(key, ReadingsStoreFile.ConvertToDecimal(readings[ReadingsStoreFile.ConvertDateToLong(rn.Time), key, false]).Value,
						rn.Time, 0.0m));
				}

			}
			return ret;
		}

		/// <summary>
		/// Each value is tagged as humidity when the probe's native class is Humidity and as
		/// temperature otherwise, and the serial is turned into a SerialKey through makeSerialKey.
		/// </summary>
		public IReadOnlyList<HistoricReading> GetAllReadingsBetweenTimes(DateTimeOffset start, DateTimeOffset end)
		{
			List<HistoricReading> res = new List<HistoricReading>();
			foreach (var rn in readings.GetEvenlySpacedReadings(ReadingsStoreFile.ConvertDateTimeOffsetToLong(start),
				ReadingsStoreFile.ConvertDateTimeOffsetToLong(end), Int32.MaxValue))
			{
				foreach (var key in readings.mapProbes.Keys)
				{
					var sensorInformation = GetProbeInformation(key, false);
					var pti = GetProbeType(key, false);


					res.Add(new HistoricReading(rn.Time,
						new Extension.ReadingHandler.Reading(ReadingsStoreFile.ConvertToDecimal(readings[ReadingsStoreFile.ConvertDateToLong(rn.Time), key, false]).Value,
							sensorInformation.NativeClass == ProbeTypeClass.Humidity ? ReadingType.Humidity : ReadingType.Temperature),
							makeSerialKey(sensorInformation.SerialNumber, appConfiguration)));
				}
			}
			System.GC.Collect();
			return res;
		}

		public Tuple<IList<IRowToReturn>, IRowToReturnColumnInformation[]> GetAllReadingsBetweenTimesAsTable(DateTimeOffset start, DateTimeOffset end)
		{
			return GetXReadingsBetweenTimesAsTable(start, end, Int32.MaxValue);
		}

		/// <summary>
		/// Column descriptions are built in the same key order used to iterate the probes, one per
		/// probe.
		/// </summary>
		public Tuple<IList<IRowToReturn>, IRowToReturnColumnInformation[]> GetXReadingsBetweenTimesAsTable(DateTimeOffset start, DateTimeOffset end, int noReadings)
		{
			var rows = readings.GetEvenlySpacedReadings(ReadingsStoreFile.ConvertDateTimeOffsetToLong(start),
				ReadingsStoreFile.ConvertDateTimeOffsetToLong(end), noReadings);
			var columns = new IRowToReturnColumnInformation[readings.mapProbes.Keys.Count];
			int col = 0;
			foreach (var key in readings.mapProbes.Keys)
			{
				var sensorInformation = GetProbeInformation(key, false);
				columns[col] = new Implementation_Of_IRowToReturnColumnInformation(
					sensorInformation.NativeClass == ProbeTypeClass.Humidity ? ReadingType.Humidity : ReadingType.Temperature,
					makeSerialKey(sensorInformation.SerialNumber, appConfiguration));
				col++;
			}
			return new Tuple<IList<IRowToReturn>, IRowToReturnColumnInformation[]>(rows, columns);
		}



		/// <summary>
		/// A serial already mapped in CachedSerialNumbers returns that number. A nonzero integer
		/// becomes the key directly, and 0 gets a generated key. Other text is upper-cased,
		/// prefixed with D when it does not start with a letter and suffixed with :0 when it has no
		/// colon; for example "12x" becomes "D12X:0". Text that still fails to parse gets a
		/// generated key, cached under that text. Any exception, such as an empty serial, is logged
		/// and gives null.
		/// </summary>
		internal static SerialKey makeSerialKey(string value, IConfiguration config)
		{
			try
			{
				value = value.Trim();
				value = value.ToUpperInvariant();
				var clientIDSection = config.GetSection("CachedSerialNumbers");
				var ret = clientIDSection.GetValue<int>(value, 0);
				if (ret != 0)
				{
					return new SerialKey(ret);
				}
				SerialKey res = null;

				var rawSerial = value;

				if (long.TryParse(value, out var res2))
				{
					if (res2 == 0)
					{
						// need to autogenerate the number to use
						res = GetNextAutoGenSerialKey(config);
					}
					else
					{
						res = new SerialKey((int)res2);
					}
				}
				else
				{
					if (!char.IsLetter(rawSerial[0]))
					{
						rawSerial = "D" + rawSerial;
					}
					if (!rawSerial.Contains(":"))
					{
						rawSerial = rawSerial + ":0";
					}
					var success = SerialKey.TryParse(rawSerial, out res);
					if (success)
					{
						return res;
					}
					var newRes = GetNextAutoGenSerialKey(config);

					// Recording the mapping makes a later call with the same text return the same
					// key through the lookup at the top.
					clientIDSection.SetValue(value, newRes.ToInt());
					return newRes;

				}

				return res;
			}
			catch (Exception e)
			{
				ErrorHandler.LogException(e, false, "");
				return null;
			}
		}

		/// <summary>
		/// Reads the counter from configuration, increments it, writes it back, and appends the
		/// value with at least four digits to a fixed prefix; a stored 41 becomes 42 and yields a
		/// key ending in 0042:0. The static lock serialises this across all documents.
		/// </summary>
		private static SerialKey GetNextAutoGenSerialKey(IConfiguration config)
		{
			try
			{
				gnagskLock.EnterWriteLock();
				var lastUsedID = config.GetValue<int>("LastUsedSerialNoForAutoGen", 0);
				lastUsedID++;
				var num = "D1753" + lastUsedID.ToString("0000");
				config.SetValue("LastUsedSerialNoForAutoGen", lastUsedID);
				var res = new SerialKey(num + ":0");
				return res;
			}
			finally
			{
				gnagskLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Try to return a nicely packed object of which sensors, time period, and parameter.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <param name="x"></param>
		/// <returns></returns>

		public IList<IRowToReturn> RequestXReadingsBetweenTimes(DateTime start, DateTime end, int x)
		{
			return readings.GetEvenlySpacedReadings(ReadingsStoreFile.ConvertDateToLong(start), ReadingsStoreFile.ConvertDateToLong(end), x);
		}


		MassHistoricReadings IMSDocument.GetAllReadings()
		{
			return new MassHistoricReadings(this.GetAllReadingsX());
		}

		/// <summary>
		/// Packs 20 bytes per reading in machine byte order: a 4-byte probe ID, an 8-byte ToBinary
		/// time and an 8-byte OA currency value, which is the reading scaled by 10000, so 21.5
		/// becomes 215000.
		/// </summary>
		byte[] GetAllReadingsX()
		{
			var res = new List<byte>();

			foreach (var e in GetAllReadings())
			{
				res.AddRange(BitConverter.GetBytes(e.iProbeID));
				res.AddRange(BitConverter.GetBytes(e.Time.ToBinary()));
				res.AddRange(BitConverter.GetBytes(decimal.ToOACurrency(e.Reading + e.Offset)));
			}

			return res.ToArray();
		}

		/// <summary>
		/// Each reading carries an offset of 0 because stored values already include it, so
		/// consumers must not add the offset again.
		/// </summary>
		public IList<IMSReading> GetAllReadings()
		{
			if (disposed) return null;

			// The whole time range is read, and empty cells are skipped. The end is one below the
			// largest time because GetEvenlySpacedReadings adds one to it.
			var rows = readings.GetEvenlySpacedReadings(long.MinValue, Int64.MaxValue - 1, Int32.MaxValue);
			var res = new List<IMSReading>(rows.Count);
			foreach (var rn in rows)
			{
				foreach (var key in readings.mapProbes)
				{
					if (rn.Entries[key.Key] != null)
					{
						res.Add(new MSReading(key.Key, rn.Entries[key.Key].Value, rn.Time, 0.0m));
					}
				}

			}
			return res;
		}


		/// <summary>
		/// Builds the full multi-probe list for the range, then filters it, so the cost grows with
		/// every probe, not only the requested one.
		/// </summary>
		public IList<IMSReading> GetAllReadingsBetweenTimesForOneProbe(DateTime start, DateTime end, int probeID)
		{
			var ret = new List<IMSReading>();
			foreach (IMSReading rn in GetAllReadingsBetweenTimes(start, end))
			{
				if (rn.iProbeID == probeID)
				{
					ret.Add(rn);
				}
			}
			return ret;
		}

		public int GetNumberOfRows()
		{
			return (int)this.readings.GetNumberOfReadings();
		}

		public void SignalReloadDataViewer()
		{
			ReloadDataViewer?.Invoke(this, new ReloadDataViewerEventArgs2());
		}

		public class ReloadDataViewEventArgs3 : ReloadDataViewerEventArgs
		{
			private int v;

			public ReloadDataViewEventArgs3(int value)
			{
				v = value;
			}

			public override int dummy
			{
				get { return v; }
			}
		}



		/// <summary>
		/// Combines file name, dirty mark and read-only tag; for example a dirty read-only document
		/// at C:\data\plant.db gives "plant.db* [R/O]", and an unnamed one gives "&lt;new
		/// document&gt;".
		/// </summary>
		public string FileNameTitleString
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				if (string.IsNullOrEmpty(this.FileName))
				{
					sb.Append("<new document>");
				}
				else
				{
					sb.Append(Path.GetFileName(FileName));
				}
				if (IsDirty)
				{
					sb.Append("*");
				}
				if (IsReadOnly)
				{
					sb.Append(" [R/O]");
				}
				return sb.ToString();
			}
		}

		public event EventHandler<NewReadingEventArgs> NewReadingOccured;

		public event EventHandler<ProbeInformationEventArgs> ProbeAdded;

		public event EventHandler<ProbeInformationEventArgs> ProbeRemoved;

		public event EventHandler<ReloadDataViewerEventArgs> ReloadDataViewer;

		class AlarmOccurredEventArgs2 : AlarmOccurredEventArgs
		{
			readonly bool backingEnteredHighAlarm;
			readonly bool backingEnteredLowAlarm;
			readonly int backingIProbeID;
			readonly bool backingLeftHighAlarm;
			readonly bool backingLeftLowAlarm;

			internal AlarmOccurredEventArgs2(int probeID, bool enteredHighAlarm, bool enteredLowAlarm, bool leftHighAlarm,
				bool leftLowAlarm)
			{
				backingIProbeID = probeID;
				backingEnteredHighAlarm = enteredHighAlarm;
				backingEnteredLowAlarm = enteredLowAlarm;
				backingLeftHighAlarm = leftHighAlarm;
				backingLeftLowAlarm = leftLowAlarm;
			}

			public override int ProbeId
			{
				get { return backingIProbeID; }
			}

			public override bool EnteredHighAlarm
			{
				get { return backingEnteredHighAlarm; }
			}

			public override bool EnteredLowAlarm
			{
				get { return backingEnteredLowAlarm; }
			}

			public override bool LeftHighAlarm
			{
				get { return backingLeftHighAlarm; }
			}

			public override bool LeftLowAlarm
			{
				get { return backingLeftLowAlarm; }
			}
		}

		class NewReadingsEventArgs2 : NewReadingEventArgs
		{
			readonly int backingiProbeID;
			readonly decimal backingReading;
			readonly DateTime backingTime;

			internal NewReadingsEventArgs2(int iProbeID, decimal reading, DateTime time)
			{
				backingiProbeID = iProbeID;
				backingReading = reading;
				backingTime = time;
			}

			public override int iProbeID
			{
				get { return this.backingiProbeID; }
			}

			public override decimal reading
			{
				get { return backingReading; }
			}

			public override DateTime time
			{
				get { return this.backingTime; }
			}
		}

		class UpdateDisplayEventArgs2 : UpdateDisplayEventArgs
		{
			private IMSReadingFormat readingFormat;

			/// <summary>
			/// The format is captured once when the arguments are built, by asking the document for
			/// its current formatter.
			/// </summary>
			internal UpdateDisplayEventArgs2(IMSDocument value)
			{
				readingFormat = value.RequestDisplayFormat();
			}
			public override IMSReadingFormat displayFormat
			{
				get { return this.readingFormat; }
			}
		}

		public IMSReadingFormat RequestDisplayFormat()
		{
			if (disposed) return null;
			return _readingFormatter;
		}


		/// <summary>
		/// Builds fresh objects from the table rather than the cache, with name and serial
		/// upper-cased by SafeCastToString and the connected flag taken from forceConnected.
		/// ObjectDisposedException gives null.
		/// </summary>
		public IList<IProbeInformation> RequestListOfProbes()
		{
			if (disposed) return new List<IProbeInformation>();

			var la = new List<IProbeInformation>();
			probeTableLock.EnterReadLock();
			try
			{
				foreach (DataRow row in probeTable.Rows)
				{
					la.Add(new ProbeInformation((int)row["probeID"], SafeCastToString(row["name"]),
						SafeCastToString(row["serialNumber"]),
						GetProbeType((int)(long)row["probeTypeID"], false),
						SafeCastToDecimal(row["lastReading"]), SafeCastToDateTime(row["lastReadingTime"]),
						SafeCastToDecimal(row["highLimit"]),
						SafeCastToDecimal(row["lowLimit"]), SafeCastToDecimal(row["offset"]),
						SafeCastToDateTime(row["lastCalibrationDate"]),
						(ProbeTypeClass)row["probeTypeClass"], SafeCastToBool(row["forceConnected"]),
				GetAdditionalInformation2, SafeCastToBool(row["HighLimitDisabled"]), SafeCastToBool(row["LowLimitDisabled"])));
				}
			}
			catch (ObjectDisposedException)
			{
				return null;
			}
			finally
			{
				probeTableLock.ExitReadLock();
			}
			return la;
		}

		/// <summary>
		/// Returns the information about a given probe
		/// </summary>
		/// <param name="iProbeID"></param>
		/// <returns></returns>
		public IProbeInformation RequestProbeInformation(int iProbeID)
		{
			if (disposed) return null;
			return GetProbeInformation(iProbeID, false);
		}


		public IProbeInformation2 RequestProbeInformation2(int iProbeID)
		{
			if (disposed) return null;
			return GetProbeInformation(iProbeID, false);
		}


		public IProbeTypeInformation RequestProbeTypeInformation(int iProbeTypeID)
		{
			if (disposed) return null;
			return GetProbeType(iProbeTypeID, false);
		}

		/// <summary>
		/// -2 returns every reading and -1 every probe within the range; any other ID filters the
		/// range to that probe.
		/// </summary>
		[Obsolete]
		public IList<IMSReading> RequestReadingsBetweenTimesForProbe(DateTime start, DateTime end, int iProbeID)
		{
			if (disposed) return null;
			switch (iProbeID)
			{
				case -2:
					return GetAllReadings();
				case -1:
					return GetAllReadingsBetweenTimes(start, end);
				default:
					return GetAllReadingsBetweenTimesForOneProbe(start, end, iProbeID);
			}
		}




		/// <summary>
		/// IsDirty is assigned outside the lock, after the inner call reports whether anything
		/// changed.
		/// </summary>
		public void SetAddInSettings(Guid AddIn, string settings)
		{
			if (setAddInLock != null)
			{
				setAddInLock.EnterWriteLock();
			}
			bool newIsDirty;
			try
			{
				newIsDirty = InnerSetAddInSettings(AddIn, settings);
			}
			finally
			{
				if (setAddInLock != null)
				{
					setAddInLock.ExitWriteLock();
				}
			}
			IsDirty = newIsDirty;
		}


		/// <summary>
		/// An existing row counts as a change only when the text differs ordinally, and is then
		/// marked Modified; a missing add-in adds a new row and always counts as a change.
		/// Exceptions are swallowed and leave the dirty flag as it was.
		/// </summary>
		bool InnerSetAddInSettings(Guid AddIn, string settings)
		{
			var newIsDirty = IsDirty;
			try
			{
				if (addInSettings != null)
				{
					if (addInSettings.Rows.Contains(AddIn))
					{
						DataRow row = addInSettings.Rows.Find(AddIn);
						if (string.Compare(row["data"].ToString(), settings, StringComparison.Ordinal) != 0)
						{
							newIsDirty = true;
						}
						row["data"] = settings;
						row.AcceptChanges();
						row.SetModified();
					}
					else
					{
						newIsDirty = true;
						DataRow newRow = addInSettings.NewRow();
						newRow["addinid"] = AddIn;
						newRow["data"] = settings;
						addInSettings.Rows.Add(newRow);
					}
				}
			}
			catch (Exception)
			{
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
			}
			return newIsDirty;
		}

		public event EventHandler<UpdateDisplayEventArgs> UpdateDisplayFormat;

		[Obsolete("Do not call", true)]
		public void UpdateProbeInformation(int probeID, string name, decimal highLimit, decimal lowLimit, decimal offset)
		{
			UpdateProbeInformation(probeID, name, highLimit, lowLimit, offset, null, false, false);
		}

		public void UpdateProbeInformation(int probeID, string name, decimal highLimit, decimal lowLimit, decimal offset,
			bool highLimitDisabled, bool lowLimitDisabled)
		{
			UpdateProbeInformation(probeID, name, highLimit, lowLimit, offset, null, highLimitDisabled, lowLimitDisabled);
		}

		/// <summary>
		/// A positive ID updates the cached object always, but the row only when the document is
		/// writable. Zero or a negative ID updates the in-memory special probe instead.
		/// ProbeUpdated is raised afterwards with a fresh lookup, and handler exceptions are
		/// swallowed.
		/// </summary>
		public void UpdateProbeInformation(int probeID, string name, decimal highLimit, decimal lowLimit, decimal trim,
			DateTime? trimmedAt, bool highLimitDisabled, bool LowLimitDisabled)
		{
			if (probeID > 0)
			{
				ProbeInformation t;
				if (cacheProbeInformation.TryGetValue(probeID, out t))
				{
					// The cache takes the name even when it is empty, while the row below keeps
					// its old name in that case.
					t.Name = name;
					t.HighLimit = highLimit;
					t.HighLimitDisabled = highLimitDisabled;
					t.LowLimit = lowLimit;
					t.LowLimitDisabled = LowLimitDisabled;
					t.Offset = trim;
					if (trimmedAt.HasValue)
					{
						t.LastCalibrationDate = trimmedAt.Value;
					}
					cacheProbeInformation[probeID] = t;
				}

				// Read-only documents keep only the cache change; Save copies cache values into
				// probe rows, so the change still reaches the file then.
				if (IsReadOnly)
					return;

				probeTableLock.EnterWriteLock();
				try
				{
					DataRow r = probeTable.Rows.Find(probeID);
					if (r != null)
					{
						if (!string.IsNullOrEmpty(name))
						{
							r["name"] = name;
						}
						r["highLimit"] = highLimit;
						r["lowLimit"] = lowLimit;
						r["offset"] = trim;
						if (trimmedAt.HasValue)
						{
							r["lastCalibrationDate"] = trimmedAt.Value;
						}
						r.AcceptChanges();
						r.SetAdded();
					}
				}
				finally
				{
					probeTableLock.ExitWriteLock();
				}
			}
			else
			{
				ProbeInformation special;
				if (specialProbes.TryGetValue(probeID, out special))
				{
					if (!string.IsNullOrEmpty(name))
					{
						special.Name = name;
					}
					special.HighLimit = highLimit;
					special.LowLimit = lowLimit;
					special.Offset = trim;
					if (trimmedAt.HasValue)
					{
						special.LastCalibrationDate = trimmedAt.Value;
					}
				}
			}

			if (ProbeUpdated != null)
			{
				try
				{
					ProbeUpdated?.Invoke(this, new ProbeUpdatedEventArgs2(RequestProbeInformation2(probeID)));
				}
				catch (Exception)
				{

				}
			}
		}

		internal void SignalUpdateDisplayFormat()
		{
			UpdateDisplayFormat?.Invoke(this, new UpdateDisplayFormatEventArgs2(null));
		}

		private class Implementation_Of_IRowToReturnColumnInformation : IRowToReturnColumnInformation
		{
			public Implementation_Of_IRowToReturnColumnInformation(ReadingType rt, SerialKey sensor)
			{
				ColumnNativeIn = rt;
				ColumnRepresentsSensor = sensor;
			}

			public ReadingType ColumnNativeIn
			{
				get;
				private set;
			}

			public SerialKey ColumnRepresentsSensor
			{
				get;
				private set;
			}
		}

		/// <summary>
		/// Writes every reading into the grid without alarm checks, last-reading updates or
		/// per-reading events. Out-of-range readings are stored as -5555.55 without offset. Offsets
		/// are looked up once per source probe ID. Any exception returns false, leaving earlier
		/// writes in place, and success raises ReloadDataViewer once.
		/// </summary>
		public bool MassAddReadings(IList<IHistoricReading> historicData, ConcurrentDictionary<int, int> map)
		{

			var probeOffsets = new ConcurrentDictionary<int, decimal>();
			// Dirty is set before any reading is written, so a failed batch still marks the
			// document dirty.
			IsDirty = true;
			try
			{
				dataTableLock.EnterWriteLock();
				try
				{
					//short circuit for speed. 
					foreach (IHistoricReading i in historicData)
					{
						// The bounds themselves are accepted, so -273.15 and 2501.6 are stored
						// normally, while 3000 is stored as -5555.55.
						if (i.reading < -273.15m || i.reading > 2501.6m)
						{
							LowLevelAddReadingMassAdd(map[i.probeID], -5555.55m, i.timeOfReading, 0);

						}
						else
						{
							decimal offset;
							// Offsets are cached per source probe ID for the whole batch, read from
							// the document probe it maps to. A probe missing from the table keeps the
							// default offset of 0.
							if (!probeOffsets.TryGetValue(i.probeID, out offset))
							{
								//have to get the probe table lock to do this.
								probeTableLock.EnterReadLock();
								try
								{
									if (probeTable.Rows.Contains(map[i.probeID]))
									{
										offset = (decimal)probeTable.Rows.Find(map[i.probeID])["offset"];
										probeOffsets[i.probeID] = offset;
									}
								}
								finally
								{
									probeTableLock.ExitReadLock();
								}
							}


							// An unmapped ID throws, and the whole call returns false.
							LowLevelAddReadingMassAdd(map[i.probeID], i.reading, i.timeOfReading, offset);

						}
					}
				}
				finally
				{
					dataTableLock.ExitWriteLock();
				}

			}
			catch (Exception)
			{
				return false;
			}
			SignalReloadDataViewer();
			return true;


		}

		/// <summary>
		/// Updates both the cache and the row; ProbeUpdated fires when either held the probe, and
		/// its handler exceptions are swallowed.
		/// </summary>
		public void UpdateProbeName(int p, string newName)
		{
			var needRefresh = false;
			ProbeInformation t;
			if (cacheProbeInformation.TryGetValue(p, out t))
			{
				t.Name = newName;
				cacheProbeInformation[p] = t;
				needRefresh = true;
			}
			using (probeTableLock.AcquireWriteLock())
			{
				DataRow r = probeTable.Rows.Find(p);
				if (r != null)
				{
					r["name"] = newName;
					r.AcceptChanges();
					r.SetAdded();
					needRefresh = true;

				}
			}
			if (needRefresh)
			{
				try
				{
					ProbeUpdated?.Invoke(this, new ProbeUpdatedEventArgs2(RequestProbeInformation2(p)));
				}
				catch (Exception)
				{

				}
			}
		}

		public void UpdateDataViewers()
		{
			ReloadDataViewer?.Invoke(this, new ReloadDataViewerEventArgs2());
		}

		/// <summary>
		/// Index 0 holds the row time as an OLE Automation date and the probe entries are shifted
		/// up by one, so a row with three entries gives four values.
		/// </summary>
		public decimal?[] GetRowNative(ulong value)
		{
			var row = readings.GetReadingAtEntry(value);
			var res = new decimal?[row.entries.Length + 1];
			res[0] = (decimal)row.time.ToOADate();
			for (int i = 0; i < row.entries.Length; i++)
			{
				res[1 + i] = row.entries[i];
			}

			return res;
		}

		public void NotifySummaryOfNewProbe(int p)
		{
			ProbeAdded?.Invoke(this, new ProbeInformationEventArgs2(p));
		}

		/// <summary>
		/// Only a cached probe whose last reading is below -6000, as left by SafeCastToDecimal for
		/// a missing value, takes the new value. Each such update restarts the one-shot timer, so
		/// one reload follows a second after the last of a burst. The probe table is not touched.
		/// </summary>
		public void UpdateProbeLastValue(int mappedProbeId, decimal reading, DateTime readingAt)
		{
			ProbeInformation t;
			if (cacheProbeInformation.TryGetValue(mappedProbeId, out t))
			{
				if (t.LastReading < -6000)
				{
					t.LastReading = reading;
					t.LastReadingTime = readingAt;
					uplv.Change(TimeSpan.FromSeconds(1.0), TimeSpan.FromMilliseconds(-1));

				}

			}
			else
			{
				Trace.WriteLine("ProbeID not found for probe ID " + mappedProbeId);
			}
		}

		System.Threading.Timer uplv;


		/// <summary>
		/// Runs on a timer thread and raises ReloadDataViewer with the value -1.
		/// </summary>
		static void uplv_Callback(object state)
		{
			var _this = (Document)state;

			_this.ReloadDataViewer?.Invoke(_this, new ReloadDataViewEventArgs3(-1));

		}

		/// <summary>
		/// Traces one C-style int array per probe with readings multiplied by ten and truncated
		/// toward zero; 21.47 becomes 214 and -3.05 becomes -30.
		/// </summary>
		public void OutputSensorReadings()
		{
			var res = new ConcurrentDictionary<int, List<decimal>>();
			foreach (var i in GetAllReadings())
			{
				if (!res.ContainsKey(i.iProbeID))
					res[i.iProbeID] = new List<decimal>();
				res[i.iProbeID].Add(i.Reading);
			}

			var output = new StringBuilder();

			foreach (var i in res)
			{
				output.Append("int readings_" + i.Key + "[" + i.Value.Count + "] = {");
				bool needcomma = false;
				foreach (decimal d in i.Value)
				{
					if (!needcomma)
					{
						needcomma = true;
					}
					else
					{
						output.Append(", ");
					}
					// cast to int to loose precision in C .. just this 
					output.Append(((int)(d * 10.0m)).ToString());
				}
				output.Append("};");
				output.AppendLine();
			}

			Trace.WriteLine(output.ToString());

		}

		/// <summary>
		/// Probes whose serial yields no key are skipped, and an ArgumentOutOfRangeException while
		/// building the key is traced and the probe skipped.
		/// </summary>
		public IReadOnlyDictionary<SerialKey, ISensorSettings> GetSensorInformation()
		{
			var ret = new Dictionary<SerialKey, ISensorSettings>();
			foreach (var mapProbe in this.readings.mapProbes.Keys)
			{
				var probeInformation = GetProbeInformation(mapProbe, false);
				try
				{
					var sk = makeSerialKey(probeInformation.SerialNumber, appConfiguration);

					if (sk != null)
					{
						var adap = new DocumentSensorSettings(probeInformation);
						ret.Add(sk, adap);
					}
				}
				catch (ArgumentOutOfRangeException)
				{
					Trace.WriteLine("Unable to parse Serial Number " + probeInformation.SerialNumber);
				}

			}
			return ret;
		}

		public DateTime GetDateTimeForFirstReading()
		{
			return readings.GetDateTimeForReading(0);
		}

		public DateTime GetDateTimeForLastReading()
		{
			return readings.GetDateTimeForReading((UInt64)(readings.GetNumberOfReadings() - 1));
		}

		/// <summary>
		/// Copy some out of one document to a new document.
		/// </summary>
		/// <param name="toCopy"></param>
		/// <param name="resStartTime"></param>
		/// <param name="resEndTime"></param>
		/// <param name="resInstrumentSubSet"></param>
		/// <param name="resSensorSubSet"></param>
		/// <param name="resLogsSubSet"></param>

		public void Copy(Document toCopy, DateTimeOffset resStartTime, DateTimeOffset resEndTime,
			List<SerialKey> resInstrumentSubSet, List<SerialKey> resSensorSubSet, List<KeyValuePair<int, Tuple<DateTime, DateTime>>> resLogsSubSet)
		{
			IsReadOnly = false;
			var dictProbes = new Dictionary<string, IProbeInformation>();
			var dictProbesFromParentMapped = new Dictionary<string, int>();
			foreach (var pi in toCopy.RequestListOfProbes())
			{
				if (resSensorSubSet == null && resInstrumentSubSet == null)
				{
					dictProbes.Add(pi.SerialNumber, pi);

				}
				else
				{
					// Both subsets match on the key GetSensorInformation gives the probe (the options'
					// lists are made from it).
					var key = makeSerialKey(toCopy.GetProbeInformation(pi.iProbeID, false).SerialNumber, appConfiguration);
					if (resSensorSubSet != null)
					{
						// Sensor subsets key the dictionary by the upper-cased serial. The other
						// branches key by the serial as given.
						if (resSensorSubSet.Contains(key))
						{
							dictProbes.Add(pi.SerialNumber.ToUpperInvariant(), pi);
						}
					}
					else
					{
						if (resInstrumentSubSet != null)
						{
							foreach (var s in resInstrumentSubSet)
							{
								// The caller's instrument keys are changed in place to cover all
								// sensors, so each compares equal to any sensor key of that
								// instrument.
								s.SensorNumber = SensorNumber.All;
								if (s.CompareSerial(key) == 0)
								{
									dictProbes.Add(pi.SerialNumber, pi);
								}
							}


						}
					}
				}
			}
			var mapOldToNew = new Dictionary<int, int>();
			var qq = 1;
			foreach (var pi in dictProbes.Values)
			{
				// Copied probes get limits disabled and are not connected; punchThrough is false,
				// which works only because IsReadOnly was cleared above.
				mapOldToNew[pi.iProbeID] = AddNewProbe(qq, pi.Name, pi.SerialNumber, pi.ProbeType, pi.LastReading,
					pi.LastReadingTime, pi.HighLimit,
					pi.LowLimit, pi.Offset, pi.LastCalibrationDate, (ProbeTypeClass)pi.ProbeTypeClass, false, false,
					forceConnected: false, HighLimitDisabled: true, LowLimitDisabled: true).Value;
				qq++;
			}

			// The range starts at the start time and extends one second past the end.
			foreach (var reading in toCopy.GetAllReadingsBetweenTimes(resStartTime.DateTime, (resEndTime.DateTime + new TimeSpan(0, 0, 1))))
			{
				if (mapOldToNew.ContainsKey(reading.iProbeID))
				{
					if (resLogsSubSet != null)
					{
						foreach (var rr in resLogsSubSet)
						{
							// Both window ends are inclusive, and a reading that falls inside
							// several windows is added once per matching window.
							if (reading.Time >= rr.Value.Item1 && reading.Time <= rr.Value.Item2)
							{
								AddReading(mapOldToNew[reading.iProbeID], reading.Reading, reading.Time, reading.Offset);
							}
						}
					}
					else
					{
						AddReading(mapOldToNew[reading.iProbeID], reading.Reading, reading.Time, reading.Offset);
					}
				}
			}
			// The windows are serialised as JSON, and a null list is stored as the text null.
			SetAddInSettings(SpecialGuids.LogRangesAdditionalInformation, System.Text.Json.JsonSerializer.Serialize(resLogsSubSet));
		}



		/// <summary>
		/// Static, so every document shares this lock when generating serial keys from
		/// configuration.
		/// </summary>
		static ReaderWriterLockSlim gnagskLock = new ReaderWriterLockSlim();

	}
}
