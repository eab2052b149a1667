/*
 * Turns a bound number into a bool that is true when the number is below the threshold given as
 * the converter parameter.
 */
namespace BraveVex.Converters
{
    using System;
    using System.Windows.Data;
    using RENMENO.EvbeZa.Common;

    public class DoubleIsLessThanConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Both value and parameter must be non-null, since each goes through ToString and then
        /// DoubleTools.ParseInvariant, and the culture argument is ignored. For value 3.5 and
        /// parameter "5" the result is true, and for equal values it is false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double number = DoubleTools.ParseInvariant(parameter.ToString());
            double currentValue = DoubleTools.ParseInvariant(value.ToString());

            return currentValue < number;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
