/*
 * Small sequence helpers: eager loops that run an action on each item and hand the source back for
 * chaining, and lazy integer ranges with an excluded upper end.
 */
using System;
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Common
{
    public static class SequenceExtensions
    {
        public static IEnumerable<T> Iter<T>(this IEnumerable<T> anEnumerable, Action<T> action)
        {
            foreach (var item in anEnumerable)
            {
                action(item);
            }

            // Returns the original sequence, not a buffered copy, so a later consumer enumerates
            // the source again.
            return anEnumerable;
        }

        public static IEnumerable<T> Iteri<T>(this IEnumerable<T> anEnumerable, Action<T,int> action)
        {
            int i = 0;
            foreach (var item in anEnumerable)
            {
                action(item, i++);
            }

            return anEnumerable;
        }

        /// <summary>
        /// Range(2, 5) yields 2, 3, 4; when start is at or above excludedEnd, the sequence is
        /// empty.
        /// </summary>
        public static IEnumerable<int> Range(int start, int excludedEnd)
        {
            for (int i = start; i < excludedEnd; i++)
            {
                yield return i;
            }
        }

        public static IEnumerable<int> Range(int excludedEnd)
        {
            for (int i = 0; i < excludedEnd; i++)
            {
                yield return i;
            }
        }
    }
}
