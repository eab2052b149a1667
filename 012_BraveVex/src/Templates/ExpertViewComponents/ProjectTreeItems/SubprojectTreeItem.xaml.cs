/*
 * Code-behind for a WPF UserControl; its constructor only loads the XAML-defined content through
 * InitializeComponent and adds no other logic.
 */
using System.Windows.Controls;

namespace BraveVex.Templates.ExpertViewComponents.ProjectTreeItems
{
    /// <summary>
    /// Interaction logic for SubprojectTreeItem.xaml
    /// </summary>
    public partial class SubprojectTreeItem : UserControl
    {
        public SubprojectTreeItem()
        {
            InitializeComponent();
        }
    }
}
