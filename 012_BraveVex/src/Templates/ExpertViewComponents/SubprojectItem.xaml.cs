namespace BraveVex.Templates.ExpertViewComponents
{
    using System.Windows.Controls;
    using BraveVex.Commands;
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
    }
}
