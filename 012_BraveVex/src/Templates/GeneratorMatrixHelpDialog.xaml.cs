/*
 * Code-behind for the generator matrix help dialog, which only loads its XAML content.
 */
using System.Windows.Controls;

namespace BraveVex.Templates
{
    public partial class GeneratorMatrixHelpDialog
    {
        public GeneratorMatrixHelpDialog()
        {
            InitializeComponent();
        }
    }
}
