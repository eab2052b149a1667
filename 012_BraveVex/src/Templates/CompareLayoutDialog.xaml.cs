/*
 * Code-behind for the layout comparison dialog. A click on a matrix cell's border selects that
 * cell. A double click also confirms the dialog.
 */
using System.Windows.Controls;
using System.Windows.Input;
using BraveVex.UserControls.MatrixGrid;
using BraveVex.Commands;

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaction logic for CompareLayoutDialog.xaml
    /// </summary>
    public partial class CompareLayoutDialog : UserControl
    {
        public CompareLayoutDialog()
        {
            InitializeComponent();
        }
        private void BorderMouseDown(object sender, MouseButtonEventArgs e)
        {
            var context = ((Border)sender).DataContext;

            if (context is MatrixItem)
            {
                ((MatrixItem)context).IsSelected = true;
            }

            // Selection is set above before this check, so the double-clicked item is already
            // selected when Confirm runs with this control as command target.
            if (e.ClickCount == 2)
            {
                DialogCommands.Confirm.Execute(null, this);
            }
        }
    }
}
