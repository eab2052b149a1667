/*
 * Mirror of NotNullToVisibleConverter's default: null gives Visible so placeholders can show while
 * data is missing, any other value gives Collapsed, and converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BraveVex.Converters
{
    public class NullToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
