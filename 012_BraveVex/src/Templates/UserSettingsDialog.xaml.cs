/*
 * Code-behind for the user settings view, with no logic of its own: it only loads the content
 * defined in XAML through InitializeComponent.
 */
using System.Windows.Controls;
using BraveVex.Templates.UserSettingsComponents;
using BraveVex.UserControls.UserSettings;
using RENMENO.EvbeZa.Internationalization;

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaction logic for UserSettingsDialog.xaml
    /// </summary>
    public partial class UserSettingsDialog : UserControl
    {
        #region Construction

        public UserSettingsDialog()
        {
            InitializeComponent();
        }

        #endregion Construction
    }
}
