/*
 * Adds a value only when List.Contains, using default equality, finds no equal element.
 */
using System.Collections.Generic;

namespace TORLANOR.StainlessSteelPro
{
    public static class ListExtensions
    {
        public static void AddIfNotExist<T>(this List<T> p, T value)
        {
            if (!p.Contains(value)) p.Add(value);
        }
    }
}
