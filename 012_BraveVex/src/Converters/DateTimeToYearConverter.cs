/*
 * Turns a DateTime into its year number for binding and, going back, builds the text 01.01.year
 * from any value convertible to an integer and hands it to DateTimeTools.ParseDE.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using RENMENO.EvbeZa.Common;

namespace BraveVex.Converters
{
    public class DateTimeToYearConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxes directly, so a null or non-DateTime value throws instead of returning a
            // fallback.
            return ((DateTime)value).Year;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var year = value.ToInt32();
            return DateTimeTools.ParseDE("01.01." + year);
        }

        #endregion
    }
}
