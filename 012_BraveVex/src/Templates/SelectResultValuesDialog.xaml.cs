using System.Windows;
using System.Windows.Controls;
using BraveVex.Commands;
using BraveVex.Dialogs;

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaktionslogik für SelectResultValuesDialog.xaml
    /// </summary>
    public partial class SelectResultValuesDialog : UserControl
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the SelectResultValuesDialog class.
        /// </summary>
        public SelectResultValuesDialog()
        {
            // Loads the markup for this view; any bindings it declares are resolved against the
            // DataContext set by the host.
            InitializeComponent();
        }

        #endregion Construction
    }
}
