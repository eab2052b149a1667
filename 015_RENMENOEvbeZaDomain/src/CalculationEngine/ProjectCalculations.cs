/*
 * Assembles the project-level calculation set. It hands the base class each project module, all
 * built from the same project, calculation resources and entity repository. It also wires a child
 * trigger so that every Subproject in the project's Subprojects collection gets its own
 * SubprojectCalculations. Each module watches its own inputs, computes a value when they are
 * complete and writes it back onto the entity. One module's output can be another's input:
 * subproject inverter counts written by AGGSubprojectInverterCount are the values
 * AGGProjectInverterCount sums into the project.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine {
    #region Classes
    /// <summary>
    /// Fills the two hooks of AbstractSunnyCalculations&lt;Project&gt;: the module list and the
    /// child trigger setup.
    /// </summary>
    public class ProjectCalculations : AbstractSunnyCalculations<Project>
    {
        /// <summary>
        /// Only forwards its dependencies; the base class exposes them as EntityRepository and
        /// CalculationResources, which both hooks below reuse.
        /// </summary>
        public ProjectCalculations(IManagedEntityRepository entityRepository, ICalculationResourceProvider calculationResources)
            : base(entityRepository, calculationResources) {
        }

        #region Abstract Methods

        /// <summary>
        /// Every module gets the same three arguments in the order entity, resources, repository; a
        /// new project calculation is registered by adding one more add call here.
        /// </summary>
        protected override void AddModules(Project forEntity, Action<ICalculationModule> add)
        {
            add(new ProjectModules.CableLossesAc(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGCableLossesAc1(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGCableLossesDc(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGEffectiveAcPower(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectCableLossesFromYield(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectEnergyUsability(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectImbalanceLoad(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectInvEffectiveness(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectInverterCount(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectModulesConnected(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectNominalAcPower(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectPerformanceRatio(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectPGen(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectSpecEnergyYield(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGProjectYearlyEnergyYield(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.CableLossesAvailable(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.CableLossesTotal(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.CableLossesAc2(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGCableStatisticsAc1(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.CableStatisticsAc2(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.CableStatisticsAc(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.AGGCableStatisticsDc(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.CableStatisticsTotal(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.DistributeSubinstallationsOnPhases(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.GeneratorPeakPower(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.InternalGridVoltage(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.MiscProjectRequiredPhaseLayout(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.MiscProjectUsedAcPhases(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.ProfileConsumptionData(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.ProjectLocation(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.SelfConsumption(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.TSProjectLocationAngles(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.TSSimulationResults(forEntity, this.CalculationResources, this.EntityRepository));
            add(new ProjectModules.MiscProjectItemState(forEntity, this.CalculationResources, this.EntityRepository));
        }

        /// <summary>
        /// Passes init four things: the Subprojects collection as an INotifyCollectionChanged, so
        /// collection changes can be observed; a factory for a fresh SubprojectCalculations; a
        /// lambda listing the current subprojects; and an initializer. The initializer casts the
        /// calculator and the item back to their concrete types and calls Init. Both casts throw if
        /// init hands back a calculator this factory did not create or an item that is not a
        /// Subproject.
        /// </summary>
        protected override void InitChildTriggers(Project entity, Action<INotifyCollectionChanged, Func<ISunnyCalculations>, Func<IEnumerable>, Action<ISunnyCalculations, Object>> init)
        {
            // SubprojectCalculations takes repository before resources, the same order as this
            // class's constructor, while the modules above take resources before repository.
            init(
                entity.Subprojects,
                () => new SubprojectCalculations(this.EntityRepository, this.CalculationResources),
                () => entity.Subprojects.AsEnumerable(),
                (calc, subproject) => ((SubprojectCalculations)calc).Init((Subproject)subproject)
            );
        }
        #endregion
    }
#endregion
}
