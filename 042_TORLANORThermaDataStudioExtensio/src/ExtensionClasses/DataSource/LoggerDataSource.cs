/*
 * An abstract intermediate type that adds nothing to DataSourceExtension. It passes its
 * constructor arguments through unchanged, so its subclasses get the same hooks, host and
 * logger-type list.
 */
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.HostClasses;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using TORLANOR.ThermaDataStudio.Extension.Interfaces.Logger;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace TORLANOR.ThermaDataStudio.Extension.ExtensionClasses.DataSource
{
	public abstract class LoggerDataSource<T> : DataSourceExtension<T>
	{
		protected LoggerDataSource(ILoggerFactory loggerFactory, IConfiguration configuration, IDisplayFormat displayFormat, BuildType build) : base(loggerFactory, configuration, displayFormat, build)
		{
		}
	}
}
