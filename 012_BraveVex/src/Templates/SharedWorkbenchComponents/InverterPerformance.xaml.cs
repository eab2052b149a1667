/*
 * Code-behind for a user control whose constructor only loads the XAML-defined layout through
 * InitializeComponent, adding no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BraveVex.Templates.SharedWorkbenchComponents {
    /// <summary>
    /// Interaction logic for InverterPerformance.xaml
    /// </summary>
    public partial class InverterPerformance : UserControl {
        public InverterPerformance() {
            InitializeComponent();
        }
    }
}
