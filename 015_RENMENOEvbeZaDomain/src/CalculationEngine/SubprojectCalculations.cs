/*
 * Assembles the calculations for one subproject. AddModules registers fourteen modules, each built
 * on the same subproject, resource provider and repository; the alias ModGenerators points at the
 * subproject module namespace. InitChildTriggers links the subproject's Subinstallations and
 * Generators collections to nested calculation sets. For each collection it passes four things to
 * init: the collection to watch for changes, a factory for the child calculation object, an
 * accessor returning the current items, and an initializer that binds a child calculation to one
 * entity.
 */
using System;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using ModGenerators = RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules;

namespace RENMENO.EvbeZa.Domain.CalculationEngine
{
    public class SubprojectCalculations : AbstractSunnyCalculations<Subproject>
    {
        public SubprojectCalculations(IManagedEntityRepository entityRepository, ICalculationResourceProvider calculationResources)
            : base(entityRepository, calculationResources)
        {
        }

        /// <summary>
        /// Modules are created fresh for the given entity on each call, sharing this instance's
        /// repository and resources.
        /// </summary>
        protected override void AddModules(Subproject forEntity, Action<ICalculationModule> add)
        {
            add(new ModGenerators.AGGEffectiveAcPower(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.AGGSubprojectCableLossesFromYield(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.AGGSubprojectEnergyUsability(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.AGGSubprojectImbalanceLoad(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.AGGSubprojectInvEffectiveness(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.AGGSubprojectInverterCount(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.AGGSubprojectModulesConnected(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.AGGSubprojectNominalAcPower(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.AGGSubprojectPerformanceRatio(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.AGGSubprojectSpecEnergyYield(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.AGGSubprojectYearlyEnergyYield(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.CLSubprojectPGen(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.MiscSubprojectItemState(forEntity, CalculationResources, EntityRepository));
            add(new ModGenerators.NomPowerRatioMin(forEntity, CalculationResources, EntityRepository));
        }

        /// <summary>
        /// Each initializer casts its arguments. The calculation and entity it receives must
        /// therefore be the types its own factory and collection produce; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        protected override void InitChildTriggers(Subproject forEntity, Action<System.Collections.Specialized.INotifyCollectionChanged, Func<ISunnyCalculations>, Func<System.Collections.IEnumerable>, Action<ISunnyCalculations, object>> init)
        {
            // Subinstallations
            init(
                forEntity.Subinstallations,
                delegate() { return new SubinstallationCalculations(EntityRepository, CalculationResources); },
                () => forEntity.Subinstallations,
                (calc, entityForcalc) =>
                {
                    ((SubinstallationCalculations)calc).Init((Subinstallation)entityForcalc);
                });

            // Generators
            init(
                forEntity.Generators,
                delegate() { return new GeneratorCalculations(EntityRepository, CalculationResources); },
                () => forEntity.Generators,
                (calc, entityForcalc) =>
                {
                    ((GeneratorCalculations)calc).Init((Generator)entityForcalc);
                });
        }
    }
}
