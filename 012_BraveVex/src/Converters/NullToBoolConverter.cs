/*
 * Maps null to the bool given as parameter (false if none) and non-null values to its negation.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace BraveVex.Converters
{
    public class NullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool result = false;
            if (parameter != null)
            {
                // The parameter must be a boxed bool; e.g. with true, null gives true and any
                // object gives false.
                result = (bool)parameter;
            }

            if (value == null)
            {
                return result;
            }

            return !result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
