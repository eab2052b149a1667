/*
 * Code-behind for a project tree item; the constructor only loads the control's XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace BraveVex.Templates.ExpertViewComponents.ProjectTreeItems
{
    /// <summary>
    /// Interaction logic for SubinstallationTreeItem.xaml
    /// </summary>
    public partial class SubinstallationTreeItem : UserControl
    {
        public SubinstallationTreeItem()
        {
            InitializeComponent();
        }
    }
}
