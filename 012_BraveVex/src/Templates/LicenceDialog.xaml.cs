using System.Windows.Controls; // here: type <UserControl>

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaction logic for LicenceDialog.xaml
    /// </summary>
    public partial class LicenceDialog : UserControl
    {
        /// <summary>
        /// Holds no logic of its own; all content comes from the XAML.
        /// </summary>
        public LicenceDialog()
        {
            InitializeComponent();
        }
    }
}
