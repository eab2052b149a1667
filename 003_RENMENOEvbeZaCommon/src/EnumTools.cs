using System;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Helper methods for flag enumerations and types.
    /// </summary>
    public static class EnumTools
    {
        /// <summary>
        /// True when every flag set in <paramref name="flag"/> is also set in <paramref name="value"/>.
        /// </summary>
        public static bool Contains<T>(this T value, T flag) where T : struct, Enum
        {
            long flags = Convert.ToInt64(flag);
            return (Convert.ToInt64(value) & flags) == flags;
        }

        /// <summary>
        /// True when the type is a class that implements or derives from T.
        /// </summary>
        public static bool IsImplementationOf<T>(this Type type)
        {
            return type.IsClass && typeof(T).IsAssignableFrom(type);
        }
    }
}
