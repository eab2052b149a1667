/*
 * Code-behind for a XAML user control; it only loads its markup.
 */
using System.Windows.Controls;

namespace BraveVex.Templates
{
    public partial class PowerFactorDialog : UserControl
    {
        public PowerFactorDialog()
        {
            InitializeComponent();
        }
    }
}
