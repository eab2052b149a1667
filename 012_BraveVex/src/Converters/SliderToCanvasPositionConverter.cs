/*
 * Maps a slider value to a horizontal position on a canvas by scaling its fraction of the slider
 * range to the canvas width. The values are read in the order minimum, maximum, current value,
 * canvas width.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;

namespace BraveVex.Converters
{
    public class SliderToCanvasPositionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a double gives 0.0. An equal minimum and maximum also gives 0
            // rather than a division by zero.
            if (values.All(x => x is double))
            {
                var minimum = (double)values[0];
                var maximum = (double)values[1];
                var currentValue = (double)values[2];
                var canvasWidth = (double)values[3];

                var upperLimit = maximum - minimum;
                var currentValueWithOffset = currentValue - minimum;

                var currentPercentage = 0.0;
                if (upperLimit != 0.0)
                {
                    currentPercentage = currentValueWithOffset / upperLimit;
                }

                // For example, minimum 10, maximum 110, value 60 and width 200 give 50 / 100 =
                // 0.5, so the position is 100.
                var controlPosition = canvasWidth * currentPercentage;

                return controlPosition;
            }
            return 0.0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
