using System.Windows;
using System.Windows.Controls;


namespace BraveVex.Templates
{
    /// <summary>
    /// Interaktionslogik für OnlineUpdateDialog.xaml
    /// </summary>
    public partial class OnlineUpdateDialog : UserControl
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the OnlineUpdateDialog class.
        /// </summary>
        public OnlineUpdateDialog()
        {
            // Only loads the XAML; everything the dialog shows comes from its markup and its
            // DataContext.
            InitializeComponent();
        }

        #endregion Construction
    }
}
