/*
 * Code-behind for a WPF window whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;


namespace BraveVex.ApplicationState
{
    public partial class WindowStateDialog : Window
    {

        public WindowStateDialog()
        {
            InitializeComponent();
        }
    }
}
