/*
 * Registers a JSON file source whose provider can write values back. The short overloads supply no
 * file provider and false for optional and reload, then forward to the full overload. The full
 * overload rejects a null builder or an empty path and passes a delegate that configures the
 * source. The delegate overload hands that delegate to builder.Add, which creates a
 * WritableJsonConfigurationSource, runs the delegate on it and adds the source.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;
using Microsoft.Extensions.FileProviders;
using System;
using System.Drawing.Printing;

namespace ConfigTest.Config
{
	public static class WritableJsonConfigurationExtensions
	{
		public static IConfigurationBuilder AddWritableJsonFile(this IConfigurationBuilder builder, string path)
		{
			return AddWritableJsonFile(builder, null, path, false, false);
		}

		public static IConfigurationBuilder AddWritableJsonFile(this IConfigurationBuilder builder, string path, bool optional)
		{
			return AddWritableJsonFile(builder, null, path, optional, false);
		}

		public static IConfigurationBuilder AddWritableJsonFile(this IConfigurationBuilder builder, string path, bool optional, bool reloadOnChange)
		{
			return AddWritableJsonFile(builder, null, path, optional, reloadOnChange);
		}

		public static IConfigurationBuilder AddWritableJsonFile(this IConfigurationBuilder builder, IFileProvider provider, string path, bool optional, bool reloadOnChange)
		{
			if (builder == null)
			{
				throw new ArgumentNullException("builder");
			}
			if (string.IsNullOrEmpty(path))
			{
				throw new ArgumentException("Invalid path ", "path");
			}
			return builder.AddWritableJsonFile(delegate (JsonConfigurationSource s)
			{
				s.FileProvider = provider;
				s.Path = path;
				s.Optional = optional;
				s.ReloadOnChange = reloadOnChange;
				// When no provider is set and the path is rooted, this creates a physical provider
				// for the path's nearest existing directory and leaves Path relative to it.
				s.ResolveFileProvider();
			});
		}

		public static IConfigurationBuilder AddWritableJsonFile(this IConfigurationBuilder builder, Action<JsonConfigurationSource> configureSource)
		{
			return builder.Add<WritableJsonConfigurationSource>(configureSource);
		}
	}
}
