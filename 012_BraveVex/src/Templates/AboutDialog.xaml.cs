using System.Windows;
using System.Windows.Controls;

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : UserControl
    {
        /// <summary>
        /// Holds no logic of its own; all content comes from the XAML.
        /// </summary>
        public AboutDialog()
        {
            InitializeComponent();
        }
    }
}
