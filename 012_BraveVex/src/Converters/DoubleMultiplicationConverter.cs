/*
 * Scales a bound double by a factor given as a string converter parameter, read with
 * DoubleTools.ParseInvariant, for one-way bindings only.
 */
using System;
using System.Windows.Data;
using RENMENO.EvbeZa.Common;
using System.Globalization;

namespace BraveVex.Converters
{
    public class DoubleMultiplicationConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (double)value * DoubleTools.ParseInvariant((string)parameter);
        }

        /// <summary>
        /// Returns null, so there is no value to write back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
