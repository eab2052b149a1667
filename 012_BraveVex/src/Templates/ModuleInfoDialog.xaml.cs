using System.Windows.Controls;
using RENMENO.EvbeZa.Internationalization;
using BraveVex.Commands;
using RENMENO.EvbeZa.PresentationAdapter.ResultValues;

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaktionslogik für ModuleInfoDialog.xaml
    /// </summary>
    public partial class ModuleInfoDialog : UserControl
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the ModuleInfoDialog class.
        /// </summary>
        public ModuleInfoDialog()
        {
            // Loads the XAML layout; the module data shown is supplied through the DataContext,
            // not through this constructor.
            InitializeComponent();
        }

        #endregion Construction

    }
}
