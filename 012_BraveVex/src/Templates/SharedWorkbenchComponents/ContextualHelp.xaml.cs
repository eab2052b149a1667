/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout and adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.Common;

namespace BraveVex.Templates.SharedWorkbenchComponents
{
    public partial class ContextualHelp : UserControl
    {
        public ContextualHelp()
        {
            InitializeComponent();
        }
    }
}
