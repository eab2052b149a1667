/*
 * Serves as the base for calculation modules bound to one Generator. It gives subclasses shortcuts
 * to that generator, to the project two parent levels above it, and to the MPP trackers wired to
 * its subgenerators, all read live from the entity graph.
 */
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules {
    public abstract class AbstractGeneratorModule : AbstractCalculationModule<Generator> {
        protected Project Project {
            // The generator's parent's parent is the Project; a null link on the way throws before
            // any project is returned.
            get { return ManagedEntity.Parent.Parent; }
        }

        protected Generator Generator {
            get { return ManagedEntity; }
        }

        protected IEnumerable<MPPTracker> ConnectedMppTrackers {
            // Subgenerators without a tracker are skipped, so this can be shorter than
            // Subgenerators or empty, and it is recomputed on every enumeration.
            get { return ManagedEntity.Subgenerators.Where(x => x.ConnectedMPPTracker != null).Select(x => x.ConnectedMPPTracker); }
        }

        public AbstractGeneratorModule(Generator generator, ICalculationResourceProvider resources, IManagedEntityRepository repository) :
            base(generator, resources, repository) { }
    }
}
