/*
 * A user control that sets an angle by mouse drag, rotates a generator graphic to match, and
 * exposes the value as the Degree dependency property. Mouse down captures the mouse. Each move
 * computes the pointer's direction from a fixed point, clamps it to 0–90 degrees, applies it to
 * the rotation, writes Degree and raises Changed. Mouse up releases the capture. Because Degree
 * uses an explicit update trigger, its change callback pushes the value to a bound source itself.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace BraveVex.UserControls
{
    /// <summary>
    /// Interaction logic for GeneratorAngle.xaml
	/// </summary>
    public partial class GeneratorAngle : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Default 0.0. With the Explicit trigger, a two-way binding's source is updated only by
        /// the UpdateSource call in degreeChangedCallBack.
        /// </summary>
        public static readonly DependencyProperty DegreeProperty = DependencyProperty.Register("Degree", typeof(double), typeof(GeneratorAngle), 
            new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(degreeChangedCallBack))
                                            { DefaultUpdateSourceTrigger = UpdateSourceTrigger.Explicit });

        /// <summary>
        ///      Declares an event which occurs when the degree value
        /// has been changed with the mouse.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        ///      Declares a PropertyChanged event handler which occurs when a degree value
        /// has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///      Gets or sets the degree value. Identifies the <see cref="DegreeProperty"/> dependency
        /// property.
        /// </summary>
        public double Degree
        {
            get
            { return (double)GetValue(DegreeProperty); }
            // Rotation is updated on every set, so the graphic follows both mouse-driven and bound
            // values. PropertyChanged is raised even when the value is unchanged.
            set
            {
                GeneratorRotation.Angle = value;
                SetValue(DegreeProperty, value);

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Degree"));
                }
            }
        }


        /// <summary>
        /// Re-enters the Degree setter with the new value. SetValue with an equal value raises no
        /// further callback, so this does not loop. It then pushes the value to the binding source,
        /// if one exists.
        /// </summary>
        private static void degreeChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            GeneratorAngle angle = (GeneratorAngle)sender;
            angle.Degree = Convert.ToDouble(e.NewValue);

            BindingExpression be = BindingOperations.GetBindingExpression(angle, DegreeProperty);

            if (be != null)
                be.UpdateSource();
        }


        /// <summary>
        ///      Initializes a new instance of the <see cref="GeneratorAngle"/> class.
        /// </summary>
        public GeneratorAngle()
        {
            this.InitializeComponent();
            this.IsEnabled = true;
        }


        /// <summary>
        /// Capturing keeps move events arriving while the pointer leaves the control, until mouse
        /// up.
        /// </summary>
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.IsEnabled)
            {
                Mouse.Capture(this);
            }
        }


        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if ((this.IsEnabled) && (Mouse.Captured == this))
            {
                Point current = e.GetPosition(this);
                // A fixed point in control coordinates, independent of the pivot set in
                // GridMain_SizeChanged.
                Point center = new Point(159, 181); //Mouse rotation center

                // Atan of dy/dx yields −90..90 degrees; when dx is 0 the ratio is infinite and
                // Atan returns ±90.
                double signedTan = Math.Atan((current.Y - center.Y)
                                            / (current.X - center.X));

                double newRotationAngle;
                double newDegree;
                newRotationAngle = signedTan * 180.0 / Math.PI;
                // For pointers left of the center, adding 180 gives the full direction.
                // Subtracting 180 afterwards makes up-left pointers (screen Y grows downward) come
                // out between 0 and 90.
                if ((current.X - center.X) < 0.0)
                {
                    newRotationAngle += 180.0;
                }
                newRotationAngle -= 180.0;
                // Clamps to 0–90. Examples: dx = −10, dy = −10 gives 45 + 180 − 180 = 45, which is
                // kept. dx = 10, dy = 10 gives 45 − 180 = −135, so 0. dx = 10, dy = −10 gives
                // −225, so 90.
                if ((newRotationAngle < 0.0) && (newRotationAngle > -180.0))
                {
                    newRotationAngle = 0.0;
                }
                else if ((newRotationAngle > 90.0) || (newRotationAngle < -180.0))
                {
                    newRotationAngle = 90.0;
                }
                //rotate the genIcon
                GeneratorRotation.Angle = newRotationAngle;
                // Setting Degree also runs the dependency property callback, which updates the
                // binding source.
                newDegree = newRotationAngle;

                //Degree is bind to the actual value
                Degree = newDegree;


                // Raised only for mouse-driven changes, not when Degree is set by code or binding.
                if (Changed != null)
                {
                    Changed(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Releases capture, so further moves no longer change the angle.
        /// </summary>
        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.IsEnabled)
            {
                Mouse.Capture(null);
            }
        }

        /// <summary>
        /// Puts the rotation pivot at gGenerator's bottom-right corner in its own coordinates,
        /// refreshed whenever GridMain is resized.
        /// </summary>
        private void GridMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Point pos = gGenerator.TranslatePoint(new Point(), GridMain);

            pos.X += gGenerator.ActualWidth;
            pos.Y += gGenerator.ActualHeight;

            //Center position for the rotation angle
            GeneratorRotation.CenterX = gGenerator.ActualWidth;
            GeneratorRotation.CenterY = gGenerator.ActualHeight;
        }
    }
}
