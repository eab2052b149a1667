namespace BraveVex.Converters
{
    using System;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;
    using System.Globalization;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Turns a System.Drawing Bitmap into a WPF BitmapSource so it can be bound to images.
    /// </summary>
    internal class BitmapToImageConverter : IValueConverter
    {
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a Bitmap, including null, yields null.
            var bitmap = value as Bitmap;
            if (bitmap != null)
            {
                // GetHbitmap creates a GDI bitmap handle that the converter must release itself.
                // CreateBitmapSourceFromHBitmap copies the pixels from that handle.
                var handle = bitmap.GetHbitmap();
                try
                {
                    var image = Imaging.CreateBitmapSourceFromHBitmap(
                        handle, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

                    return image;
                }
                finally
                {
                    DeleteObject(handle);
                }
            }

            return null;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
