using System.Windows.Controls;

namespace BraveVex.Templates.UserSettingsComponents
{
    /// <summary>
    /// Interaction logic for OwnLocations.xaml
    /// </summary>
    public partial class OwnLocations : UserControl
    {
        /// <summary>
        /// No code-behind logic; UserLocations_ListBox is declared only in the XAML.
        /// </summary>
        public OwnLocations()
        {
            InitializeComponent();
        }
    }
}
