/*
 * An extension that also exposes a sequence of RibbonButton objects.
 */
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.Extension.Gui;

namespace TORLANOR.ThermaDataStudio.Extension.Interfaces
{
	public interface IButtonedStudioExtension : IStudioExtension
	{
		IEnumerable<RibbonButton> Buttons { get; }
	}
}
