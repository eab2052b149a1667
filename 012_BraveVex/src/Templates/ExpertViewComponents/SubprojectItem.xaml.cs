namespace BraveVex.Templates.ExpertViewComponents
{
    using System.Windows;
    using System.Windows.Controls;
    using BraveVex.Commands;
    using BraveVex.UserControls.ConfigurationsMatrix;
    using BraveVex.Workbench.ProjectComponents;
    using System.Linq.Expressions;

    /// <summary>
    /// Interaction logic for SubprojectItem.xaml
    /// </summary>
    public partial class SubprojectItem : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML, which holds the generator tabs above a checklist row.
        /// </summary>
        public SubprojectItem()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A click on a subinstallation row of the configurations matrix selects that subinstallation
        /// in the project tree; the selection then reaches the subproject through
        /// PropagateSelectionChange. MPP tracker cells are selected by the matrix itself.
        /// </summary>
        private void OnConfigurationItemClicked(object sender, RoutedEventArgs e)
        {
            var subinstallation = ((ConfigurationItemClickedEventArgs)e).Item as Workbench.ProjectComponents.SubinstallationItem;
            if (subinstallation != null)
            {
                subinstallation.IsSelected = true;
            }
        }
    }
}
