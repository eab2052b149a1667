/*
 * View model for one subproject's design proposition. It wraps the proposition adapter as its
 * Model, takes its title from the subproject's name and routes the layout-toggle command to the
 * adapter.
 */
using RENMENO.EvbeZa.Domain.DesignProposition;
using RENMENO.EvbeZa.PresentationAdapter.CustomAdapters;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.WpfCommon.Commands;

namespace BraveVex.Dialogs.GeneratorMatrix
{
    public class SubprojectPropositionViewModel : BaseViewModel<SubprojectPropositionAdapter>
    {
        private SubprojectPresentationAdapter _subproject;

        public SubprojectPropositionViewModel(SubprojectPropositionAdapter subprojectProposition, SubprojectPresentationAdapter subproject)
            : base(subprojectProposition)
        {
            _subproject = subproject;
            Title = subproject.Name;
        }

        protected override void SetCommands(ICommandHandler commandHandler)
        {
            // The command parameter arrives as a SubprojectLayout and is handed straight to
            // ToggleVirtualSubproject.
            commandHandler.Register<SubprojectLayout>(Commands.GeneratorMatrixCommands.ToggleLayoutSelection, (layout) => Model.ToggleVirtualSubproject(layout));
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // The view model owns the proposition adapter and disposes it before the base
                // cleanup.
                Model.Dispose();
            }
            base.Dispose(isDisposing);
        }
    }
}
