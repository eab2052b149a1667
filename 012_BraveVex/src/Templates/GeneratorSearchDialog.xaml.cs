/*
 * Confirms the dialog when a row of the results grid is double-clicked.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BraveVex.Commands;

namespace BraveVex.Templates {
    public partial class GeneratorSearchDialog : UserControl {
        public GeneratorSearchDialog() {
            InitializeComponent();
        }

        private void OnResultsMouseDoubleClick(object sender, MouseButtonEventArgs e) {
            DependencyObject originalSource = (DependencyObject)e.OriginalSource;
            // Walks up the visual tree from the clicked element and stops at the DataGrid. Clicks
            // on headers or on empty grid space therefore never reach a DataGridRow and do not
            // confirm.
            while (originalSource != null && !(originalSource is DataGrid)) {
                if (originalSource is DataGridRow) {
                    DialogCommands.Confirm.Execute(null, null);
                    return;
                }
                originalSource = VisualTreeHelper.GetParent(originalSource);
            }
        }
    }
}
