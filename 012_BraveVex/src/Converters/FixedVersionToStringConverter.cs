/*
 * Formats a Version for one-way display as major, two-digit minor, build and a Revision value;
 * ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using RENMENO.EvbeZa.Contracts.Types;

namespace BraveVex.Converters
{
    public class FixedVersionToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return null;
            var version = ((Version)value);
            // The format #00 pads the minor part to two digits, so 3.5.1 shows as 3.05.1. The
            // revision is cast to Revision and written in that type's string form.
            return string.Format("{0}.{1:#00}.{2}.{3}", version.Major, version.Minor, version.Build,
                (Revision)version.Revision);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
