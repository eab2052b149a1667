/*
 * Serves as the base for modules bound to one MPPTracker. It exposes the ancestors above the
 * tracker (subinstallation, subproject, project, inverter type) and the subgenerator and generator
 * on the far side of its connection. Every property walks the entity graph on each access, so
 * values reflect the current wiring.
 */
using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.MppTrackerModules {
    public abstract class AbstractMppTrackerModule : AbstractCalculationModule<MPPTracker> {
        protected Project Project {
            get {
                // Three Parent hops reach the project: tracker, then Subinstallation, then
                // Subproject, then Project, one more hop than Subproject below.
                return ManagedEntity.Parent.Parent.Parent;
            }
        }

        protected Subproject Subproject {
            get {
                return ManagedEntity.Parent.Parent;
            }
        }

        protected Subinstallation Subinstallation {
            get {
                return ManagedEntity.Parent;
            }
        }

        protected InverterType Inverter {
            get {
                // Read through the subinstallation, so it can be null when no inverter is chosen
                // there.
                return ManagedEntity.Parent.Inverter;
            }
        }

        protected MPPTracker MppTracker {
            get {
                return ManagedEntity;
            }
        }

        protected Subgenerator ConnectedSubgenerator {
            get {
                return ManagedEntity.ConnectedSubgenerator;
            }
        }

        protected Generator ConnectedGenerator {
            get {
                // Unlike ConnectedSubgenerator this guards the missing link, so an unconnected
                // tracker yields null instead of throwing on Parent.
                return ManagedEntity.ConnectedSubgenerator == null ? null : ManagedEntity.ConnectedSubgenerator.Parent;
            }
        }

        public AbstractMppTrackerModule(MPPTracker mppTracker, ICalculationResourceProvider resources, IManagedEntityRepository repository) :
            base(mppTracker, resources, repository) { }
    }
}
