using System.Windows.Controls;

namespace BraveVex.Templates
{
    /// <summary>
    /// The dialog to show information of a power grid.
    /// </summary>
    public partial class PowerGridInfoDialog : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerGridInfoDialog"/> class.
        /// </summary>
        public PowerGridInfoDialog ()
        {
            // The power grid details are bound in the XAML; this code adds no logic.
            InitializeComponent ();
        }
    }
}
