/*
 * Small helpers: bulk adds to observable collections, object-to-int conversion, typed
 * array-to-list copies and enum translation through the shared translation manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RENMENO.EvbeZa.Internationalization;

namespace BraveVex
{
    /// <summary>
    /// Small extensions the program's view models and converters use.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Adds items one at a time, so a bound collection raises one change notification per item.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        public static int ToInt32(this object value)
        {
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Cast throws if an element is not a T; useful for turning an Enum.GetValues result into a
        /// typed list.
        /// </summary>
        public static List<T> ToList<T>(this Array array)
        {
            return array.Cast<T>().ToList();
        }

        public static string TranslateObject(this Enum value)
        {
            return TranslationManager.Instance.TranslateObject(value);
        }
    }
}
