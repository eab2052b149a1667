/*
 * Code-behind for a user control that only loads its XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BraveVex.Templates.ExpertViewComponents
{
    /// <summary>
    /// Interaktionslogik für MPPTrackerItem.xaml
    /// </summary>
    public partial class MPPTrackerItem : UserControl
    {
        public MPPTrackerItem()
        {
            InitializeComponent();
        }
    }
}
