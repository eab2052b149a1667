/*
 * Base for calculation modules whose managed entity is a project, giving short access to it and to
 * its non-virtual subprojects and their subinstallations.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    using System.Collections.Generic;
    using System.Linq;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    public abstract class AbstractProjectModule : AbstractCalculationModule<Project>
    {
        protected Project Project { get { return this.ManagedEntity; } }

        /// <summary>
        /// Virtual subprojects are left out; the query runs again on each access, so it reflects
        /// the current list.
        /// </summary>
        protected IEnumerable<Subproject> Subprojects { get { return this.ManagedEntity.Subprojects.Where(x => !x.IsVirtual); } }

        /// <summary>
        /// Flattens the subinstallations of the non-virtual subprojects only.
        /// </summary>
        protected IEnumerable<Subinstallation> Subinstallations { get { return this.ManagedEntity.Subprojects.Where(x => !x.IsVirtual).SelectMany(x => x.Subinstallations); } }

        public AbstractProjectModule(Project project, ICalculationResourceProvider resources, RENMENO.EvbeZa.Domain.ManagedEntities.IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
        }
    }
}
