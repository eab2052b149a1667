using System.Windows.Controls;

namespace BraveVex.Templates
{
	/// <summary>
	/// Interaction logic for EditModuleTypeDialog.xaml
	/// </summary>
	public partial class EditModuleTypeDialog : UserControl
	{
		#region constructors
		/// <summary>
		/// Only builds the XAML part.
		/// </summary>
		public EditModuleTypeDialog()
		{
			InitializeComponent();
		}
		#endregion constructors
	}
}
