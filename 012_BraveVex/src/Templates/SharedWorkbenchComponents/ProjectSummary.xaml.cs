using System.Windows.Controls;

namespace BraveVex.Templates.SharedWorkbenchComponents
{
    /// <summary>
    /// Interaction logic for ProjectSummary.xaml
    /// </summary>
    public partial class ProjectSummary : UserControl
    {
        /// <summary>
        /// Loads the slider and result grid declared in XAML.
        /// </summary>
        public ProjectSummary()
        {
            InitializeComponent();
        }
    }
}
