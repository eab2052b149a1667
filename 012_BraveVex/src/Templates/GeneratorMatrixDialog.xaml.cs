using System;
using System.Windows;
using System.Windows.Controls;

using BraveVex.Commands;
using BraveVex.UserControls;

namespace BraveVex.Templates
{
	/// <summary>
	/// Interaction logic for GeneratorMatrixDialog.xaml
	/// </summary>
	public partial class GeneratorMatrixDialog : UserControl
	{
		public GeneratorMatrixDialog()
		{
			InitializeComponent();
			Loaded += OnDialogLoaded;			
		}

		/// <summary>
		/// Runs only once, because the handler removes itself at the end.
		/// </summary>
		private void OnDialogLoaded(object sender, EventArgs e)
		{
			// the initialize command within the dialog can be fired once the dialog is fully rendered
			GeneratorMatrixCommands.Initialize.Execute(null, this);

			// from now on the tabs shall be initialized on demand
			TabControl.GenerateChildrenOnInitialization = false;

			Loaded -= OnDialogLoaded;
		}
	}
}
