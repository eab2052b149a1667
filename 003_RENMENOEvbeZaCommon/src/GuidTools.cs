/*
 * Checks for the empty Guid; IsNullOrEmpty also counts a missing value as empty.
 */
using System;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Helper methods for Guid values.
    /// </summary>
    public static class GuidTools
    {
        public static bool IsEmpty(this Guid value)
        {
            return value == Guid.Empty;
        }

        public static bool IsNullOrEmpty(Guid? value)
        {
            return !value.HasValue || value.Value == Guid.Empty;
        }
    }
}
