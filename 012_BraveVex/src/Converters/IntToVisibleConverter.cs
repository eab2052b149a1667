/*
 * Shows an element only when a bound int or bool equals the integer passed as converter parameter,
 * otherwise collapses it; converting back is not supported.
 */
namespace BraveVex.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class IntToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int paramValue = 0;

            if (value == null || parameter == null || (!(value is int || value is bool) || !int.TryParse(parameter.ToString(), out paramValue)))
            {
                return Visibility.Collapsed;
            }

            // A bool counts as 1 or 0, so true with parameter "1" gives Visible.
            return System.Convert.ToInt32(value) == paramValue ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
