/*
 * Lists the paths of every configuration section below a starting node. It walks the tree
 * depth-first with an explicit stack instead of recursion, and it can make the paths relative to
 * the start.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;

namespace TORLANOR.ThermaDataStudio.Standard
{
    public static class ConfigurationExtensions
    {
        public static IEnumerable<string> AsEnumerableKeys(this IConfiguration configuration,
            bool makePathsRelative = false)
        {
            var stack = new Stack<IConfiguration>();
            stack.Push(configuration);
            var asSection = configuration as IConfigurationSection;
            // Relative mode strips the start path plus its colon, so with start "A:B" the path
            // "A:B:C" yields "C".
            var prefixLength = makePathsRelative && asSection != null ? asSection.Path.Length + 1 : 0;
            while (stack.Count > 0)
            {
                var config = stack.Pop();
                if (config is IConfigurationSection section)
                {
                    // In relative mode the start section is skipped because its relative path
                    // would be empty.
                    if (!makePathsRelative || config != configuration)
                    {
                        yield return section.Path.Substring(prefixLength);
                    }
                }

                foreach (var child in config.GetChildren())
                {
                    stack.Push(child);
                }
            }
        }
    }
}
