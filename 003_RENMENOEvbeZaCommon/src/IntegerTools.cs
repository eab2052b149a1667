using System.Globalization;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Helper methods for integer values.
    /// </summary>
    public static class IntegerTools
    {
        /// <summary>
        /// Parses an integer written without culture specific signs; throws FormatException otherwise.
        /// </summary>
        public static int ParseInvariant(string str)
        {
            return int.Parse(str, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
    }
}
