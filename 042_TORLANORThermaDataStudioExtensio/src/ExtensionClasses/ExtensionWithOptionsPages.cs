/*
 * Base for extensions that contribute options pages. Subclasses add pages through AddOptionsPage,
 * and OptionsPages exposes that same list in the order the pages were added.
 */
using System.Collections.Generic;
using TORLANOR.ThermaDataStudio.Extension.Gui;
using TORLANOR.ThermaDataStudio.Extension.Handlers;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using TORLANOR.ThermaDataStudio.Extension.Utils;

namespace TORLANOR.ThermaDataStudio.Extension.ExtensionClasses
{
	public abstract class ExtensionWithOptionsPages<T> : ExtensionBase
	{
		private readonly List<OptionsPage<T>> optionsPages = new List<OptionsPage<T>>();
		protected ExtensionWithOptionsPages(ILoggerFactory loggerFactory, IConfiguration configuration, IDisplayFormat displayFormat, BuildType build) : base(loggerFactory, configuration, displayFormat, build)
		{
			// Replaces the initializer's list with another empty one, so each instance starts with
			// no pages.
			optionsPages = new List<OptionsPage<T>>();
		}

		public IEnumerable<OptionsPage<T>> OptionsPages => optionsPages;

		protected void AddOptionsPage(OptionsPage<T> optionsPage)
		{
			optionsPages.Add(optionsPage);
		}
	}
}
