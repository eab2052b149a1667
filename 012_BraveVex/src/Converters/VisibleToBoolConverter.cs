/*
 * Turns a Visibility into a bool that is true only for Visible, so Hidden and Collapsed both give
 * false; converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BraveVex.Converters
{
	public class VisibleToBoolConverter : IValueConverter
	{
		#region IValueConverter api

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is Visibility)
			{
				Visibility visibility = (Visibility)value;
				return visibility == Visibility.Visible;
			}

			// Null or any non-Visibility value throws InvalidCastException instead of returning a
			// default.
			throw new InvalidCastException();
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
		#endregion IValueConverter api
	}
}
