/*
 * Converts between enum values and their integer values for WPF bindings, falling back to zero
 * whenever the input isn't an enum or an int.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BraveVex.Converters
{
    public class EnumToIntegerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Enum)
            {
                // Unboxing to int only works for enums whose underlying type is int; other
                // underlying types throw InvalidCastException.
                return (int)value;
            }

            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int && targetType.IsSubclassOf(typeof(Enum)))
            {
                return Enum.ToObject(targetType, (int) value);
            }

            // Gives the enum member with value 0, or a plain 0 if none is defined.
            return Enum.ToObject(targetType, 0);
        }
    }
}
