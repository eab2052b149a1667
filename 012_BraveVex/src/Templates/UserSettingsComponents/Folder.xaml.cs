/*
 * Code-behind for the Folder settings template; the constructor only loads the matching XAML
 * content, which defines everything the control shows.
 */
namespace BraveVex.Templates.UserSettingsComponents
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Linq.Expressions;
    using BraveVex.Commands;

    /// <summary>
    /// Interaction logic for Folder.xaml
    /// </summary>
    public partial class Folder : UserControl
    {
        public Folder()
        {
            this.InitializeComponent();
        }
    }
}
