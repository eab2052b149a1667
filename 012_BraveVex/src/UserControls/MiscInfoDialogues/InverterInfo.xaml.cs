/*
 * Code-behind for an inverter info view that only loads its XAML-defined content and holds no
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using RENMENO.EvbeZa.PresentationAdapter;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace BraveVex.UserControls.MiscInfoDialogues
{
    /// <summary>
    /// Interaction logic for InverterInfo.xaml
    /// </summary>
    public partial class InverterInfo : UserControl
    {
        public InverterInfo()
        {
            InitializeComponent();
        }
    }
}
