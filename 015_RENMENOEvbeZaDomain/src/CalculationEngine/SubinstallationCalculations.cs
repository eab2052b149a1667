/*
 * Builds the calculation set for one subinstallation. AddModules passes 24 calculation modules to
 * the base class through the add callback, each bound to the given entity and sharing the
 * repository and resource provider. InitChildTriggers links the subinstallation's MPPTrackers
 * collection to child calculations, so each tracker gets its own MppTrackerCalculations. Both
 * methods receive their registration callbacks as arguments. The class itself holds no state
 * beyond the repository and resources passed to the base constructor.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

using RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine {
    public class SubinstallationCalculations : AbstractSunnyCalculations<Subinstallation> {
        public SubinstallationCalculations(IManagedEntityRepository entityRepository, ICalculationResourceProvider calculationResources)
            : base(entityRepository, calculationResources) { }

        /// <summary>
        /// Each module is constructed with the same entity, resource provider and repository; a new
        /// subinstallation module must be added here to be registered.
        /// </summary>
        protected override void AddModules(ProjectEntities.Subinstallation forEntity, Action<ICalculationModule> add) {
            add(new AGGCableLossesDc(forEntity, CalculationResources, EntityRepository));
            add(new AGGImbalanceLoad(forEntity, CalculationResources, EntityRepository));
            add(new CableLossesAC1(forEntity, CalculationResources, EntityRepository));
            add(new CableLossesAC1Prerequisites(forEntity, CalculationResources, EntityRepository));
            add(new CableStatisticsAc1(forEntity, CalculationResources, EntityRepository));
            add(new AGGCableStatisticsDc(forEntity, CalculationResources, EntityRepository));
            add(new CLSubinstallationConnectedModuleArea(forEntity, CalculationResources, EntityRepository));
            add(new CLSubinstallationInvEffectivePower(forEntity, CalculationResources, EntityRepository));
            add(new CLSubinstallationLoadingRatios(forEntity, CalculationResources, EntityRepository));
            add(new CLSubinstallationMinMPPVoltage(forEntity, CalculationResources, EntityRepository));
            add(new CLSubinstallationNominalPowerRatio(forEntity, CalculationResources, EntityRepository));
            add(new CLSubinstallationPGenPerInverter(forEntity, CalculationResources, EntityRepository));
            add(new CLSubinstallationTotalValues(forEntity, CalculationResources, EntityRepository));
            add(new CLSubinstallationUSysMax(forEntity, CalculationResources, EntityRepository));
            add(new MiscCableAC1Connectivity(forEntity, CalculationResources, EntityRepository));
            add(new MiscEffectivePowerRatio(forEntity, CalculationResources, EntityRepository));
            add(new MiscIsInverterCertifiedForCountry(forEntity, CalculationResources, EntityRepository));
            add(new MiscSubinstallationAcNomTotal(forEntity, CalculationResources, EntityRepository));
            add(new MiscSubinstallationElectricalState(forEntity, CalculationResources, EntityRepository));
            add(new MiscSubinstallationItemState(forEntity, CalculationResources, EntityRepository));
            add(new MiscCustomPowerFactor(forEntity, CalculationResources, EntityRepository));
            add(new NominalPowerRatioLimits(forEntity, CalculationResources, EntityRepository));
            add(new TSSubinstallationCalcSpecYield(forEntity, CalculationResources, EntityRepository));
            add(new TSSubinstallationCalcYield(forEntity, CalculationResources, EntityRepository));
        }

        protected override void InitChildTriggers(ProjectEntities.Subinstallation forEntity, Action<INotifyCollectionChanged, Func<ISunnyCalculations>, Func<IEnumerable>, Action<ISunnyCalculations, object>> init) {
            // The arguments, in order, are: the collection whose change notifications drive
            // updates, a factory for a fresh child calculation set, a way to list the current
            // trackers, and an initializer that binds a created set to one tracker. The casts in
            // the initializer hold only when the objects passed in are a calculation from this
            // factory and an MPPTracker from this collection.
            init(forEntity.MPPTrackers, () => new MppTrackerCalculations(EntityRepository, CalculationResources), () => forEntity.MPPTrackers.AsEnumerable(), (calc, entityForcalc) => ((MppTrackerCalculations)calc).Init((MPPTracker)entityForcalc));
        }
    }
}
