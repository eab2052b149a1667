namespace BraveVex.Converters
{
  using System;
  using System.Globalization;
  using System.IO;
  using System.Windows.Data;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;

  /// <summary>
  /// Converts a bytearray with each 4 bytes: for each channel one byte (BGRA).
  /// </summary>
  class ByteArrayToBlueishImageConverter : IValueConverter
  {
    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value produced by the binding source.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>BlueishImage or notchanged value.</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Anything that is not a byte array, including null, is passed through unchanged by the
      // return at the end.
      if (value is byte[]) 
      {
        // Erstellen eines Source-Streams aus den als byte[] übergebenen Bild-Daten
        byte[] input = (byte[])value;
        BitmapImage bmpimgsrc = new BitmapImage();
        bmpimgsrc.BeginInit();
        // The bytes must be an encoded image (for example PNG); the decoder throws during EndInit
        // if they are not.
        bmpimgsrc.StreamSource = new MemoryStream(input);
        bmpimgsrc.EndInit();

        // Only 32-bit BGRA images are tinted; other pixel formats return the original byte array
        // unchanged.
        if (bmpimgsrc.Format == PixelFormats.Bgra32)
        {
          // Four bytes per pixel, so the buffer size and the stride are both computed as width
          // times 4.
          byte[] imagepixels = new byte[bmpimgsrc.PixelHeight * bmpimgsrc.PixelWidth * 4];
          byte[] outputpixels = new byte[imagepixels.Length];
          bmpimgsrc.CopyPixels(imagepixels, bmpimgsrc.PixelWidth * 4, 0);

          // The index steps through the alpha byte of each pixel, with i-3, i-2 and i-1 addressing
          // blue, green and red.
          for (int i = 3; i < imagepixels.Length; i += 4)
          {
            // Integer division gives the grey value; for example B=30, G=60, R=90 gives an average
            // of 60.
            var average = (imagepixels[i - 3] + imagepixels[i - 2] + imagepixels[i - 1]) / 3;

            // Alpha is copied so transparent areas stay transparent.
            outputpixels[i] = imagepixels[i];
            // Blue is forced to full; with the example above, green and red both become 60/2+40 =
            // 70, giving a bluish grey.
            outputpixels[i - 3] = 255;
            outputpixels[i - 2] = (byte)Math.Min(average / 2 + 40, 255);
            outputpixels[i - 1] = (byte)Math.Min(average / 2 + 40, 255);
          }

          // The result is always created at 96 DPI, whatever the source image declared.
          return BitmapSource.Create(bmpimgsrc.PixelWidth, bmpimgsrc.PixelHeight, 96.0, 96.0, PixelFormats.Bgra32, null, outputpixels, bmpimgsrc.PixelWidth * 4);
        }
      }

      return value;
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <param name="value">Not applicable.</param>
    /// <param name="targetType">Not applicable.</param>
    /// <param name="parameter">Not applicable.</param>
    /// <param name="culture">Not applicable.</param>
    /// <returns>Not applicable.</returns>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // This converter works one way only, so two-way bindings through it must not be used.
      throw new NotSupportedException();
    }


  }
}
