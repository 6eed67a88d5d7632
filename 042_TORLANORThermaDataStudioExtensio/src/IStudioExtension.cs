/*
 * The contract every extension implements. It covers identity (name, version, id), offered search
 * hints, async initialisation with the host, running a hint by id, and help and FAQ content that
 * varies by BuildType.
 */
using System;
using TORLANOR.ThermaDataStudio.Extension.Utils;
using System.Collections.Generic;
using System.Threading.Tasks;
using TORLANOR.ThermaDataStudio.Extension.Interfaces;

namespace TORLANOR.ThermaDataStudio.Extension
{
	public interface IStudioExtension
	{
		IEnumerable<SearchToPlaceHint> Hints { get; }

		string Name { get; }

		Version Version { get; }

		Guid Id { get; }

		Task InitialiseExtensionAsync(IStudioExtensionHost host);

		Task ExecuteSearchHintAsync(Guid hintID);
		
		System.Reflection.Assembly GetAssemblyOfUnderlyingType();

		int GetHelpWeighting(BuildType audience);
		byte[] GetHelpFile(BuildType audience);
		string GetFAQContent(BuildType audience);
	}
}
