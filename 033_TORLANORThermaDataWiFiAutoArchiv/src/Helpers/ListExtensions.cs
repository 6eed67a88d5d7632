using System.Collections.Generic;

namespace TORLANOR.ThermaDataWiFi.AutoArchiving.Common.Helpers
{
    public static class ListExtensions
    {
        /// <summary>
        /// Adds the item unless the list already holds an equal one; returns whether it was added.
        /// </summary>
        public static bool TryAddIfNotAlreadyExists<T>(this IList<T> list, T item)
        {
            if (list.Contains(item))
                return false;
            list.Add(item);
            return true;
        }
    }
}
