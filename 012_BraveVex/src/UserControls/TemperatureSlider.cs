/*
 * Slider that, when AutoAdjustmentEnabled is true, keeps its Value inside the selection range and
 * mirrors it into BindingValue, which binds two-way by default. Changes to Value, SelectionStart
 * or SelectionEnd all run UpdateValue, and a change to BindingValue writes back into Value, which
 * runs UpdateValue again.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.UserControls
{
    public class TemperatureSlider : Slider
    {


        public bool AutoAdjustmentEnabled
        {
            get { return (bool)GetValue(AutoAdjustmentEnabledProperty); }
            set { SetValue(AutoAdjustmentEnabledProperty, value); }
        }

        /// <summary>
        /// Off by default; while false, UpdateValue returns at once, so Value is neither clamped
        /// nor copied into BindingValue.
        /// </summary>
        public static readonly DependencyProperty AutoAdjustmentEnabledProperty =
        DependencyProperty.Register("AutoAdjustmentEnabled", typeof(bool),
          typeof(TemperatureSlider), new PropertyMetadata(false));

        static TemperatureSlider()
        {
            // Overriding the metadata for this type attaches SelectionChanged, so moving either
            // selection bound re-clamps the current Value immediately.
            SelectionStartProperty.OverrideMetadata(typeof(TemperatureSlider),
                new FrameworkPropertyMetadata(SelectionChanged));
            SelectionEndProperty.OverrideMetadata(typeof(TemperatureSlider),
                new FrameworkPropertyMetadata(SelectionChanged));
        }

        public TemperatureSlider()
            : base()
        {
            this.ValueChanged += Slider_ValueChanged;
        }

        private void UpdateValue()
        {
            if (!AutoAdjustmentEnabled)
            {
                return;
            }

            // Clamps into the selection range; with a selection of 10 to 30, a Value of 35 becomes
            // 30. Assigning Value raises ValueChanged, which re-enters this method with the
            // clamped value.
            if (Value < SelectionStart)
            {
                Value = SelectionStart;
            }
            else if (Value > SelectionEnd)
            {
                Value = SelectionEnd;
            }

            // Comparing first stops the back-and-forth with BindingValueChanged, which writes
            // BindingValue into Value.
            if (Value != BindingValue)
            {
                BindingValue = Value;
            }
        }

        public static readonly DependencyProperty BindingValueProperty =
        DependencyProperty.Register(
            "BindingValue",
            typeof(double),
            typeof(TemperatureSlider),
              new FrameworkPropertyMetadata(
                  0.0,
                  FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                  new PropertyChangedCallback(BindingValueChanged)));

        public double BindingValue
        {
            get { return (double)GetValue(BindingValueProperty); }
            set { SetValue(BindingValueProperty, value); }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateValue();
        }

        /// <summary>
        /// With a selection of 10 to 30 and 5 inside the slider's Minimum and Maximum, setting
        /// BindingValue to 5 sets Value to 5. UpdateValue then clamps it to 10 and copies 10 back
        /// into BindingValue, so the bound source receives the clamped number.
        /// </summary>
        private static void BindingValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TemperatureSlider).Value = (double)e.NewValue;
        }

        private static void SelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TemperatureSlider).UpdateValue();
        }
    }
}
