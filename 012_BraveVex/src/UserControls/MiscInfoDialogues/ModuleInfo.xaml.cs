/*
 * Code-behind that only loads the control's XAML through InitializeComponent.
 */
namespace BraveVex.UserControls.MiscInfoDialogues
{
    using System.Windows.Controls;
    using BraveVex;

    public partial class ModuleInfo : UserControl
    {
        public ModuleInfo()
        {
            this.InitializeComponent();
        }        
    }
}
