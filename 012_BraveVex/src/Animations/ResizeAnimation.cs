/*
 * Sizes a FrameworkElement toward target widths and heights given as attached properties,
 * animating only in the allowed directions. A change to DesiredWidth or DesiredHeight is compared
 * with the element's current ActualWidth or ActualHeight. If the change grows or shrinks the
 * element in a direction the Direction flags allow, Width or Height is animated over Duration.
 * Otherwise the same animation is started with zero duration, so the target is applied at once.
 * Direction and Duration are read only when a desired value changes, so set them before the
 * desired values they should affect.
 */
namespace BraveVex.Animations
{
    using System;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Media.Animation;
    using RENMENO.EvbeZa.Common;

    public static class ResizeAnimation
    {
        /// <summary>
        /// NaN is the default and means there is no target, so StartAnimation ignores it.
        /// </summary>
        public static readonly DependencyProperty DesiredWidthProperty = DependencyProperty.RegisterAttached("DesiredWidth", typeof(double), typeof(ResizeAnimation), new PropertyMetadata(double.NaN, OnDesiredPropertyChanged));
        public static readonly DependencyProperty DesiredHeightProperty = DependencyProperty.RegisterAttached("DesiredHeight", typeof(double), typeof(ResizeAnimation), new PropertyMetadata(double.NaN, OnDesiredPropertyChanged));
        /// <summary>
        /// Both is the default, so every resize is animated unless the flags are narrowed.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.RegisterAttached("Direction", typeof(AnimationDirection), typeof(ResizeAnimation), new PropertyMetadata(AnimationDirection.Both));
        /// <summary>
        /// This default is half a second.
        /// </summary>
        public static readonly DependencyProperty DurationProperty = DependencyProperty.RegisterAttached("Duration", typeof(Duration), typeof(ResizeAnimation), new PropertyMetadata(new Duration(TimeSpan.Parse("0:0:0.5"))));

        /// <summary>
        /// Both is Grow | Shrink (1 | 2 = 3), so checking for either flag works on Both.
        /// </summary>
        [Flags]
        public enum AnimationDirection
        {
            Grow = 1,
            Shrink = 2,
            Both = 3,
        }

        public static double GetDesiredWidth(FrameworkElement element)
        {
            return (double)element.GetValue(DesiredWidthProperty);
        }

        public static void SetDesiredWidth(FrameworkElement element, double value)
        {
            element.SetValue(DesiredWidthProperty, value);
        }

        public static double GetDesiredHeight(FrameworkElement element)
        {
            return (double)element.GetValue(DesiredHeightProperty);
        }

        public static void SetDesiredHeight(FrameworkElement element, double value)
        {
            element.SetValue(DesiredHeightProperty, value);
        }

        public static AnimationDirection GetDirection(FrameworkElement element)
        {
            return (AnimationDirection)element.GetValue(DirectionProperty);
        }

        public static void SetDirection(FrameworkElement element, AnimationDirection value)
        {
            element.SetValue(DirectionProperty, value);
        }

        public static Duration GetDuration(FrameworkElement element)
        {
            return (Duration)element.GetValue(DurationProperty);
        }

        public static void SetDuration(FrameworkElement element, Duration value)
        {
            element.SetValue(DurationProperty, value);
        }

        /// <summary>
        /// Picks the animated or the immediate path for the property that changed; the other
        /// desired value is left alone.
        /// </summary>
        private static void OnDesiredPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            if (e.Property == DesiredWidthProperty)
            {
                if (AnimationDirectionIsMatched(element, (double)e.NewValue, x => x.ActualWidth))
                {
                    StartAnimation(element, FrameworkElement.WidthProperty, x => GetDesiredWidth(x));
                }
                else
                {
                    // Zero duration still goes through BeginAnimation, so the target replaces any
                    // running animation on Width instead of being hidden behind it.
                    StartAnimation(element, FrameworkElement.WidthProperty, x => GetDesiredWidth(x), TimeSpan.FromSeconds(0));
                }
            }
            else if (e.Property == DesiredHeightProperty)
            {
                if (AnimationDirectionIsMatched(element, (double)e.NewValue, x => x.ActualHeight))
                {
                    StartAnimation(element, FrameworkElement.HeightProperty, x => GetDesiredHeight(x));
                }
                else
                {
                    StartAnimation(element, FrameworkElement.HeightProperty, x => GetDesiredHeight(x), TimeSpan.FromSeconds(0));
                }
            }
        }

        /// <summary>
        /// Equal values pass neither comparison, so a target equal to the current actual size takes
        /// the immediate path. Example: ActualWidth 100, Direction Grow, target 150 animates;
        /// target 80 is applied at once.
        /// </summary>
        private static bool AnimationDirectionIsMatched(FrameworkElement element, double desiredValue, Func<FrameworkElement, double> getOldValue)
        {
            // A NaN target fails both comparisons, and the immediate path then returns on NaN.
            return (desiredValue > getOldValue(element) && GetDirection(element).Contains(AnimationDirection.Grow))
                    || (desiredValue < getOldValue(element) && GetDirection(element).Contains(AnimationDirection.Shrink));
        }

        /// <summary>
        /// Uses the element's attached Duration for the animated path.
        /// </summary>
        private static void StartAnimation(FrameworkElement element, DependencyProperty property, Func<FrameworkElement, double> getDesiredValue)
        {
            StartAnimation(element, property, getDesiredValue, GetDuration(element));
        }

        /// <summary>
        /// Shared by both paths; only the duration differs between them.
        /// </summary>
        private static void StartAnimation(FrameworkElement element, DependencyProperty property, Func<FrameworkElement, double> getDesiredValue, Duration duration)
        {
            try
            {
                double desiredValue = getDesiredValue(element);
                if (double.IsNaN(desiredValue))
                {
                    return;
                }

                // No From is set, so the animation starts from the property's current value,
                // including a value still held by an earlier animation.
                var animation = new DoubleAnimation
                {
                    To = getDesiredValue(element),
                    Duration = duration,
                    AccelerationRatio = 0.5,
                    DecelerationRatio = 0.5,
                };

                // An animation with the default HoldEnd fill keeps the target after it ends, and
                // that held value takes precedence over a later local Width or Height.
                element.BeginAnimation(property, animation);
            }
            catch (Exception)
            {
                // Im allgemeinen wenig Gutes.
                // Für den speziellen Fall, dass die Animation ausgeführt wurde um das Visibility Property zu setzen,
                // aber vorher das Kontrol schon wieder unsichtbar gemacht wurde, muss diese Exception abgefangen werden.
            }
        }
    }
}
