/*
 * Code-behind for a WPF UserControl with no logic of its own: the constructor only calls
 * InitializeComponent to build the layout declared in XAML.
 */
using System.Windows.Controls;

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaction logic for GeneratorConfigDialog.xaml
    /// </summary>
    public partial class GeneratorConfigDialog : UserControl
    {
        #region construction

        public GeneratorConfigDialog()
        {
            InitializeComponent();
        }

        #endregion construction
    }
}
