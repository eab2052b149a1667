using System.Windows.Controls;

namespace BraveVex.Templates.UserSettingsComponents
{
    /// <summary>
    /// User control for location settings.
    /// </summary>
    public partial class Locations : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Locations"/> class.
        /// </summary>
        public Locations ()
        {
            // Layout and bindings for location settings are defined in the XAML.
            this.InitializeComponent ();
        }
    }
}
