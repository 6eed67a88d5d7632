/*
 * Same three members as IMenuItems, here describing an instrument type that can be added.
 */
using System;

namespace TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces
{
	public interface ISupportedInstrumentTypesToAdd
	{
		Guid Id { get; set; }
		Guid dataSourceId { get; set; }
		string Description { get; set; }
	}
}
