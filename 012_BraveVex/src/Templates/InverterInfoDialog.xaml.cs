using Microsoft.Win32;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.ProjectDomain.Common;
using BraveVex.Commands;
using BraveVex.Dialogs;
using BraveVex.Helpers;
using BraveVex.Lib;
using BraveVex.Navigation;
using BraveVex.Properties;
using BraveVex.Workbench.Calculations;
using BraveVex.Workbench.ProjectComponents;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace BraveVex.Templates
{
    /// <summary>
    /// Interaktionslogik für InverterInfoDialog.xaml
    /// </summary>
    public partial class InverterInfoDialog : UserControl
    {
        public InverterInfoDialog()
        {
            InitializeComponent();
        }
    }
}
