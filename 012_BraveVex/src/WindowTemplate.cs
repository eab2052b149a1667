/*
 * Creates a WPF window whose layout InitializeComponent loads from markup; the class adds no logic
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using BraveVex.Translations;

namespace BraveVex
{
    /// <summary>
    /// Interaction logic for WindowTemplate.xaml
    /// </summary>
    public partial class WindowTemplate : Window
    {
        public WindowTemplate()
        {
            this.InitializeComponent();
        }
    }
}
