using System;
using System.IO;
using System.Linq;

namespace TORLANOR.ThermaDataStudio.Extension.Utils.Assembly
{
	/// <summary>
	/// Finds the assemblies an extension depends on: one already loaded with the same name, else a
	/// file of that name beside the assembly asking for it.
	/// </summary>
	internal static class CommonAssemblyResolve
	{
		internal static System.Reflection.Assembly Resolve(ResolveEventArgs args)
		{
			var name = new System.Reflection.AssemblyName(args.Name).Name;
			var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
			if (loaded != null)
			{
				return loaded;
			}

			if (args.RequestingAssembly == null || args.RequestingAssembly.IsDynamic || string.IsNullOrEmpty(args.RequestingAssembly.Location))
			{
				return null;
			}

			var path = Path.Combine(Path.GetDirectoryName(args.RequestingAssembly.Location), name + ".dll");
			return File.Exists(path) ? System.Reflection.Assembly.LoadFrom(path) : null;
		}
	}
}
