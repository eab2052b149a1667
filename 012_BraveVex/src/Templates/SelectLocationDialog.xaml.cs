/*
 * View code-behind for the location selection dialog. Its constructor only loads the XAML layout.
 */
using System.Linq.Expressions;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Templates
{
	/// <summary>
	/// Interaction logic for SelectLocationDialog.xaml
	/// </summary>
	public partial class SelectLocationDialog
	{
		#region CTOR

		public SelectLocationDialog()
		{
			this.InitializeComponent();
		}

		#endregion
	}
}
