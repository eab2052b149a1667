/*
 * Multi-value converter that returns a brush coloured by comparing two integer bindings: black
 * when the first is below the second, green when they are equal, and red when it is above.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BraveVex.Converters
{
    public class CountToColorConverter : IMultiValueConverter
    {
        /* Methods */

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var brush = new SolidColorBrush();
            // With fewer than two values, or values that are not ints, the brush keeps its default
            // colour. For example, 3 and 5 give black, and 5 and 5 give green.
            if(values.Length > 1 && values[0] != null && values[1] != null && values[0] is int && values[1] is int)
            {
                if((int)values[0] < (int)values[1])
                {
                    brush.Color = Colors.Black;
                }else if ((int)values[0] == (int)values[1])
                {
                    brush.Color = Colors.Green;
                }
                else if ((int)values[0] > (int)values[1])
                {
                    brush.Color = Colors.Red;
                }
            }
            return brush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
