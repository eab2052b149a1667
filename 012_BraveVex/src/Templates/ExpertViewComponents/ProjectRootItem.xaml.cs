using System.Windows.Controls;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using BraveVex.Commands;

namespace BraveVex.Templates.ExpertViewComponents
{
    /// <summary>
    /// Selection item for a subproject
    /// </summary>
    public partial class ProjectRootItem : UserControl
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the ProjectRootItem class.
        /// </summary>
        public ProjectRootItem()
        {
            // Loads the XAML for the subproject selection item; it holds no data of its own.
            InitializeComponent();
        }

        #endregion Construction
    }
}
