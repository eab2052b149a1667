/*
 * Collapses an element when a bound int or bool equals the integer given as the converter
 * parameter, and shows it otherwise.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BraveVex.Converters
{
    public class IntToCollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int intValue = 0;
            // On any unusable input the element stays visible: a null value, a value that is
            // neither int nor bool, or a null or non-integer parameter.
            if (null == value || ((!(value is int)) && (!(value is bool))) || null == parameter || !int.TryParse(parameter.ToString(), out intValue))
            {
                return Visibility.Visible;
            }

            // A bool converts to 0 or 1, so true with parameter "1" collapses. The value 3 with
            // parameter "1" stays visible.
            return (System.Convert.ToInt32(value) == intValue) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
