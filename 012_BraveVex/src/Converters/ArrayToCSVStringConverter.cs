/*
 * Turns an array into one display string for binding. It drops null elements and joins the rest
 * with the separator passed as the converter parameter. The conversion runs one way only:
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using RENMENO.EvbeZa.Common;

namespace BraveVex.Converters
{
    public class ArrayToCSVStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var elements = ((Array)value) // Cast to enumerable ... then
                .ToList<object>() // ... to list ...
                .Where(x => x != null); // ... then get all non-null elements
            // Without a parameter the separator defaults to ", ", so an array of 1, null and 3
            // becomes "1, 3". A non-string parameter makes this cast throw.
            string separator = parameter == null ? ", " : (string)parameter;
            return string.Join(separator, elements.Select(x => x.ToString()));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
