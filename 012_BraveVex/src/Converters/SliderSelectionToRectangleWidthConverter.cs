/*
 * Turns a range slider's minimum, maximum, lower value, upper value and a parent width into the
 * pixel width of a rectangle spanning the selected range. The values must arrive as doubles in
 * that order, or the result is 0.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BraveVex.Converters
{
	public class SliderSelectionToRectangleWidthConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType,
			object parameter, CultureInfo culture)
		{
			if (values.All(x => x is double))
			{
				double sliderMinimum = (double)values[0];
				double sliderMaximum = (double)values[1];

				double sliderLowerValue = (double)values[2];
				double sliderUpperValue = (double)values[3];

				double parentWidth = (double)values[4];

				double sliderWidth = (sliderMaximum - sliderMinimum);
				double selectionWidth = (sliderUpperValue - sliderLowerValue);
				// The selection's share of the full range. For example, minimum 0, maximum 100,
				// lower 20 and upper 60 give 40 / 100 = 0.4, and a parent width of 200 then yields
				// 80.
				double selectionToWidth = selectionWidth / sliderWidth;

				double rectangleWidth = parentWidth * selectionToWidth;

				return rectangleWidth;
			}
			return 0.0d;
		}

		public object[] ConvertBack(object value, Type[] targetTypes,
			object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
