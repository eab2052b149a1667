using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace BraveVex.Animations
{
    /// <summary>
    /// Provides methods to animate the visiblility property of a framework element.
    /// </summary>
    /// <remarks>
    ///      Typically you want to set the visibility to Collapsed after the hidding animation is finished because
    /// an invisible UIElement with width or height not zero is still reserve the space.
    ///  </remarks>
    public static class VisibilityAnimation
    {
        /// <summary>
        /// Holds the visibility an animation is heading to; null while no animation runs.
        /// </summary>
        private static readonly DependencyProperty TargetProperty;
        public static readonly DependencyProperty StyleProperty;
        public static readonly DependencyProperty DurationProperty;

        /// <summary>
        /// Gets the animation target value, must be <see cref="System.Windows.Visibility"/> data type.
        /// </summary>
        /// <param name="element">
        /// The framework element to load which is bound with this property.
        /// </param>
        /// <returns>
        /// A <see cref="Nullable (Of Visibility)"/> value of the animation target visibility of the framework element.
        /// If the animation has not been interrupted, it will be the same as <see cref="System.Windows.Visibility"/> property.
        /// </returns>
        private static Nullable<Visibility> GetTarget(FrameworkElement element)
        {
            return (Nullable<Visibility>)element.GetValue(TargetProperty);
        }

        /// <summary>
        /// Sets the animation target value.
        /// </summary>
        /// <param name="element">
        /// The framework element to save the value which is bound with this property.
        /// </param>
        /// <param name="value">
        /// A <see cref="Nullable (Of Visibility)"/> value for the target visibility of the framework element animation.
        /// </param>
        private static void SetTarget(FrameworkElement element, Nullable<Visibility> value)
        {
            element.SetValue(TargetProperty, value);
        }

        /// <summary>
        /// Gets the animation style.
        /// </summary>
        /// <param name="element">
        /// The framework element to save the value which is bound with this property.
        /// </param>
        /// <returns>
        /// A <see cref="AnimationStyle"/> value which definite the visibility animation style.
        /// </returns>
        public static AnimationStyle GetStyle(FrameworkElement element)
        {
            return (AnimationStyle)element.GetValue(StyleProperty);
        }

        /// <summary>
        /// Sets the animation style.
        /// </summary>
        /// <param name="element">
        /// The framework element to save the value which is bound with this property.
        /// </param>
        /// <param name="value">
        /// The value for the animation style of the framework element.  The animation style value must be <see cref="AnimationStyle"/>.
        /// </param>
        public static void SetStyle(FrameworkElement element, AnimationStyle value)
        {
            element.SetValue(StyleProperty, value);
        }

        /// <summary>
        /// Gets the duration of visibility animation.
        /// </summary>
        /// <param name="element">
        /// The framework element to save the value which is bound with this property.
        /// </param>
        /// <returns>
        /// A <see cref="System.Windows.Duration"/> value for the animation duration.
        /// </returns>
        /// <remarks>
        /// The default value of duration is 0:0:0.2
        /// </remarks>
        public static Duration GetDuration(FrameworkElement element)
        {
            return (Duration)element.GetValue(DurationProperty);
        }

        /// <summary>
        /// Sets the duration of visibility animation.
        /// </summary>
        /// <param name="element">
        /// The framework element to save the value which is bound with this property.
        /// </param>
        /// <param name="value">
        /// The value for the animation duration.  The animation duration value must be <see cref="System.Windows.Duration"/>.
        /// </param>
        public static void SetDuration(FrameworkElement element, Duration value)
        {
            element.SetValue(DurationProperty, value);
        }

        /// <summary>
        /// Defines the animation style of visibility animation.
        /// </summary>
        public enum AnimationStyle
        {
            None = 0,
            Fade = 1
        }

        static VisibilityAnimation()
        {
            // Target has no default metadata, so it reads null until an animation sets it.
            TargetProperty = DependencyProperty.RegisterAttached("Target", typeof(Nullable<Visibility>), typeof(VisibilityAnimation));
            StyleProperty = DependencyProperty.RegisterAttached("Style", typeof(AnimationStyle), typeof(VisibilityAnimation), new PropertyMetadata(AnimationStyle.None));
            // Default fade length is 0.2 seconds.
            DurationProperty = DependencyProperty.RegisterAttached("Duration", typeof(Duration), typeof(VisibilityAnimation), new PropertyMetadata(new Duration(TimeSpan.Parse("0:0:0.2"))));
            // Assign a dynamic coerce value callback to the visibility property. The coerce value callback will be call 
            // when the UIElement.Visibility property set or bind by an source. 
            UIElement.VisibilityProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(Visibility.Visible, null, new CoerceValueCallback(CoerceVisibility)));
        }

        /// <summary>
        /// Coerce value call back for visibility property.
        /// </summary>
        /// <param name="sender">
        /// The dependency object apply the coerce value call back changing.
        /// </param>
        /// <param name="value">
        /// The value of the UIElement.Visibility dependency property.
        /// </param>
        /// <returns>
        /// A new of visibility value of the framework element.
        /// The new value is Visible when an animation is started, because the element has to stay visible while the animation runs.
        /// </returns>
        private static object CoerceVisibility(DependencyObject sender, object value)
        {
            // Only FrameworkElement is registered in the override, so the cast holds.
            FrameworkElement element = (FrameworkElement)sender;
            Visibility target = (Visibility)value;
            // When the incoming value equals the stored target, the animation is already heading
            // there and no second one is started; this also lets the completion handler's own
            // assignment go through.
            if ((GetStyle(element) != AnimationStyle.None) && (GetTarget(element) != target))
            {
                StartAnimation(element, target);
                // The element is kept visible so the fade can be seen; the real value is applied
                // when the animation completes.
                return Visibility.Visible;
            }
            return target;
        }

        /// <summary>
        /// Start the framework element animation by setting visibility.
        /// </summary>
        /// <param name="element">
        /// The animation target framework element.
        /// </param>
        /// <param name="value">
        /// The visibility value.
        /// </param>
        private static void StartAnimation(FrameworkElement element, Visibility value)
        {
            // Get the animation style, 
            //      - currently only AnimationStyle.Fade is implemented.
            AnimationStyle style = (AnimationStyle)element.GetValue(StyleProperty);
            // Stays null for any style other than Fade, and then nothing is animated.
            AnimationTimeline timeLine = null;

            // Define the animation complete event handle.
            EventHandler completeHandle = delegate
            {
                // When the animation is finished, check the element property binding.
                // If the Visibility property is bound to a source, clear the binding the set the value again.
                if (BindingOperations.IsDataBound(element, UIElement.VisibilityProperty))
                {
                    Binding visibilityBinding = BindingOperations.GetBinding(element, UIElement.VisibilityProperty);
                    BindingOperations.SetBinding(element, UIElement.VisibilityProperty, visibilityBinding);
                }
                else
                {
                    // This assignment is coerced too; it passes only because Target still equals
                    // value at this point.
                    element.Visibility = value;
                }
                // Clear out the target value after the animation.
                SetTarget(element, null);
            };

            if (style == AnimationStyle.Fade)
            {
                // Target is set before BeginAnimation so a repeated coercion toward the same value
                // does not restart the fade.
                SetTarget(element, value);

                DoubleAnimation fadeAnimation = new DoubleAnimation();
                // Visible is enum value 0, so only Visible fades to opacity 1 and both Hidden and
                // Collapsed fade to 0.
                fadeAnimation.To = ((byte)value == 0) ? 1 : 0;
                fadeAnimation.Duration = GetDuration(element);
                fadeAnimation.Completed += completeHandle;
                timeLine = fadeAnimation;

                // Each call replaces any running opacity animation on the element.
                element.BeginAnimation(UIElement.OpacityProperty, timeLine);
            }
        }
    }
}
