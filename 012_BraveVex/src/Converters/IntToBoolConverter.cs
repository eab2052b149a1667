/*
 * Maps an integer binding to a bool by comparing the value with the converter parameter, as radio
 * buttons bound to one numeric choice need.
 */
using System;
using System.Windows.Data;

namespace BraveVex.Converters
{
#pragma warning disable 1591

    public class IntToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both value and parameter must be boxed ints, and a string parameter throws
            // InvalidCastException at this unboxing cast.
            int intValue = (int)value;
            int referenceValue = (int)parameter;

            return (intValue == referenceValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool returnValue = (bool)value;
            int intValue = (int)parameter;

            // Checking returns the parameter itself, so parameter 3 gives 3, while unchecking
            // writes 0.
            if (returnValue == true)
                return parameter;

            return 0;
        }
    }

#pragma warning restore 1591
}
