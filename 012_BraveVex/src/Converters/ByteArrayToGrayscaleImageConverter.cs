/*
 * Turns a BitmapImage in Bgra32 format into a grayscale BitmapSource for one-way binding. Any
 * other value, or a bitmap in another pixel format, is returned unchanged. Each pixel's blue,
 * green and red bytes are averaged and written to all three channels, alpha is kept, and
 * converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BraveVex.Converters
{
	internal class ByteArrayToGrayscaleImageConverter : IValueConverter
	{
		#region IValueConverter Members
		public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
		{
			Object result = value;

			if (value is BitmapImage)
			{
				BitmapImage bitmap = (BitmapImage)value;
				if (bitmap.Format == PixelFormats.Bgra32)
				{
					byte[] pixels = new byte[bitmap.PixelHeight * bitmap.PixelWidth * 4];
					byte[] processedPixels = new byte[pixels.Length];
					bitmap.CopyPixels(pixels, bitmap.PixelWidth * 4, 0);

					for (int i = 3; i < pixels.Length; i += 4)
					{
						// Integer average, e.g. B=10, G=20, R=31 sums to 61 and gives 20; the zero
						// check only skips dividing zero.
						int grayscaleValue = pixels[i - 3] + pixels[i - 2] + pixels[i - 1];
						if (grayscaleValue != 0)
							grayscaleValue = grayscaleValue / 3;
						processedPixels[i] = pixels[i];
						processedPixels[i - 3] = (byte)grayscaleValue; processedPixels[i - 2] = (byte)grayscaleValue; processedPixels[i - 1] = (byte)grayscaleValue;
					}

					// The result is always made at 96 DPI, whatever the source bitmap's DPI was.
					result = BitmapSource.Create(bitmap.PixelWidth, bitmap.PixelHeight,
						96, 96, PixelFormats.Bgra32, null, processedPixels,
						bitmap.PixelWidth * 4);

				}

			}
			return result;
		}

		public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
