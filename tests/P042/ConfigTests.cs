/*
 * A value set on a configuration built with the writable JSON source lands in its file at once.
 * That file then loads through the standard JSON provider. The test reads the raw JSON right after
 * the writes, with no save step in between.
 */
using System;
using System.IO;
using ConfigTest.Config;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TORLANOR.ThermaDataStudio.Tests.P042
{
    public class ConfigTests
    {
        [Fact]
        public void SetValuesAreWrittenToTheJsonFileAndReadBack()
        {
            var path = Path.Combine(Path.GetTempPath(), "P042Config" + Guid.NewGuid().ToString("N") + ".json");
            var configuration = new ConfigurationBuilder().AddWritableJsonFile(path, true).Build();

            configuration.SetValue("AddIns:Foo:Enabled", true);
            configuration["Units:Temperature"] = "Fahrenheit";
            configuration.SetValue("Recent", new object[] { "a.tdm", "b.tdm" });

            var json = JObject.Parse(File.ReadAllText(path));
            // The bool was written as its string form, so the JSON holds "True", not a JSON
            // boolean.
            Assert.Equal("True", (string)json["AddIns"]["Foo"]["Enabled"]);
            Assert.Equal(new[] { "a.tdm", "b.tdm" }, json["Recent"].ToObject<string[]>());
            var reread = new ConfigurationBuilder().AddJsonFile(path).Build();
            Assert.True(reread.GetValue<bool>("AddIns:Foo:Enabled"));
            Assert.Equal("Fahrenheit", reread["Units:Temperature"]);
            // The array is stored as a JSON array, which the standard provider exposes as indexed
            // keys; index 1 is the second item.
            Assert.Equal("b.tdm", reread["Recent:1"]);
        }
    }
}
