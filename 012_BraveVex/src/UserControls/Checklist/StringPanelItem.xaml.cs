using System.Windows.Controls;

namespace BraveVex.UserControls.Checklist
{
	/// <summary>
	/// Interaction logic for StringPanelItem.xaml
	/// </summary>
	public partial class StringPanelItem : UserControl
	{
		#region constructors
		/// <summary>
		/// Only builds the XAML part.
		/// </summary>
		public StringPanelItem()
		{
			InitializeComponent();
		}
		#endregion constructors
	}
}
