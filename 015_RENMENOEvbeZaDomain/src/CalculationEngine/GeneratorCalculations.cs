/*
 * Assembles the calculation set for one Generator. Ten generator-level modules go to the base
 * class through its add callback. The Subgenerators collection is linked to child calculations,
 * one SubgeneratorCalculations per subgenerator, each initialised with that subgenerator.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

using RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine
{
    public class GeneratorCalculations : AbstractSunnyCalculations<Generator>
    {
        public GeneratorCalculations(IManagedEntityRepository entityRepository, ICalculationResourceProvider calculationResources)
            : base(entityRepository, calculationResources)
        {
        }

        /// <summary>
        /// Every module gets the same generator, plus the resources and repository passed to the
        /// constructor.
        /// </summary>
        protected override void AddModules(Generator forEntity, System.Action<ICalculationModule> add)
        {
            add(new CLGeneratorCellTemps(forEntity, CalculationResources, EntityRepository));
            add(new CLGeneratorVoltagesPerModule(forEntity, CalculationResources, EntityRepository));
            add(new MiscGeneratorItemState(forEntity, CalculationResources, EntityRepository));
            add(new MiscGeneratorPeakPower(forEntity, CalculationResources, EntityRepository));
            add(new MiscGeneratorUsedModules(forEntity, CalculationResources, EntityRepository));
            add(new MiscGeneratorIsConfigured(forEntity, CalculationResources, EntityRepository));
            add(new QYPPrerequisites(forEntity, CalculationResources, EntityRepository));
            add(new TSGeneratorCalcMpp(forEntity, CalculationResources, EntityRepository));
            add(new TSGeneratorCosPsi(forEntity, CalculationResources, EntityRepository));
            add(new TSGeneratorRadiation(forEntity, CalculationResources, EntityRepository));
        }

        /// <summary>
        /// init takes four things: the collection to watch, a factory for a new child calculation,
        /// a function listing the current children, and an initialiser that binds one child
        /// calculation to one child entity.
        /// </summary>
        protected override void InitChildTriggers(Generator forEntity, System.Action<INotifyCollectionChanged, System.Func<ISunnyCalculations>, System.Func<IEnumerable>, System.Action<ISunnyCalculations, object>> init)
        {
            // Both casts throw unless the factory yields SubgeneratorCalculations and each
            // collection item is a Subgenerator.
            init(forEntity.Subgenerators, () => new SubgeneratorCalculations(EntityRepository, CalculationResources), () => forEntity.Subgenerators.AsEnumerable(),
                (calc, entityForcalc) => ((SubgeneratorCalculations)calc).Init((Subgenerator)entityForcalc)
            );
        }
    }
}
