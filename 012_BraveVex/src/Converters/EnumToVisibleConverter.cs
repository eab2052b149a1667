/*
 * Maps an enum value to Visible when it equals the member named by the converter parameter, and to
 * Collapsed otherwise; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace BraveVex.Converters
{
    public class EnumToVisibleConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Enum)
            {
                Type enumTyp = value.GetType();
                // Parses the parameter as a member of the value's own enum type, case-sensitively:
                // value Color.Red with parameter "Red" gives Visible, while "red" makes Enum.Parse
                // throw.
                object valueFromParameter = Enum.Parse(enumTyp, parameter.ToString(), false);

                if (value.Equals(valueFromParameter))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else
            {
                // Null and non-enum values, such as a plain int, are collapsed.
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

    }
}
