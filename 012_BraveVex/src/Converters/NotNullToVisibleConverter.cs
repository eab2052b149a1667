/*
 * Shows an element only when the bound value is non-null; for null it returns Collapsed unless the
 * parameter names another Visibility.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BraveVex.Converters
{
    public class NotNullToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility nullVisibility = Visibility.Collapsed;

            if (parameter != null)
            {
                // The name is parsed case-sensitively, so the parameter "Hidden" gives
                // Visibility.Hidden for null values; an unknown name makes Enum.Parse throw.
                nullVisibility = (Visibility)Enum.Parse(typeof(Visibility), parameter.ToString());
            }

            if (value == null)
            {
                return nullVisibility;
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
