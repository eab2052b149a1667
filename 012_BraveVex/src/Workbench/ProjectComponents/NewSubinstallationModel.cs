/*
 * Turns an inverter choice on a placeholder tree entry into a new subinstallation. Once an
 * inverter type is picked, the parent subproject's current selection is cleared. A subinstallation
 * is then created through ProjectOperations, linked to the selected generator if that generator is
 * configured.
 */
namespace BraveVex.Workbench.ProjectComponents
{
    using RENMENO.EvbeZa.Internationalization;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
    using RENMENO.EvbeZa.WpfCommon.Commands;

    public class NewSubinstallationModel : SubinstallationItem
    {
        public NewSubinstallationModel(IWorkbenchModel parent)
            : base(null, parent)
        {
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            if (propertyName == "SelectedInverterTypeId")
            {
                if (this.SelectedInverterTypeId != null)
                {
                    // Parent must be a SubprojectItem, or this cast throws InvalidCastException.
                    var subproject = (SubprojectItem)this.Parent;

                    var subInstallationParent = subproject.Model;
                    var selectedGenerator = subproject.SelectedGenerator;

                    // Cleared before the project operation runs, so no earlier subinstallation
                    // stays selected.
                    subproject.SelectedSubinstallation = null;

                    var inverterType = BusinessAccess.InverterTypeFacade.GetInverterType(this.SelectedInverterTypeId.Value);

                    // With no generator, or one not yet configured, the new subinstallation is
                    // added to the subproject's model with proposals instead.
                    if (selectedGenerator != null && selectedGenerator.Model.IsConfigured)
                    {
                        BusinessAccess.ProjectOperations.CreateConnectedSubinstallation(inverterType.KeepAliveToken, selectedGenerator.Model.KeepAliveToken);
                    }
                    else
                    {
                        var token = BusinessAccess.ProjectOperations.GetNewSubinstallationWithProposals(inverterType.KeepAliveToken);
                        BusinessAccess.ProjectOperations.AddSubinstallation(subInstallationParent.ManagedEntityId, token);
                    }
                }
            }
        }
    }
}
