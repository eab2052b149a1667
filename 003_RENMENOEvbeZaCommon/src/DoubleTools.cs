using System;
using System.Globalization;

namespace RENMENO.EvbeZa.Common
{
    public static class DoubleTools
    {
        public static double ToDouble(object o)
        {
            // Null and database null both map to 0, so a missing value cannot be told apart from a
            // stored zero.
            return (o == null || o == DBNull.Value) ? 0d : Convert.ToDouble(o);
        }

        public static Double? ToNullableDouble(object o)
        {
            return (o == null || o == DBNull.Value) ? null : new double?(Convert.ToDouble(o));
        }

        public static double ParseDE(String str)
        {
            // Parses with German number format, where the comma is the decimal separator.
            return double.Parse(str, new CultureInfo("de"));
        }

        /// <summary>
        /// Useful for serializing doubles, as the system culture plays
        /// no role here.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ParseInvariant(String str)
        {
            // The invariant culture uses the dot as the decimal separator, whatever the machine
            // setting.
            return double.Parse(str, CultureInfo.InvariantCulture);
        }
    }
}
