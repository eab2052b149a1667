/*
 * Code-behind for the letterhead settings component, which only loads its XAML content.
 */
using System.Windows.Controls;

namespace BraveVex.Templates.UserSettingsComponents
{
    public partial class LetterHead
    {
        public LetterHead()
        {
            InitializeComponent();
        }
    }
}
