/*
 * Reads null and DBNull.Value as false; any other value goes through Convert.ToBoolean.
 */
using System;

namespace RENMENO.EvbeZa.Common
{
    public static class BoolTools
    {
        public static bool ToBool(object o)
        {
            return o != null && o != DBNull.Value && Convert.ToBoolean(o);
        }
    }
}
