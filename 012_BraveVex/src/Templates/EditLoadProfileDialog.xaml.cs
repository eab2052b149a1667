/*
 * Code-behind for a user control whose constructor only calls InitializeComponent to load its
 * XAML, so layout and any further behavior come from the markup.
 */
namespace BraveVex.Templates
{
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
    using RENMENO.EvbeZa.WpfCommon.Commands;
    using BraveVex.Commands;
    using BraveVex.Converters;
    using BraveVex.Dialogs;
    using RENMENO.EvbeZa.Internationalization;
    using RENMENO.EvbeZa.Contracts.Types;

    public partial class EditLoadProfileDialog : UserControl
    {
        public EditLoadProfileDialog()
        {
            this.InitializeComponent();
        }
    }
}
