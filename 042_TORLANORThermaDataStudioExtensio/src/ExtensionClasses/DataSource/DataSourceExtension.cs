/*
 * Abstract base for data-source extensions. It records the host given at initialisation and a list
 * of logger types that subclasses register. It also declares the click, blank-document and
 * probe-update hooks that subclasses implement. Host stays null until InitialiseExtensionAsync
 * runs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.Utils;

namespace TORLANOR.ThermaDataStudio.Extension.ExtensionClasses.DataSource
{
	public abstract class DataSourceExtension<T> : ExtensionWithOptionsPages<T>
	{
		private readonly List<ILoggerType> availableLoggerTypes = new List<ILoggerType>();
		private IDataExtensionHost host;

		protected DataSourceExtension(ILoggerFactory loggerFactory, IConfiguration configuration, IDisplayFormat displayFormat, BuildType build) : base(loggerFactory, configuration, displayFormat, build)
		{
			loggerFactory.CreateLogger<DataSourceExtension<T>>().LogTrace("Constructed data source");
			host = null;
		}

		/// <summary>
		/// Returns the live list, so types added later are visible to anyone holding it.
		/// </summary>
		public IEnumerable<ILoggerType> AvailableLoggerTypes => availableLoggerTypes;

		protected IDataExtensionHost Host => host;

		public override Task InitialiseExtensionAsync(IStudioExtensionHost theHost)
		{
			// An explicit cast: a host that is not an IDataExtensionHost throws
			// InvalidCastException, and null stays null.
			host = (IDataExtensionHost)theHost;
			// Completes after a delay of about one millisecond.
			return Task.Delay(1);
		}

		public abstract void OnDoubleClick(SerialKey instrument);

		public abstract void OnRightClick(SerialKey instrument);

		protected void AddAvailableLoggerType(ILoggerType type)
		{
			availableLoggerTypes.Add(type);
		}

		public abstract bool ShouldOpenBlankDocument();

		public abstract void UpdateProbeInformation(SerialKey probe, string name,
			ReadingHandler.Reading highLimit, ReadingHandler.Reading lowLimit,
			ReadingHandler.ReadingOffset offset);
	}
}
