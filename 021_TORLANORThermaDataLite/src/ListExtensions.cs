/*
 * Adds a value to a list only when the list's default equality check does not already find it
 * there.
 */
using TORLANOR.ThermaDataStudio.CommonInterfaces2;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORLANOR.ThermaDataLite
{
    public static class ListExtensions
    {
        public static void AddIfNotExist<T>(this List<T> p, T value)
        {
            if (!p.Contains(value))
            {
                p.Add(value);
            }
        }
    }
}
