/*
 * Base for subproject calculation modules, exposing the subproject, its parent project and its
 * subinstallations as shortcuts over the managed entity.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
    public abstract class AbstractSubprojectModule : AbstractCalculationModule<Subproject>
    {
        protected Project Project
        {
            // The parent link is the one EntityConfigurator sets when it configures the project.
            get { return ManagedEntity.Parent; }
        }

        protected Subproject Subproject
        {
            get { return ManagedEntity; }
        }

        protected IEnumerable<Subinstallation> Subinstallations
        {
            get { return ManagedEntity.Subinstallations; }
        }

        public AbstractSubprojectModule(Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subproject, resources, repository)
        {

        }
    }
}
