/*
 * Code-behind for a user control with no logic of its own: its constructor only loads the
 * XAML-defined content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using BraveVex.Workbench.ProjectComponents;
using BraveVex.UserControls.MatrixGrid;

namespace BraveVex.Templates.ExpertViewComponents.ProjectTreeItems
{
    /// <summary>
    /// Interaktionslogik für GeneratorTreeItem.xaml
    /// </summary>
    public partial class GeneratorTreeItem : UserControl
    {
        public GeneratorTreeItem()
        {
            InitializeComponent();
        }
    }
}
