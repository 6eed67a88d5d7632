/*
 * Makes a JSON configuration writable. Set stores the value as the base provider does, then
 * rebuilds a JSON tree from every flattened key in Data and writes the tree back through the
 * source's file provider. ConvertToObject turns colon-separated keys into nested objects and
 * arrays, one segment per call. The write lock keeps concurrent Set calls from interleaving their
 * rebuilds and writes.
 */
using Microsoft.Extensions.Configuration.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using TORLANOR.ThermaDataStudio.Extension;
using Microsoft.Extensions.FileProviders;

namespace ConfigTest.Config
{
    public class WritableJsonConfigurationProvider : JsonConfigurationProvider
    {
        /// <summary>
        /// Taken only in Set, where it serialises the rebuild and the write.
        /// </summary>
        private readonly ReaderWriterLockSlim lockSlim = new ReaderWriterLockSlim();

        public WritableJsonConfigurationProvider(JsonConfigurationSource source) : base(source)
        {
        }

        public override void Set(string key, string value)
        {
            lockSlim.EnterWriteLock();
            try
            {
                base.Set(key, value);
                var jsonObj = new JObject();
                // Every value is emitted as a JSON string, so a number read from the file is
                // written back quoted after the first Set.
                foreach (var kv in base.Data)
                {
                    var v = kv.Value;
                    if (!kv.Key.Contains(":"))
                    {
                        jsonObj.Add(new JProperty(kv.Key, new JValue(v)));
                    }
                    else
                    {
                        var splitKey = kv.Key.Split(':');
                        ConvertToObject(splitKey, jsonObj, v);
                    }
                }
                // PhysicalFileProvider.Root ends with a directory separator, so a root of C:\cfg\
                // and a Path of app.json join into the full file path.
                var provider = this.Source.FileProvider as PhysicalFileProvider;
                if (provider != null)
                {
                    File.WriteAllText(
                        provider.Root + this.Source.Path,
                        jsonObj.ToString());
                }
                else
                {
                    // Without a physical provider, the text goes to an InMemoryFileProvider if
                    // there is one, and otherwise to Path relative to the working directory.
                    var inMemoryProvider = this.Source.FileProvider as InMemoryFileProvider;
                    if (inMemoryProvider != null)
                    {
                        inMemoryProvider.LoadNewContents(jsonObj.ToString(), false);
                    }
                    else
                    {
                        File.WriteAllText(
                            this.Source.Path,
                            jsonObj.ToString());
                    }
                }
            }
            finally
            {
                // Released in finally so that a failed serialisation or write does not leave the
                // lock held.
                lockSlim.ExitWriteLock();
            }
        }

        /// <summary>
        /// Places one flattened key into json. For example, A:B:C with value 1 creates object A,
        /// then object B, then sets C, which gives {"A":{"B":{"C":"1"}}}.
        /// </summary>
        private void ConvertToObject(string[] split, JObject json, string value)
        {
            if (split.Length == 1)
            {
                json.Add(new JProperty(split[0], new JValue(value)));
            }
            else
            {
                int num;
                // A numeric second part makes an array, so "L:0" and "L:1" append to array "L";
                // for plain values the index is ignored and only order matters, while objects
                // ("L:0:A") are placed at their index.
                if (int.TryParse(split[1], out num))
                {
                    JArray jar;
                    if (json.ContainsKey(split[0]))
                    {
                        // The existing property is cast to JArray, so it must have been created by
                        // an earlier indexed key.
                        jar = (JArray)json.GetValue(split[0]);
                    }
                    else
                    {
                        jar = new JArray();
                        json.Add(new JProperty(split[0], jar));
                    }

                    if (split.Length > 2)
                    {
                        // Pads the array with empty objects up to the index: L:2:A on an empty
                        // array adds three objects and sets A on the third.
                        while (jar.Count <= num)
                        {
                            jar.Add(new JObject());
                        }
                        var itemKey = new string[split.Length - 2];
                        Array.Copy(split, 2, itemKey, 0, itemKey.Length);
                        ConvertToObject(itemKey, (JObject)jar[num], value);
                    }
                    else
                    {
                        jar.Add(value);
                    }
                }
                else
                {
                    JObject jo;
                    if (json.ContainsKey(split[0]))
                    {
                        // Reused when an earlier key with the same first segment has already
                        // created it.
                        jo = (JObject) json.GetValue(split[0]);
                    }
                    else
                    {
                        jo = new JObject();
                        json.Add(new JProperty(split[0], jo));
                    }

                    var splitKey = new string[split.Length - 1];
                    Array.Copy(split, 1, splitKey, 0, splitKey.Length);
                    ConvertToObject(splitKey, jo, value);
                }
            }
        }
    }
}
