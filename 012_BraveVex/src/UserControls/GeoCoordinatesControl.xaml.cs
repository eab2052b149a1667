/*
 * Edits a signed number as a non-negative magnitude plus a direction. Value is the signed number,
 * DecimalDegrees its magnitude and Direction its sign (-1 or 1); the property-changed callbacks
 * keep the three in step, so setting one updates the others. The two display-name properties only
 * relabel the entries held in Directions. Bindings on all five properties push to their source on
 * every change rather than waiting for focus loss.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RENMENO.EvbeZa.Common;

namespace BraveVex.UserControls
{
    /// <summary>
    /// Interaction logic for GeoCoordinatesControl.xaml
    /// </summary>
    public partial class GeoCoordinatesControl : UserControl
    {

        /// <summary>
        /// Sign part of Value, -1 or 1, defaulting to 1; a change negates Value through
        /// directionChangedCallBack.
        /// </summary>
        private static readonly DependencyProperty DirectionProperty = DependencyProperty.Register(
            "Direction", typeof(int), typeof(GeoCoordinatesControl), new FrameworkPropertyMetadata(1, directionChangedCallBack)
            { DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        /// <summary>
        /// Magnitude part of Value; a change rebuilds Value as this magnitude times Direction.
        /// </summary>
        private static readonly DependencyProperty DecimalDegreesProperty = DependencyProperty.Register(
            "DecimalDegrees", typeof(double), typeof(GeoCoordinatesControl), new FrameworkPropertyMetadata(0.0, decimalDegreesChangedCallBack)
            { DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });


        /// <summary>
        /// Signed value for callers; each change is split into DecimalDegrees and Direction by
        /// valueChangedCallBack.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(GeoCoordinatesControl), new FrameworkPropertyMetadata(0.0, valueChangedCallBack)
            { DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        /// <summary>
        /// Label for the negative direction; it replaces the text stored under key -1 in
        /// Directions.
        /// </summary>
        public static readonly DependencyProperty NegativeDisplayNameProperty = DependencyProperty.Register(
            "NegativeDisplayName", typeof(string), typeof(GeoCoordinatesControl), new FrameworkPropertyMetadata("", NegativeDisplayNameChangedCallBack)
            { DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        /// <summary>
        /// Label for the positive direction, stored under key 1 in Directions.
        /// </summary>
        public static readonly DependencyProperty PositiveDisplayNameProperty = DependencyProperty.Register(
            "PositiveDisplayName", typeof(string), typeof(GeoCoordinatesControl), new FrameworkPropertyMetadata("", PositiveDisplayNameChangedCallBack)
            { DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });


        /// <summary>
        /// Maps each sign to its label and is the combo box's items source, so its keys must stay
        /// -1 and 1.
        /// </summary>
        public Dictionary<int, string> Directions { get; set; }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private double DecimalDegrees
        {
            get { return (double)GetValue(DecimalDegreesProperty); }
            set { SetValue(DecimalDegreesProperty, value); }
        }

        private int Direction
        {
            get { return (int)GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        public string NegativeDisplayName
        {
            get { return (string)GetValue(NegativeDisplayNameProperty); }
            set { SetValue(NegativeDisplayNameProperty, value); }
        }

        public string PositiveDisplayName
        {
            get { return (string)GetValue(PositiveDisplayNameProperty); }
            set { SetValue(PositiveDisplayNameProperty, value); }
        }



        public GeoCoordinatesControl()
        {
            InitializeComponent();
            
            // Both keys are created here with empty labels; the display-name callbacks later
            // replace the text by indexer.
            Directions = new Dictionary<int, string>();
            Directions.Add(-1, "");
            Directions.Add(1, "");

            ComboBoxDirection.ItemsSource = Directions;
        }

        #region Callback Functions
        private static void PositiveDisplayNameChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            GeoCoordinatesControl instance = (GeoCoordinatesControl)sender;

            instance.Directions[1] = e.NewValue.ToString();
        }

        private static void NegativeDisplayNameChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            GeoCoordinatesControl instance = (GeoCoordinatesControl)sender;

            instance.Directions[-1] = e.NewValue.ToString();
        }

        /// <summary>
        /// Splits the new signed value: the magnitude goes to DecimalDegrees and the sign to
        /// Direction, with zero counted as positive. For example -12.5 gives DecimalDegrees 12.5
        /// and Direction -1, while 0 gives 0 and 1.
        /// </summary>
        private static void valueChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            GeoCoordinatesControl instance = (GeoCoordinatesControl)sender;

            double value = DoubleTools.ToDouble(e.NewValue);

            if( value < 0)
            {
                instance.DecimalDegrees = value * -1.0;
            }
            else
            {
                instance.DecimalDegrees = value;
            }

            if (value < 0)
            {
                instance.Direction = -1;

            }
            else
            {
                instance.Direction = 1;

            }
        }

        /// <summary>
        /// Rebuilds Value from the new magnitude and the current Direction; with Direction -1, a
        /// magnitude of 30 sets Value to -30.
        /// </summary>
        private static void decimalDegreesChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            GeoCoordinatesControl instance = (GeoCoordinatesControl)sender;

            double value = DoubleTools.ToDouble(e.NewValue);

            instance.Value = value * instance.Direction;
        }

        /// <summary>
        /// Negates the current Value on every Direction change, so 30 becomes -30 when Direction
        /// goes from 1 to -1.
        /// </summary>
        private static void directionChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            GeoCoordinatesControl instance = (GeoCoordinatesControl)sender;

            instance.Value = instance.Value * -1.0;
        }
        #endregion
    }
}
