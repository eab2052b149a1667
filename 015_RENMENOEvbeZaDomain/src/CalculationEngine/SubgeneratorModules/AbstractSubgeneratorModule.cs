/*
 * Gives subgenerator calculation modules typed shortcuts to the subgenerator, its generator, its
 * project and its inverter by walking the Parent chain of the managed entity. The connected MPP
 * tracker, subinstallation and inverter are read again on each access. Subinstallation and
 * inverter come back null when no tracker is connected, and the inverter is also null when the
 * subinstallation has none.
 */
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubgeneratorModules
{
    public abstract class AbstractSubgeneratorModule : AbstractCalculationModule<Subgenerator>
    {
        #region Deklarationen
        protected Project Project
        {
            // Three Parent steps lead from subgenerator to generator, from generator to
            // subproject, and from subproject to project.
            get { return ManagedEntity.Parent.Parent.Parent; }
        }
        
        protected Generator Generator
        {
            get { return ManagedEntity.Parent; }
        }
        
        protected Subgenerator Subgenerator
        {
            get { return ManagedEntity; }
        }
        
        protected MPPTracker ConnectedMppTracker
        {
            get { return ManagedEntity.ConnectedMPPTracker; }
        }
        
        protected Subinstallation ConnectedSubinstallation
        {
            get { return ManagedEntity.ConnectedMPPTracker?.Parent; }
        }
        
        protected InverterType ConnectedInverter
        {
            get { return ConnectedSubinstallation?.Inverter; }
        }
        #endregion

        #region ConstructorMethods
        public AbstractSubgeneratorModule(Subgenerator subgenerator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subgenerator, resources, repository)
        {
        }
        #endregion
    }
}
