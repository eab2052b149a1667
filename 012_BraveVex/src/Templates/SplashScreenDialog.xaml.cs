/*
 * Code-behind for a WPF window whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.Templates
{
    public partial class SplashScreenDialog : Window
    {
        public SplashScreenDialog()
        {
            InitializeComponent();
        }
    }
}
