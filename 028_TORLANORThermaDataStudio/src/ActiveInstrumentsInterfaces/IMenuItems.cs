/*
 * Shape of a menu entry: its id, the data source that offers it, and its display text.
 */
using System;

namespace TORLANOR.ThermaDataStudio.ActiveInstrumentsInterfaces
{
	public interface IMenuItems
	{
		Guid Id { get; set; }
		Guid dataSourceId { get; set; }
		string Description { get; set; }
	}
}
