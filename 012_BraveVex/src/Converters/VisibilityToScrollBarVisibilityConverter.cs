/*
 * Maps a WPF Visibility onto a ScrollBarVisibility for one-way bindings, so only a Visible input
 * gives a visible scroll bar, and refuses conversion in the other direction.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.Converters
{
    public class VisibilityToScrollBarVisibilityConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var visibility = (Visibility)value;
            if (visibility == Visibility.Visible) return ScrollBarVisibility.Visible;
            // Hidden and Collapsed both end here, so the scroll bar is disabled rather than
            // hidden.
            return ScrollBarVisibility.Disabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any binding that pushes a value back through this converter fails with
            // NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion
    }
}
