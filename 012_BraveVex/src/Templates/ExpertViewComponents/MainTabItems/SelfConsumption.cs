using System.Windows.Controls;

namespace BraveVex.Templates.ExpertViewComponents.MainTabItems
{
	/// <summary>
	/// Interaction logic for SelfConsumption.xaml
	/// </summary>
	public partial class SelfConsumption : UserControl
	{
		/// <summary>
		/// Self-consumption choices are radio buttons declared in the markup; no code behind them.
		/// </summary>
		public SelfConsumption()
		{
			InitializeComponent();
		}
	}
}
