using System;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Media.Animation;

namespace BraveVex.Animations
{
    /// <summary>
    /// Enables Left and Right position animations on a canvas.
    /// </summary>
    public static class CanvasAnimation
    {
        #region DesiredLeft
        /// <summary>
        /// NaN as the default means no target, so an element without a set value is never animated.
        /// </summary>
        public static readonly DependencyProperty DesiredLeftProperty = DependencyProperty.RegisterAttached ( "DesiredLeft", typeof ( double ), typeof ( CanvasAnimation ), new PropertyMetadata ( Double.NaN, OnDesiredPropertyChanged ) );

        /// <summary>
        /// Gets the desired left.
        /// </summary>
        /// <param name="element">The element.</param>
        public static double GetDesiredLeft ( FrameworkElement element )
        {
            return (double) element.GetValue ( DesiredLeftProperty );
        }

        /// <summary>
        /// Sets the desired left.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        public static void SetDesiredLeft ( FrameworkElement element, double value )
        {
            element.SetValue ( DesiredLeftProperty, value );
        }
        #endregion

        #region DesiredRight
        public static readonly DependencyProperty DesiredRightProperty = DependencyProperty.RegisterAttached ( "DesiredRight", typeof ( double ), typeof ( CanvasAnimation ), new PropertyMetadata ( Double.NaN, OnDesiredPropertyChanged ) );

        /// <summary>
        /// Gets the desired right.
        /// </summary>
        /// <param name="element">The element.</param>
        public static double GetDesiredRight ( FrameworkElement element )
        {
            return (double) element.GetValue ( DesiredRightProperty );
        }

        /// <summary>
        /// Sets the desired right.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">The value.</param>
        public static void SetDesiredRight ( FrameworkElement element, double value )
        {
            element.SetValue ( DesiredRightProperty, value );
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Each new value starts an animation from the current Canvas position to the new target,
        /// replacing any animation already running on that property.
        /// </summary>
        private static void OnDesiredPropertyChanged ( DependencyObject sender, DependencyPropertyChangedEventArgs e )
        {
            FrameworkElement element = (FrameworkElement) sender;

            //check which property was changed, in order to start the animation accordingly
            if ( e.Property == CanvasAnimation.DesiredLeftProperty )
            {
                StartAnimation ( element, Canvas.LeftProperty, ( x ) => CanvasAnimation.GetDesiredLeft ( x ) );
            }
            else if ( e.Property == CanvasAnimation.DesiredRightProperty )
            {
                StartAnimation ( element, Canvas.RightProperty, ( x ) => CanvasAnimation.GetDesiredRight ( x ) );
            }
        }
        #endregion

        #region Animation
        private static void StartAnimation ( FrameworkElement element, DependencyProperty property, Func<FrameworkElement, double> propertyAccessor )
        {
            //ensure we have a value to animate to
            if ( Double.IsNaN ( propertyAccessor ( element ) ) )
            {
                // Setting the property back to NaN leaves the current position and any running
                // animation as they are.
                return;
            }

            //start the animation
            DoubleAnimation animation = new DoubleAnimation ( propertyAccessor ( element ), TimeSpan.Parse ( "0:0:0.85" ) );
            animation.DecelerationRatio = 0.8;

            // The animation keeps holding Canvas.Left or Canvas.Right at the target afterwards, so
            // setting that property directly has no visible effect.
            element.BeginAnimation ( property, animation );
        }
        #endregion
    }
}
