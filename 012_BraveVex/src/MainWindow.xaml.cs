namespace BraveVex
{
    #region Using-Directives

    using BraveVex.Commands;
    using BraveVex.Controllers;
    using BraveVex.UserControls.Translations;
    using System.Windows;
    using System.Windows.Controls;

    #endregion Using-Directives

    /// <summary>
    /// MainWindow displays all other created window objects.
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Construction and Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();
        }

        #endregion Construction and Initialization

        #region Properties

        /// <summary>
        /// Gets the view that should be rendered to display available languages.
        /// </summary>
        public ILanguageView LanguagesAsMenuView
        {
            get
            {
                // This exposes the languages menu item declared in the XAML, so code outside the
                // window depends only on ILanguageView.
                return this.menuLanguages;
            }
        }

        #endregion
    }
}
