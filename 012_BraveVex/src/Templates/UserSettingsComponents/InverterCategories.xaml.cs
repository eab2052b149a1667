/*
 * Code-behind for the inverter category settings view. It makes the with-transformer and
 * without-transformer check boxes mutually exclusive: checking one clears the other.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.Templates.UserSettingsComponents
{
    public partial class InverterCategories : UserControl
    {
        public InverterCategories()
        {
            InitializeComponent();
        }

        private void OnTransformerCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            if (sender == WithTransformerCheckBox)
                WithoutTransformerCheckBox.IsChecked = false;
            else if (sender == WithoutTransformerCheckBox)
            {
                WithTransformerCheckBox.IsChecked = false;
            }
        }
    }
}
