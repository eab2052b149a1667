using System;
using System.Windows;
using System.Windows.Data;

namespace BraveVex.Converters
{
	// Converts a string to a visibility. If the string is null or empty
	// the returned visibility will be Collapsed.
	public class StringToVisibleConverter : IValueConverter
	{
		#region IValueConverter api

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null is treated like an empty string, so a missing value collapses the element
			// rather than throwing.
			object obj = value ?? string.Empty;
			
			string s = obj.ToString();
			if (string.IsNullOrEmpty(s))
				return Visibility.Collapsed;

			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
		#endregion IValueConverter api
	}
}
