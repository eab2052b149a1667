/*
 * Chart control that exposes three ratios as double dependency properties. Each defaults to 0 and
 * is flagged AffectsRender, so setting or binding a new value redraws the control.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.UserControls
{
	/// <summary>
	/// Interaction logic for EnergySupplyChart.xaml
	/// </summary>
	public partial class EnergySupplyChart : UserControl
	{
		#region dependency properties
		/// <summary>
		/// No coercion or validation callback is given, so any double, including negative or NaN
		/// values, is stored as set.
		/// </summary>
		public static readonly DependencyProperty NetworkSupplyRatioProperty =
			DependencyProperty.Register("NetworkSupplyRatio", typeof(double), typeof(EnergySupplyChart),
			new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));
		public static readonly DependencyProperty GridConsumptionRatioProperty =
			DependencyProperty.Register("GridConsumptionRatio", typeof(double), typeof(EnergySupplyChart),
			new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));
		public static readonly DependencyProperty SelfConsumptionRatioProperty =
			DependencyProperty.Register("SelfConsumptionRatio", typeof(double), typeof(EnergySupplyChart),
			new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));
		#endregion DependencyProperties

		#region properties
		/// <summary>
		/// WPF bindings and styles call SetValue directly, so logic added to these wrappers would
		/// not run for values set that way.
		/// </summary>
		public double NetworkSupplyRatio
		{
			get { return (double)GetValue(NetworkSupplyRatioProperty); }
			set { SetValue(NetworkSupplyRatioProperty, value); }
		}

		public double GridConsumptionRatio
		{
			get { return (double)GetValue(GridConsumptionRatioProperty); }
			set { SetValue(GridConsumptionRatioProperty, value); }
		}

		public double SelfConsumptionRatio
		{
			get { return (double)GetValue(SelfConsumptionRatioProperty); }
			set { SetValue(SelfConsumptionRatioProperty, value); }
		}
		#endregion properties

		#region constructors
		public EnergySupplyChart()
		{
			InitializeComponent();
		}
		#endregion constructors
	}
}
