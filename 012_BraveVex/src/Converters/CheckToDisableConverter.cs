using System;
using System.Globalization;
using System.Windows.Data;

namespace BraveVex.Converters
{
    internal class CheckToDisableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding to anything other than a bool throws. The value is inverted,
            // and a null or non-bool value throws on the cast.
            if (targetType != typeof(bool))
            {
                throw new InvalidOperationException("The target must be a boolean");
            }

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
