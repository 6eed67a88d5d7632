/*
 * Builds the writable provider; EnsureDefaults first fills in the builder's file provider if the
 * source has none.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;

namespace ConfigTest.Config
{
    public class WritableJsonConfigurationSource : JsonConfigurationSource
    {
		public override IConfigurationProvider Build(IConfigurationBuilder builder)
		{
			base.EnsureDefaults(builder);
			return new WritableJsonConfigurationProvider(this);
		}
	}
}
