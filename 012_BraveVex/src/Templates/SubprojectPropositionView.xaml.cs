/*
 * Code-behind for a view with a subproject layout grid: double-clicking a grid row applies the
 * grid's selected value through the ApplySubproject command, and double-clicks on checkboxes are
 * swallowed.
 */
using BraveVex.Commands;
using BraveVex.Dialogs;
using BraveVex.Properties;
using BraveVex.UserControls.ConfigurationsMatrix;
using BraveVex.Workbench.ProjectComponents;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BraveVex.Templates
{
    public partial class SubprojectPropositionView : UserControl
    {
        public SubprojectPropositionView()
        {
            InitializeComponent();
        }

        private void OnSubprojectLayoutDataGridMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var depObj = (DependencyObject)e.OriginalSource;
            // Walks up the visual tree from the clicked element and stops at the first DataGrid;
            // the command runs only if a DataGridRow is met first, so double-clicks on headers or
            // empty grid space do nothing.
            while (depObj != null && (depObj as DataGrid) == null)
            {
                if ((depObj as DataGridRow) != null)
                {
                    GeneratorMatrixCommands.ApplySubproject.Execute(this.SubprojectLayoutDataGrid.SelectedValue, null);
                    return;
                }
                depObj = VisualTreeHelper.GetParent(depObj);
            }
        }

        private void OnCheckBoxPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the preview handled keeps this double-click from being acted on by ordinary
            // handlers further along its route.
            e.Handled = true;
        }
    }
}
