/*
 * Code-behind for the Layout settings template; the constructor only loads the matching XAML
 * content, which defines everything the control shows.
 */
namespace BraveVex.Templates.UserSettingsComponents
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Linq.Expressions;
    using BraveVex.Commands;

    /// <summary>
    /// Interaction logic for Layout.xaml
    /// </summary>
    public partial class Layout : UserControl
    {
        public Layout()
        {
            this.InitializeComponent();
        }
    }
}
