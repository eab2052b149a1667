/*
 * Code-behind for a slider-based regulator whose MinimumValue, MaximumValue and Value push to
 * their bound source only when told to. Each of these three properties defaults to an explicit
 * update trigger, and its change callback calls UpdateSource unless a slider is being pressed.
 * When the template is applied, SetSliderEvents hooks the three named sliders. Mouse down sets the
 * pressed flag; mouse up clears it and replays all three callbacks, so a drag writes the bound
 * values once when it ends rather than at every step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BraveVex.UserControls
{
  /// <summary>
  /// Interaction logic for TemperatureRegulator.xaml
  /// </summary>
  public partial class TemperatureRegulator : UserControl
  {
    #region fields

    /// <summary>
    /// Shared by all three sliders and the three change callbacks; while true, value changes stay
    /// on the control and are not written to their bindings.
    /// </summary>
    private bool _isSliderPressed = false;

    #endregion

    #region Dependency properties

    #region AutoAdjustmentEnabled

    public static readonly DependencyProperty AutoAdjustmentEnabledProperty =
      DependencyProperty.Register("AutoAdjustmentEnabled", typeof(bool), typeof(TemperatureRegulator), new PropertyMetadata(false));

    public bool AutoAdjustmentEnabled
    {
      get { return (bool)GetValue(AutoAdjustmentEnabledProperty); }
      set { SetValue(AutoAdjustmentEnabledProperty, value); }
    }

    #endregion

    #region Minimum

    public static readonly DependencyProperty MinimumProperty =
      DependencyProperty.Register("Minimum", typeof(double), typeof(TemperatureRegulator));

    public double Minimum
    {
      get { return (double)GetValue(MinimumProperty); }
      set { SetValue(MinimumProperty, value); }
    }

    #endregion

    #region Maximum

    /// <summary>
    /// Defaults to 100, while Minimum has no metadata and starts at 0.
    /// </summary>
    public static readonly DependencyProperty MaximumProperty =
      DependencyProperty.Register("Maximum", typeof(double), typeof(TemperatureRegulator), new PropertyMetadata(100.0));

    public double Maximum
    {
      get { return (double)GetValue(MaximumProperty); }
      set { SetValue(MaximumProperty, value); }
    }

    #endregion

    #region MinimumLimit

    public static readonly DependencyProperty MinimumLimitProperty =
      DependencyProperty.Register("MinimumLimit", typeof(double), typeof(TemperatureRegulator));

    public double MinimumLimit
    {
      get { return (double)GetValue(MinimumLimitProperty); }
      set { SetValue(MinimumLimitProperty, value); }
    }

    #endregion
    
    #region MaximumLimit

    public static readonly DependencyProperty MaximumLimitProperty =
      DependencyProperty.Register("MaximumLimit", typeof(double), typeof(TemperatureRegulator));

    public double MaximumLimit
    {
      get { return (double)GetValue(MaximumLimitProperty); }
      set { SetValue(MaximumLimitProperty, value); }
    }

    #endregion

    #region MinimumValue

    /// <summary>
    /// With the Explicit trigger, a two-way binding on this property writes back only when
    /// UpdateSource is called.
    /// </summary>
    public static readonly DependencyProperty MinimumValueProperty =
      DependencyProperty.Register("MinimumValue", typeof(double), typeof(TemperatureRegulator), 
      new FrameworkPropertyMetadata(OnMinimumValuePropertyChanged) { DefaultUpdateSourceTrigger = UpdateSourceTrigger.Explicit });

    /// <summary>
    /// Pushes the current value to the bound source when a binding exists and no slider is held.
    /// The event args are never read, which lets the mouse-up handler call it with empty args.
    /// </summary>
    private static void OnMinimumValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      TemperatureRegulator temperatureRegulator = (TemperatureRegulator)sender;
      BindingExpression bindingExpression = BindingOperations.GetBindingExpression(temperatureRegulator, MinimumValueProperty);
      if (bindingExpression != null && !temperatureRegulator._isSliderPressed)
        bindingExpression.UpdateSource();
    }

    public double MinimumValue
    {
      get { return (double)GetValue(MinimumValueProperty); }
      set { SetValue(MinimumValueProperty, value); }
    }

    #endregion

    #region MaximumValue

    public static readonly DependencyProperty MaximumValueProperty =
      DependencyProperty.Register("MaximumValue", typeof(double), typeof(TemperatureRegulator),
      new FrameworkPropertyMetadata(OnMaximumValuePropertyChanged) { DefaultUpdateSourceTrigger = UpdateSourceTrigger.Explicit });

    /// <summary>
    /// Same push rule as OnMinimumValuePropertyChanged, applied to MaximumValue.
    /// </summary>
    private static void OnMaximumValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      TemperatureRegulator temperatureRegulator = (TemperatureRegulator)sender;
      BindingExpression bindingExpression = BindingOperations.GetBindingExpression(temperatureRegulator, MaximumValueProperty);
      if (bindingExpression != null && !temperatureRegulator._isSliderPressed)
        bindingExpression.UpdateSource();
    }

    public double MaximumValue
    {
      get { return (double)GetValue(MaximumValueProperty); }
      set { SetValue(MaximumValueProperty, value); }
    }

    #endregion

    #region Value

    public static readonly DependencyProperty ValueProperty =
      DependencyProperty.Register("Value", typeof(double), typeof(TemperatureRegulator),
      new FrameworkPropertyMetadata(OnValuePropertyChanged) { DefaultUpdateSourceTrigger = UpdateSourceTrigger.Explicit });

    /// <summary>
    /// Same push rule as OnMinimumValuePropertyChanged, applied to Value.
    /// </summary>
    private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      TemperatureRegulator temperatureRegulator = (TemperatureRegulator)sender;
      BindingExpression bindingExpression = BindingOperations.GetBindingExpression(temperatureRegulator, ValueProperty);
      if (bindingExpression != null && !temperatureRegulator._isSliderPressed)
        bindingExpression.UpdateSource();
    }

    public double Value
    {
      get { return (double)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    #endregion

    #endregion

    #region Constructors

    public TemperatureRegulator()
    {
      InitializeComponent();
    }

    #endregion

    #region Override methods
    
    /// <summary>
    /// Template children exist only once the template is applied, so the slider hooks are attached
    /// here rather than in the constructor.
    /// </summary>
    public override void OnApplyTemplate()
    {
      // Configure the desired behaviour of the sliders in the template
      SetSliderEvents("SliderMin");
      SetSliderEvents("SliderMax");
      SetSliderEvents("SliderValue");
    }

    private void SetSliderEvents(string sliderName)
    {
      // GetTemplateChild returns null when the template has no element of that name, in which case
      // this slider gets no hooks.
      Slider slider = (Slider)GetTemplateChild(sliderName);

      if (slider != null)
      {
        // Preview events tunnel, so the flag is set before the slider handles the press and starts
        // changing values.
        slider.PreviewMouseDown += (sender, e) => _isSliderPressed = true;

        slider.PreviewMouseUp += (sender, e) =>
        {
          // The flag must be cleared before the callbacks run, otherwise they would skip
          // UpdateSource.
          _isSliderPressed = false;

          DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs = new DependencyPropertyChangedEventArgs();
          // All three are replayed whichever slider was released, so every value changed during
          // the press is written.
          OnMinimumValuePropertyChanged(this, dependencyPropertyChangedEventArgs);
          OnMaximumValuePropertyChanged(this, dependencyPropertyChangedEventArgs);
          OnValuePropertyChanged(this, dependencyPropertyChangedEventArgs);
        };
      }
    }

    #endregion
  }
}
