/*
 * Shows three dashes in place of a null binding value and passes every other value through
 * unchanged; one-way only.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace BraveVex.Converters
{
    public class NullToThreeStrokesConverter : IValueConverter
    {
        public object  Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
 	        if (value == null)
            {
                return "---";
            }

            // Non-null values are returned as they are, not formatted.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
 	        throw new NotImplementedException();
        }
    }
}
