/*
 * Code-behind for a user control that adds no behavior of its own: the constructor only builds the
 * XAML-defined content.
 */
using System.Windows.Controls;
using BraveVex.Dialogs;
using BraveVex.UserControls.ConfigurationsMatrix;

namespace BraveVex.Templates.ExpertViewComponents.MainTabItems
{
    /// <summary>
    /// Interaktionslogik für CableLosses.xaml
    /// </summary>
    public partial class CableLosses : UserControl
    {
        public CableLosses()
        {
            InitializeComponent();
        }
    }
}
