/*
 * Code-behind for a user control whose only logic is loading its XAML-defined content when
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace BraveVex.Templates.UserSettingsComponents
{
    public partial class ProjectTemplate : System.Windows.Controls.UserControl
    {
        public ProjectTemplate()
        {
            this.InitializeComponent ();
        }
    }
}
