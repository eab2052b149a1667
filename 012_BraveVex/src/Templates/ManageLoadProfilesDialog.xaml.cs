/*
 * Code-behind for the load profile management view. It only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace BraveVex.Templates
{
    public partial class ManageLoadProfilesDialog : UserControl
    {
        public ManageLoadProfilesDialog()
        {
            InitializeComponent();
        }
    }
}
