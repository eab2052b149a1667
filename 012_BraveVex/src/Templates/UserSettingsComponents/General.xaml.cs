/*
 * Code-behind for a settings page control; the constructor just loads its XAML.
 */
using System.Windows.Controls;

namespace BraveVex.Templates.UserSettingsComponents
{
    public partial class General : UserControl
    {
        public General()
        {
            InitializeComponent();
        }
    }
}
