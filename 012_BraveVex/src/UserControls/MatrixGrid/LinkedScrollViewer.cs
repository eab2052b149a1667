/*
 * A ScrollViewer that other code scrolls by setting two dependency properties instead of calling
 * methods, so one viewer's offset can be driven from another's. Each property's change callback
 * passes the new value straight to ScrollToHorizontalOffset or ScrollToVerticalOffset.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.UserControls.MatrixGrid
{
    public class LinkedScrollViewer : ScrollViewer
    {
        #region Dependency Properties

        public static DependencyProperty LinkedHorizontalOffsetProperty =
            DependencyProperty.Register("LinkedHorizontalOffset", typeof(double), typeof(LinkedScrollViewer), 
                                        new PropertyMetadata(OnHorizontalOffsetChanged));

        /// <summary>
        /// Set-only, so the value is only pushed in. The callback runs only when the stored value
        /// differs from the previous one, so setting the same offset again does not scroll.
        /// </summary>
        public double LinkedHorizontalOffset
        {
                        set { SetValue(LinkedHorizontalOffsetProperty, value); }
                     }

        private static void OnHorizontalOffsetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because LinkedScrollViewer is the registered owner of this property.
            var sw = (LinkedScrollViewer)sender;
            sw.ScrollToHorizontalOffset((double)e.NewValue);
        }

        public static DependencyProperty LinkedVerticalOffsetProperty =
            DependencyProperty.Register("LinkedVerticalOffset", typeof(double), typeof(LinkedScrollViewer), 
                                        new PropertyMetadata(OnVerticalOffsetChanged));

        public double LinkedVerticalOffset
        {
                        set { SetValue(LinkedVerticalOffsetProperty, value); }
                     }

        /// <summary>
        /// Works the same as the horizontal callback, on the vertical axis.
        /// </summary>
        private static void OnVerticalOffsetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var sw = (LinkedScrollViewer)sender;
            sw.ScrollToVerticalOffset((double)e.NewValue);
        }

        #endregion
    }
}
