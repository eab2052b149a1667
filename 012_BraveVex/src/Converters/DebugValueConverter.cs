using System;
using System.Windows.Data;

namespace BraveVex.Converters
{
    /// <summary>
    /// A converter useful for bindings breakpoints.
    /// </summary>
    public class DebugValueConverter : IValueConverter
    {
        /// <summary>
        /// No changes are made to the binding;
        /// this method is used to set a break point.
        /// </summary>
        /// <param name="value">Binding value.</param>
        /// <param name="targetType">N/U.</param>
        /// <param name="parameter">N/U.</param>
        /// <param name="culture">N/U.</param>
        /// <returns>The <paramref name="value"/> unchanged.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Kept as a separate local so a breakpoint can inspect the value before it is
            // returned.
            var result = value;
            return result;
        }

        /// <summary>
        /// No changes are made to the binding;
        /// this method is used to set a break point.
        /// </summary>
        /// <param name="value">Binding value.</param>
        /// <param name="targetType">N/U.</param>
        /// <param name="parameter">N/U.</param>
        /// <param name="culture">N/U.</param>
        /// <returns>The <paramref name="value"/> unchanged.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Separate local for the same breakpoint purpose as in Convert.
            var result = value;
            return result;
        }
    }
}
