using System;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Helper methods for strings.
    /// </summary>
    public static class StringTools
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Returns the name itself when no known name equals it, otherwise the name followed by the
        /// lowest number " (2)", " (3)", ... that gives a name not yet known.
        /// </summary>
        public static string NumberSequentially(string name, IEnumerable<string> knownNames)
        {
            var known = new HashSet<string>(knownNames.Where(x => x != null), StringComparer.CurrentCultureIgnoreCase);
            if (!known.Contains(name))
            {
                return name;
            }
            int number = 2;
            while (known.Contains(string.Format("{0} ({1})", name, number)))
            {
                number++;
            }
            return string.Format("{0} ({1})", name, number);
        }
    }
}
