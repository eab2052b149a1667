/*
 * Base for calculation modules whose managed entity is a subinstallation. It reaches the owning
 * subproject and project through the parent chain and offers filtered views of the MPP trackers,
 * keeping only those with a connected subgenerator. Each view is a query that runs again on every
 * access.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    using System.Collections.Generic;
    using System.Linq;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    /// <summary>
    /// Base class for modules holding calculations that reference Subinstallation entities.
    /// </summary>
    public abstract class AbstractSubinstallationModule : AbstractCalculationModule<Subinstallation>
    {
        /// <summary>
        /// Two steps up the chain: the subinstallation's parent is the subproject, whose parent is
        /// the project; both must be set.
        /// </summary>
        protected Project Project { get { return this.ManagedEntity.Parent.Parent; } }

        protected Subproject Subproject { get { return this.ManagedEntity.Parent; } }

        protected Subinstallation Subinstallation { get { return this.ManagedEntity; } }

        /// <summary>
        /// Trackers with no connected subgenerator are left out.
        /// </summary>
        protected IEnumerable<MPPTracker> ConnectedMppTrackers { get { return this.ManagedEntity.MPPTrackers.Where(x => x.ConnectedSubgenerator != null); } }

        protected IEnumerable<Subgenerator> ConnectedSubgenerators { get { return this.ManagedEntity.MPPTrackers.Where(x => x.ConnectedSubgenerator != null).Select(x => x.ConnectedSubgenerator); } }

        /// <summary>
        /// Yields one generator per connected tracker, so a generator repeats when several trackers
        /// connect to its subgenerators.
        /// </summary>
        protected IEnumerable<Generator> ConnectedGenerators { get { return this.ManagedEntity.MPPTrackers.Where(x => x.ConnectedSubgenerator != null).Select(x => x.ConnectedSubgenerator.Parent); } }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractSubinstallationModule"/> class.
        /// </summary>
        /// <param name="subinstallation">
        /// The subinstallation.
        /// </param>
        /// <param name="resources">
        /// The resources.
        /// </param>
        public AbstractSubinstallationModule(Subinstallation subinstallation, ICalculationResourceProvider resources, RENMENO.EvbeZa.Domain.ManagedEntities.IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {   
        }
    }
}
