/*
 * A WPF binding converter that negates a bool in both directions, so a bound true displays as
 * false and an edited false writes back true.
 */
using System;
using System.Windows.Data;

namespace BraveVex.Converters
{
    public class BoolInverterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A boxed bool unboxes to bool? here, while any other type yields null; the branches
            // below tell that apart from a real null.
            bool? boolValue = value as Nullable<bool>;
            if (boolValue != null && boolValue != null)
            {
                return !boolValue.Value;
            }
            else if (value == null)
            {
                return false;
            }
            else
            {
                throw new InvalidCastException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool? boolValue = value as Nullable<bool>;
            if (boolValue != null && boolValue != null)
            {
                return !boolValue.Value;
            }
            else if (value == null)
            {
                // Unlike Convert, which gives false for null, the reverse direction passes null on
                // to the source.
                return null;
            }
            else
            {
                throw new InvalidCastException();
            }
        }
    }
}
