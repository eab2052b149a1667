/*
 * Code-behind for the project root tree item, whose constructor only loads its XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace BraveVex.Templates.ExpertViewComponents.ProjectTreeItems
{
    public partial class ProjectRootTreeItem
    {
        public ProjectRootTreeItem()
        {
            InitializeComponent();
        }
    }
}
