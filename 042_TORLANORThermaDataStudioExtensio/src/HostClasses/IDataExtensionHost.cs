using System;
using System.ComponentModel;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;

namespace TORLANOR.ThermaDataStudio.Extension.HostClasses
{
	/// <summary>
	/// The host handed to data source extensions (see DataSourceExtension.InitialiseExtensionAsync).
	/// </summary>
	public interface IDataExtensionHost : IStudioExtensionHost, INotifyPropertyChanged, IDisposable
	{
	}
}
