/*
 * Code-behind for a user control, not a window, whose only behavior is building its XAML-defined
 * content in the constructor through InitializeComponent; all else lives in markup.
 */
using Microsoft.Win32;
using RENMENO.EvbeZa.Common;
using BraveVex.Commands;
using BraveVex.Dialogs;
using BraveVex.Properties;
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
