/*
 * Turns a byte[] binding value into a BitmapImage decoded from a memory stream over those bytes;
 * null and every other value type give null, and converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.IO;
using System.Windows.Media.Imaging;

namespace BraveVex.Converters
{
    class ByteArrayToImageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                if (value is byte[])
                {
                    byte[] data = (byte[])value;

                    BitmapImage img = new BitmapImage();
                    // StreamSource must be set between BeginInit and EndInit; EndInit then loads
                    // the image from it.
                    img.BeginInit();
                    img.StreamSource = new MemoryStream(data);
                    img.EndInit();
                    return img;
                }

            }
            else
            {
                return null;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
