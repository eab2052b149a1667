using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace BraveVex.Converters
{
    /// <summary>
    /// Converts a byte array into a BitmapSource and enhances it by the brightness seize argument or the default value 40.
    /// </summary>
    class ByteArrayToLightImageConverter : System.Windows.Data.IValueConverter
    {
        #region Implementation of IValueConverter

        /// <summary>
        /// Converts a byte array into a BitmapSource and enhances it by the brightness seize argument or the default value 40.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Default brightening of 40 per colour channel; a parameter that does not parse leaves
            // brightnessValue at 0 because TryParse resets it.
            int brightnessValue = 40;
            if (parameter != null)
            {
                int.TryParse(parameter.ToString(), out brightnessValue);
            }
            if (value is byte[])
            {
                byte[] bytes = (byte[])value;

                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.StreamSource = new MemoryStream(bytes);
                bitmap.EndInit();

                // Only Bgra32 images are brightened; any other pixel format falls through and the
                // original byte array is returned unchanged.
                if (bitmap.Format == System.Windows.Media.PixelFormats.Bgra32)
                {


                    // Four bytes per pixel in Bgra32, e.g. a 10x20 image needs 800 bytes.
                    byte[] pixels = new byte[bitmap.PixelHeight * bitmap.PixelWidth * 4]; //4 = Bgra32 in bytes
                    byte[] newPixels = new byte[pixels.Length];
                    bitmap.CopyPixels(pixels, bitmap.PixelWidth * 4, 0); //4 = Bgra32 in bytes

                    // Starts at the alpha byte of each pixel; the three preceding bytes are blue,
                    // green and red.
                    for (int i = 3; i < pixels.Length; i += 4)
                    {
                        newPixels[i] = pixels[i];
                        // Clamped at 255, e.g. a channel of 230 plus 40 yields 255 rather than
                        // wrapping to 14.
                        newPixels[i - 3] = (byte)Math.Min(pixels[i - 3] + brightnessValue, 255);
                        newPixels[i - 2] = (byte)Math.Min(pixels[i - 2] + brightnessValue, 255);
                        newPixels[i - 1] = (byte)Math.Min(pixels[i - 1] + brightnessValue, 255);
                    }

                    // Resolution is fixed at 96 dpi regardless of the source image's dpi.
                    return BitmapSource.Create(bitmap.PixelWidth, bitmap.PixelHeight, 96, 96, bitmap.Format, null, newPixels, bitmap.PixelWidth * 4); //4 = Bgra32 in bytes 
                }
            }
            // Non-byte-array input and non-Bgra32 images are passed through as they are.
            return value;
        }

        /// <summary>
        /// The reverse Convert method - not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
