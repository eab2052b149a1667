using System.Windows.Controls;

namespace BraveVex.Templates
{
	/// <summary>
	/// Interaction logic for InverterCategoriesDialog.xaml
	/// </summary>
	public partial class InverterCategoriesDialog : UserControl
	{
		/// <summary>
		/// Only loads the XAML-defined content.
		/// </summary>
		public InverterCategoriesDialog()
		{
			this.InitializeComponent();		
		}
	}
}
